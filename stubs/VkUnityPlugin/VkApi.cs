// Stand-in for the VK sign-in plug-in (namespaces com.playGenesis.VkUnityPlugin[.VkRequest[.Classes]]), written
// from its callers in src/VKAuthManager.cs and src/LoginSceneManager.cs. No VK service is reached: Login signs in
// the account id set in VkApi.AccountId (a setting of the start or a test); with none it answers AccessDenied.
using System;

namespace com.playGenesis.VkUnityPlugin
{
    public class VkApi
    {
        /// <summary>
        /// The account that signs in; null or empty: access denied.
        /// </summary>
        public static string AccountId;

        private static VkApi _instance;

        public static VkApi VkApiInstance
        {
            get { return _instance ?? (_instance = new VkApi()); }
        }

        public static VKToken CurrentToken { get; private set; }

        public event Action LoggedIn;
        public event EventHandler AccessDenied;

        public bool IsUserLoggedIn
        {
            get { return VKToken.IsValidToken(CurrentToken); }
        }

        public void Login()
        {
            if (string.IsNullOrEmpty(AccountId))
            {
                CurrentToken = null;
                if (AccessDenied != null)
                    AccessDenied(this, EventArgs.Empty);
                return;
            }

            CurrentToken = new VKToken { user_id = AccountId };
            if (LoggedIn != null)
                LoggedIn();
        }

        public void Logout()
        {
            CurrentToken = null;
        }
    }

    public class VKToken
    {
        public string user_id;

        public static bool IsValidToken(VKToken token)
        {
            return token != null && !string.IsNullOrEmpty(token.user_id);
        }
    }
}

// Opened by VKAuthManager; nothing in them is called.
namespace com.playGenesis.VkUnityPlugin.VkRequest
{
}

namespace com.playGenesis.VkUnityPlugin.VkRequest.Classes
{
}
