/*
 * Wraps Unity scene loading behind fixed scene names, which must match scenes added to the build
 * settings. Most loaders replace every open scene at once, while the lobby subscene can be layered
 * on top of the current scene and the login scene can be added in the background.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    //SCENES
    public static string LoginSceneName = "Login Scene";
    public static string GameSceneName = "Game Scene";
    public static string BaikohSceneName = "Baikoh Scene";
    public static string LobbySceneName = "Lobby Scene";
    public static string LobbySubsceneName = "Lobby Subscene";

    public static void LoadScene(string sceneName)
    {
        // Only the lobby subscene is loaded additively and asynchronously, keeping the current
        // scene open; any other name replaces all open scenes, and Unity finishes that load on the
        // next frame.
        if (sceneName.Equals(LobbySubsceneName))
        {
            SceneManager.LoadSceneAsync(LobbySubsceneName, LoadSceneMode.Additive);
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    public static void UnloadScene(string sceneName)
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }

    /// <summary>
    /// Returning the AsyncOperation lets the caller track progress or wait for completion; the
    /// login scene is added beside the current scenes, not swapped in.
    /// </summary>
    public static AsyncOperation LoadLoginSceneAsync()
    {
       return SceneManager.LoadSceneAsync(LoginSceneName, LoadSceneMode.Additive);
    }

    public static void LoadLoginScene()
    {
        SceneManager.LoadScene(LoginSceneName);
    }

    public static void LoadBaikohScene()
    {     
        SceneManager.LoadScene(BaikohSceneName);
    }

    public static void LoadLobbyScene()
    {
        SceneManager.LoadScene(LobbySceneName);
    }

    public static AsyncOperation LoadLobbySceneAsync()
    {
        return SceneManager.LoadSceneAsync(LobbySceneName);
    }

    public static void LoadLobbySubScene()
    {
        // Unlike LoadScene called with the same name, this loads the subscene in single mode,
        // unloading every other scene.
        SceneManager.LoadScene(LobbySubsceneName);
    }

    public static void LoadGameScene()
    {
        SceneManager.LoadScene(GameSceneName);
    }
}
