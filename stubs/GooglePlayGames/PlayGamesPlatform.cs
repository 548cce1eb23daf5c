// Stand-in for the Google Play Games sign-in plug-in (namespaces GooglePlayGames, GooglePlayGames.BasicApi),
// written from its callers in src/GoogleAuthManager.cs. No Google service is reached: sign-in authenticates the
// account id set in PlayGamesPlatform.AccountId (a setting of the start or a test); with none it is refused.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>
        /// The account that signs in; null or empty: sign-in refused.
        /// </summary>
        public static string AccountId;

        private static PlayGamesPlatform _instance;
        private readonly LocalUser _localUser = new LocalUser();

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public ILocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// Makes this platform the one Social uses.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public bool IsAuthenticated()
        {
            return _localUser.authenticated;
        }

        public void SignOut()
        {
            _localUser.SignOut();
        }

        private class LocalUser : ILocalUser
        {
            public string id { get; private set; }

            public bool authenticated
            {
                get { return !string.IsNullOrEmpty(id); }
            }

            public void Authenticate(Action<bool, string> callback)
            {
                id = AccountId;
                callback(authenticated, authenticated ? null : "Sign-in refused: no account");
            }

            public void SignOut()
            {
                id = null;
            }
        }
    }
}

// Opened by GoogleAuthManager; nothing in it is called.
namespace GooglePlayGames.BasicApi
{
}
