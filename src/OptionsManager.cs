/*
 * Holds the options panel: it loads sound, vibration and notification toggles and the user ID from
 * GamePrefs. It stores toggle changes with feedback, opens external pages, logs out, and forwards
 * quit requests to the menu's confirmation window.
 */
using UnityEngine;
using UnityEngine.UI;
using Barebones.MasterServer;
using static Barebones.MasterServer.Msf;
using IxnoTec.Server.Modules;

public class OptionsManager : MonoBehaviour
{
	public static OptionsManager Instance;
	public Toggle[] toggles;
    public Text UserId;

    void Awake ()
	{
		Instance = this;
	}

	/// <summary>
	/// Toggle order is fixed: 0 sound, 1 vibration, 2 notifications.
	/// </summary>
	public void Init ()
	{
		toggles [0].isOn = GamePrefs.Sound;
		toggles [1].isOn = GamePrefs.Vibration;
		toggles [2].isOn = GamePrefs.Notifications;
        UserId.text = "ID: " + GamePrefs.UserId;
	}

	public void SoundOptionChange (bool value)
	{
		// Unchanged values return early, so setting a toggle to the stored value gives no sound or
		// vibration.
		if (GamePrefs.Sound == value)
			return;
		GamePrefs.Sound = value;
		// The tap sound plays before the music change; both calls pass 1f to the sounds manager.
		SoundsManager.Instance.PlaySound ("Options Tap");
		if (GamePrefs.Sound) {
			SoundsManager.Instance.PlaySound ("Background Music", 1f);
		} else {
			SoundsManager.Instance.StopSound ("Background Music", 1f);
		}
	}

	public void VibrationOptionChange (bool value)
	{
		if (GamePrefs.Vibration == value)
			return;
		GamePrefs.Vibration = value;
		// Vibrates once as a preview only when vibration is turned on.
		if (GamePrefs.Vibration)
			Handheld.Vibrate ();
		SoundsManager.Instance.PlaySound ("Options Tap");
	}

	public void NotificationOptionChange (bool value)
	{
		if (GamePrefs.Notifications == value)
			return;
		GamePrefs.Notifications = value;
		SoundsManager.Instance.PlaySound ("Options Tap");
	}

	public void AboutApp ()
	{
		
	}

	public void OurGames ()
	{
		
	}

	public void PrivacyPolicy ()
	{
        Application.OpenURL ("https://docs.google.com/document/d/PRIVACY_POLICY_DOCUMENT_ID/edit");
	}

	public void Estimate ()
	{
	    Application.OpenURL("market://details?id=com.EVRIVO.Quiz");
	}

	public void Logout()
	{
        // -1 clears the stored login platform before the server call.
        GamePrefs.LastLoginPlatform = -1;
	    // The login scene is loaded even when logout fails; the error is only logged.
	    Client.UserModule.RequestLogOut(error =>
	    {
	        if(error != null) Debug.LogError("[Options] Logout error: " + error);
	        SceneLoader.LoadLoginScene();
	    });
    }

    public void QuitApplication()
    {
        LobbyMenuManager.Instance.ShowQuitConfirmationWindow();
    }
}
