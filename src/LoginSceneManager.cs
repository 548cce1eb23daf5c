/*
 * Drives the login screen. A login first waits up to 5 seconds for the master-server connection,
 * then starts Google or VK sign-in. The platform's callback passes the platform user id to
 * UserDatabaseRequestManager.Login. Progress is shown through LogoSceneController. When the
 * connection is made, OnConnected retries the last used platform automatically. If MatchDataScript
 * already exists (it persists across scenes), Start logs out instead.
 */
using IxnoTec.Client;
using IxnoTec.Protocol;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginSceneManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so the Google and VK auth callbacks can reach this scene's manager.
    /// </summary>
    public static LoginSceneManager Instance;

    public Button MSFLoginButton;
    public Button GoogleLoginButton;
    public Button VKLoginButton;
    public Text ConnectionStatusText;

    /// <summary>
    /// Seconds to poll for a master-server connection before showing the no-connection message.
    /// </summary>
    const float connectWaitMSF = 5f;

    Barebones.Networking.IClientSocket connection;

    [SerializeField]
    private GameObject Loader;

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        MatchDataScript.PreviousScene = QuizScene.LoginScene;
        

        connection = Barebones.MasterServer.Msf.Connection;
        connection.Connected += OnConnected;
        connection.Disconnected += OnDisconnected;

        // MatchDataScript survives scene loads, so finding it here means a session was already
        // played and the user is being logged out.
        if (MatchDataScript.Instance)
        {
            StartCoroutine(StartLogout());
        }
    }

    /// <summary>
    /// Toggles only the Google and VK buttons. MSFLoginButton is not touched here.
    /// </summary>
    void SetButtons(bool active)
    {
        GoogleLoginButton.interactable = active;
        VKLoginButton.interactable = active;
    }

    /// <summary>
    /// The connection object outlives this scene, so the handlers are removed to stop callbacks on
    /// a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        connection.Connected -= OnConnected;
        connection.Disconnected -= OnDisconnected;
    }

    IEnumerator StartLogin(LoginType loginType)
    {
        SetButtons(false);

        ConnectionStatusText.gameObject.SetActive(true);
        ConnectionStatusText.text = "Соединение с сервером";

        yield return new WaitForSeconds(0.1f); //fix delay

        var connectionStart = Time.time;
        // Polls once per frame until the connection is up or 5 seconds have passed since polling
        // began.
        while (!connection.IsConnected && Time.time - connectionStart < connectWaitMSF)
        {
            yield return null;
        }

        // On timeout the buttons stay disabled. Only OnConnected or ResetButtons with a live
        // connection enables them again.
        if (!connection.IsConnected)
        {
            ConnectionStatusText.text = "Отсутствует соединение с сервером";
            yield break;
        }

        LogoSceneController.Instance.Connected();

        ConnectionStatusText.text = "Авторизация";

        // Only Google and VKontakte start a platform sign-in. Any other login type ends here with
        // the "Авторизация" status shown.
        switch (loginType)
        {
            case LoginType.Google:
                GoogleAuthManager.Login();
                break;
            case LoginType.VKontakte:
                VKAuthManager.Login();
                break;
        }
    }

    IEnumerator StartLogout()
    {
        SetButtons(false);

        ConnectionStatusText.gameObject.SetActive(true);
        ConnectionStatusText.text = "Выход из учетной записи";

        // Signs out of the master server first, then out of each platform that still reports a
        // session or a valid token.
        Barebones.MasterServer.Msf.Client.Auth.LogOut();

        if (GoogleAuthManager.IsLoggedIn())
        {
            GoogleAuthManager.Logout();
        }

        if (VKAuthManager.IsLoggedIn() || VKAuthManager.TokenPresent())
        {
            VKAuthManager.Logout();
        }

        // Waits for the connection again so the buttons are enabled only when a new login can
        // actually reach the server.
        var connectionStart = Time.time;
        while (!connection.IsConnected && Time.time - connectionStart < connectWaitMSF)
        {
            yield return null;
        }

        if (!connection.IsConnected)
        {
            ConnectionStatusText.text = "Отсутствует соединение с сервером";
        }
        else
        {
            SetButtons(true);
            ConnectionStatusText.gameObject.SetActive(false);
        }
    }

    public void GoogleLogin()
    {
        StartCoroutine(StartLogin(LoginType.Google));
    }

    public void GoogleLoginFinished(bool success, string err, string id)
    {
        // The platform is recorded even when sign-in fails, so the next OnConnected retries the
        // same platform.
        GamePrefs.LastLoginPlatform = (int)LoginType.Google;
        if (success)
            MSFLogin(LoginType.Google, id);
        else
            ResetButtons("Ошибка авторизации Google");
    }

    public void VKLogin()
    {
        StartCoroutine(StartLogin(LoginType.VKontakte));
    }

    public void VKLoginFinished(bool success)
    {
        GamePrefs.LastLoginPlatform = (int)LoginType.VKontakte;
        if (success)
            MSFLogin(LoginType.VKontakte, com.playGenesis.VkUnityPlugin.VkApi.CurrentToken.user_id);
        else
            ResetButtons("Ошибка авторизации ВКонтакте");
    }

    /// <summary>
    /// Moves the logo progress forward, shows the loader, and passes ResetButtons as the callback
    /// that receives any error.
    /// </summary>
    void MSFLogin(LoginType type, string id, string password = "")
    {
        LogoSceneController.Instance.BaseLoginFinished();
        ConnectionStatusText.text = string.Empty;
        Loader.SetActive(true);

        UserDatabaseRequestManager.Login(type, id, password, ResetButtons);
    }

    /// <summary>
    /// A null error keeps the current status text. The loader is hidden and the logo overlay is
    /// dismissed in every case.
    /// </summary>
    private void ResetButtons(string error)
    {
        if(error != null)
            ConnectionStatusText.text = error;

        LogoSceneController.LoginFailed();
        // The buttons come back only if the server connection is still up.
        SetButtons(connection.IsConnected);

        Loader.SetActive(false);
    }



    private void OnConnected()
    {
        SetButtons(true);
        ConnectionStatusText.text = string.Empty;

        // Auto-login on every connection, using the platform from the last attempt. Guest, and any
        // value other than Google or VKontakte, starts nothing.
        switch ((LoginType)GamePrefs.LastLoginPlatform)
        {
            case LoginType.Guest:
                break;
            case LoginType.Google:
                GoogleLogin();
                break;
            case LoginType.VKontakte:
                VKLogin();
                break;
        }
    }

    private void OnDisconnected()
    {
        SetButtons(false);
    }
}
