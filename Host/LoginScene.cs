// Part of the start (Host/): builds "Login Scene" in code - the logo progress, the sign-in buttons, the
// sign-in managers and the connection to the master server.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    /// <summary>
    /// Builds the login scene in code with SceneKit helpers: a canvas holding the sign-in manager,
    /// its status text and two login buttons, plus a loader image and a logo controller with its
    /// progress line and status text; then objects outside the canvas for the Google and VK auth
    /// managers and the master-server connection.
    /// </summary>
    public static class LoginScene
    {
        public static void Build()
        {
            var canvas = Add<Canvas>("Canvas", null).transform;

            var login = Add<LoginSceneManager>(Obj("Login", canvas), m =>
            {
                m.ConnectionStatusText = Text("Connection Status", canvas);
                m.GoogleLoginButton = Button("Google Login", canvas, m.GoogleLogin, "Google");
                m.VKLoginButton = Button("VK Login", canvas, m.VKLogin, "ВКонтакте");
            });
            // The loader is hidden before being handed to the manager through Set under the name
            // "Loader".
            var loader = Image("Loader", canvas).gameObject;
            loader.SetActive(false);
            Set(login, "Loader", loader);

            var logo = Obj("Logo", canvas);
            Add<LogoSceneController>(logo, c =>
            {
                c.ProgressLine = Rect(Image("Progress Line", logo.transform));
                c.StatusText = Text("Logo Status", logo.transform);
            });

            Add<GoogleAuthManager>(Obj("Google Auth", null, false));
            Add<VKAuthManager>(Obj("VK Auth", null, false));
            // Same settings as the game server's own connection in the lobby subscene.
            Add<QuizConnectionToMaster>(Obj("Connection To Master", null, false), c =>
            {
                c.ConnectToLocalHost = true;
                c.ConnectOnStart = true;
                c.AutoReconnect = true;
            });
        }
    }
}
