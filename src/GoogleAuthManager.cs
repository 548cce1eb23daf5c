/*
 * Wraps Google Play Games sign-in. Start activates the platform before any login. Login reports
 * the success flag, error and Play Games user id to LoginSceneManager, which then signs in to the
 * game server.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class GoogleAuthManager : MonoBehaviour
{
    static Action<bool, string> amc;
    
    void Start()
    {
        PlayGamesPlatform.Activate();
    }
    
    public static void Login()
    {
        Social.localUser.Authenticate((bool success, string err) =>
        {
            LoginSceneManager.Instance.GoogleLoginFinished(success, err, PlayGamesPlatform.Instance.localUser.id);
        });
    }
    
    public static void Logout()
    {
        PlayGamesPlatform.Instance.SignOut();
    }
    
    public static bool IsLoggedIn()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }
}
