/*
 * Persistent singleton wrapping the VK plugin. Start subscribes to the plugin's login and
 * access-denied events, and both report to LoginSceneManager.VKLoginFinished. The static Login and
 * Logout forward to the plugin instance captured in Start, so Start must run before they are
 * called. Awake keeps only the first instance across scene loads.
 */
using UnityEngine;
using com.playGenesis.VkUnityPlugin;
using com.playGenesis.VkUnityPlugin.VkRequest;
using com.playGenesis.VkUnityPlugin.VkRequest.Classes;
using System;

public class VKAuthManager : MonoBehaviour
{
    public static VKAuthManager instance;
    static VkApi VK;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        VK = VkApi.VkApiInstance;

        VK.LoggedIn += OnLogin;
        VK.AccessDenied += OnAccessDenied;
    }

    public static void Login()
    {
        VK.Login();
    }

    public static void Logout()
    {
        VK.Logout();
    }

    void OnLogin()
    {
        LoginSceneManager.Instance.VKLoginFinished(true);
    }

    void OnAccessDenied(object sender, EventArgs e)
    {
        LoginSceneManager.Instance.VKLoginFinished(false);
    }

    /// <summary>
    /// True only when a token exists and the plugin accepts it as valid.
    /// </summary>
    public static bool TokenPresent()
    {
        VKToken token = VkApi.CurrentToken;

        return (token == null || !VKToken.IsValidToken(token)) ? false : true;
    }

    public static bool IsLoggedIn()
    {
        return VkApi.VkApiInstance.IsUserLoggedIn;
    }
}
