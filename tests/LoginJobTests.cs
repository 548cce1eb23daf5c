// The start, the sign-ins, log out, the nickname, the master-start and client-connect screens.
using System.IO;
using System.Reflection;
using Barebones.MasterServer;
using IxnoTec.Protocol;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class LoginJobTests
    {
        /// <summary>
        /// The name of the active Unity scene, read fresh at each use so that it shows any scene
        /// load set off by an earlier Do call.
        /// </summary>
        private static string Scene => SceneManager.GetActiveScene().name;

        [Fact]
        public void StartHidesTheLogoWithoutARememberedPlatformAndConnects()
        {
            // A plain Game with no remembered platform: after one second the client is connected,
            // the logo status is gone, and LastLoginPlatform stays at -1, the value these tests
            // read as no remembered platform.
            var game = new Game();
            game.Do("wait 1");
            Assert.True(Msf.Connection.IsConnected);
            Assert.DoesNotContain("Logo Status", game.Look());
            Assert.Equal(-1, GamePrefs.LastLoginPlatform);
        }

        [Fact]
        public void GoogleSignInLoadsTheUserIntoTheLobby()
        {
            // InLobby("g1") signs Google account g1 in. The asserts tie the master's user to the
            // prefs: UserId is saved, LastLoginPlatform holds the Google enum as an int, all 12
            // category ids are loaded, and the new user's lobby shows 200 Raccoons.
            var game = Game.InLobby("g1");
            var user = Game.User("g1");
            Assert.Equal(LoginType.Google, user.Platform);
            Assert.Equal(user.Profile.UserId, GamePrefs.UserId);
            Assert.Equal((int)LoginType.Google, GamePrefs.LastLoginPlatform);
            Assert.Equal(12, CategoriesStore.GetAllIds().Length);
            Assert.Contains("[text] Raccoons: 200", game.Look());
            Assert.Contains("ID: " + user.Profile.UserId, game.Look("User Id"));
        }

        [Fact]
        public void RefusedGoogleSignInShowsItsError()
        {
            // With a plain Game, a Google Login click ends in the error text, the scene stays on
            // Login, and the master holds no users.
            var game = new Game();
            game.Do("click Google Login", "wait 2");
            Assert.Equal("Login Scene", Scene);
            Assert.Contains("Ошибка авторизации Google", game.Look());
            Assert.Empty(Game.Master.Users);
        }

        [Fact]
        public void VkSignInLoadsTheUserAndAccessDeniedShowsItsError()
        {
            // The first click comes before VkApi.AccountId is set and is refused. Setting
            // AccountId to "vk7" lets the second click reach the lobby, and the master then holds
            // a VKontakte user under that id.
            var game = new Game();
            game.Do("click VK Login", "wait 2");
            Assert.Contains("Ошибка авторизации ВКонтакте", game.Look());
            Assert.Equal("Login Scene", Scene);

            com.playGenesis.VkUnityPlugin.VkApi.AccountId = "vk7";
            game.Do("click VK Login", "wait 3");
            Assert.Equal("Lobby Scene", Scene);
            Assert.Equal(LoginType.VKontakte, Game.Master.FindUser(LoginType.VKontakte, "vk7").Platform);
        }

        [Fact]
        public void NextStartSignsInAgainFromTheRememberedPlatform()
        {
            // Unique temp names let a second Game load the state that the first one saved, and the
            // finally block deletes both files even when an assert fails.
            string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");
            string users = Path.ChangeExtension(prefs, ".users");
            try
            {
                Game.Veteran("g5", prefs: prefs, users: users);

                // A new master that loads its users; the remembered platform signs the same player in.
                var game = new Game(google: "g5", prefs: prefs, users: users);
                // The logo shows the connecting text before any click, so the sign-in starts on
                // its own from the remembered platform.
                Assert.Contains("Подключение", game.Look("Logo"));
                game.Do("wait 3");
                Assert.Equal("Lobby Scene", Scene);
                // A single user shows that the same player was signed in and no second one was
                // made. The missing Nickname OK button shows that the kept nickname is not asked
                // for again, and the 300 Raccoons carry over from the first run.
                Assert.Single(Game.Master.Users);
                Assert.DoesNotContain("Nickname OK", game.Look("Nickname Panel"));
                Assert.Contains("[text] Raccoons: 300", game.Look("Top Bar"));
            }
            finally
            {
                File.Delete(prefs);
                File.Delete(users);
            }
        }

        [Fact]
        public void LogOutFromOptionsGoesBackToTheLoginScene()
        {
            // Log Out sets LastLoginPlatform back to -1 and clears the auth state, so the next
            // start does not sign in by itself.
            var game = Game.InLobby();
            game.Do("click Log Out", "wait 2");
            Assert.Equal("Login Scene", Scene);
            Assert.Equal(-1, GamePrefs.LastLoginPlatform);
            Assert.False(Msf.Client.Auth.IsLoggedIn);
            Assert.Contains("[button] Google Login", game.Look());

            // The login scene's second VK manager destroys itself in Awake: a VK sign-in is handled once.
            com.playGenesis.VkUnityPlugin.VkApi.AccountId = "vk7";
            game.Do("click VK Login", "wait 3");
            Assert.Equal("Lobby Scene", Scene);
            // Reads VkApi's non-public LoggedIn delegate by reflection. One entry in its
            // invocation list means only one handler is subscribed after the return to the login
            // scene.
            var loggedIn = typeof(com.playGenesis.VkUnityPlugin.VkApi).GetField("LoggedIn", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Single(((System.Delegate)loggedIn.GetValue(com.playGenesis.VkUnityPlugin.VkApi.VkApiInstance)).GetInvocationList());
        }

        [Fact]
        public void NicknameIsAskedOnFirstEntryAndChangedInTheProfile()
        {
            var game = Game.InLobby();
            Assert.Contains("[button] Nickname OK", game.Look("Nickname Panel"));
            // The typed nickname is only spaces, so the panel stays open: a blank name is refused.
            game.Do("type Nickname   ", "click Nickname OK");
            Assert.Contains("[button] Nickname OK", game.Look("Nickname Panel"));

            game.Do("type Nickname Енот", "click Nickname OK", "wait 1");
            Assert.DoesNotContain("Nickname OK", game.Look("Nickname Panel"));
            Assert.Equal("Енот", Game.User().Profile.Username);

            // Typing in the profile field, with no button press, updates both GamePrefs.PlayerName
            // and the master's profile within one second.
            game.Do("type Profile Nickname Барсук", "wait 1");
            Assert.Equal("Барсук", GamePrefs.PlayerName);
            Assert.Equal("Барсук", Game.User().Profile.Username);
        }
    }
}
