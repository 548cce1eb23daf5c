/*
 * Shows the opponent-search overlay, tears down a search the player cancels, and locks the overlay
 * once a match is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpponentSearchManager : MonoBehaviour
{
	public static OpponentSearchManager Instance;
	public GameObject SearchUI;
	public Text SearchText;
	public Button CancelButton;

	// Use this for initialization
	void Awake () 
	{
		Instance = this;	
	}

	public void StartOpponentSearch()
	{
		SearchUI.SetActive (true);
	}

	/// <summary>
	/// Stops the connection and room request before destroying network objects, then hides the
	/// overlay.
	/// </summary>
	public void StopOpponentSearch()
	{
		QuizRoomConnector.StopConnection ();
		QuizCreateGame.Instance.AbortRequest ();
		QuizNetworkManager.DestroyNetworkObjects ();
		SearchUI.SetActive (false);
	    // Any exception from unloading the lobby subscene is swallowed, so cancelling still
	    // finishes.
	    try
	    {
	        SceneLoader.UnloadScene(SceneLoader.LobbySubsceneName);
	    }
	    catch (System.Exception)
	    {
            //ignored
	    }
    }

	public void MatchFound()
	{
		SearchText.text = "Противник найден";
		// Hides cancel so a found match can't be stopped from this overlay.
		CancelButton.gameObject.SetActive (false);
	}
}
