/*
 * Drives the lobby's bottom menu: each bottom button opens, switches or closes one slide-in panel,
 * swapping button sprites and playing panel animations. The hardware back key closes the open
 * panel, closes the start panel, or asks to quit. A short lock stops a new switch from starting
 * while an animation plays. Once a panel settles, its tutorial is shown if it hasn't been
 * finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyMenuManager : MonoBehaviour
{
	public static LobbyMenuManager Instance;
	public Image[] BottomButtonImages;
	public Sprite[] BottomActiveSprites;
	public Sprite[] BottomInactiveSprites;
	public Animation[] MenuPanelAnims;
	public GameObject QuitApplicationWindow;

	/// <summary>
	/// Panel now open; None means no panel is up.
	/// </summary>
	private Panel current = Panel.None;
	/// <summary>
	/// Set for the 0.25 s of a panel animation; back presses and button presses are ignored while
	/// it is set.
	/// </summary>
	private bool animationBlock;

	// Use this for initialization
	void Awake ()
	{
		Instance = this;
	}
	
	// Update is called once per frame
	void Update () 
	{
        //Back button on Android pressed
		if (Input.GetKeyDown(KeyCode.Escape))
		{
		    // With no panel open, back first closes the start panel if it shows and only then
		    // offers to quit.
		    if (current == Panel.None)
		    {
		        if(LobbyStartManager.Instance.StartPanel.activeSelf)
                    LobbyStartManager.Instance.Disable();
                else
                    ShowQuitConfirmationWindow();
            }
		    else
		    {
		        if (!animationBlock)
		        {
		            // Passing the open panel makes the coroutine treat it as a second press, which
		            // slides it down and closes it.
		            StartCoroutine(PanelAnimationChange(current));
		        }
		    }
		}
	}

    public void ShowQuitConfirmationWindow()
    {
        QuitApplicationWindow.SetActive(true);
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

	public void BottomButtonPressed(int panelIndex)
    {
		if (animationBlock)
			return;

        // The button's int argument is cast straight to Panel, so it must match the enum order
        // (Friends = 1 to Options = 5).
        StartCoroutine(PanelAnimationChange((Panel)panelIndex));
		SoundsManager.Instance.PlaySound ("Menu Tap");
    }

	private System.Collections.IEnumerator PanelAnimationChange (Panel pressedPanel)
	{
		animationBlock = true;

		// Pressing the open panel's own button closes it.
		if (pressedPanel == current) 
		{
			MovePanel (current, false, "Panel Down");
			current = Panel.None;
		}
		else
		{
			if (current == Panel.None) 
			{
				MovePanel (pressedPanel, true, "Panel Up");
			} 
			else
			{
				// A move to a panel of higher or equal index plays the Left animations: Shop (2)
				// to Home (3) gives "Panel Left Hide" and "Panel Left Show". Both checks read
				// current before it is reassigned.
				MovePanel (current, false, (current <= pressedPanel) ? "Panel Left Hide" : "Panel Right Hide");
				MovePanel (pressedPanel, true, (current <= pressedPanel) ? "Panel Left Show" : "Panel Right Show");
			}
			current = pressedPanel;
		}

		// Matches the animation length; the lock lifts only after it.
		yield return new WaitForSeconds (0.25f);

		animationBlock = false;

	    switch ((int) current)
	    {
            case (int)Panel.Shop:
                if(!GamePrefs.ShopTutorialEnded)
                    IxnoTec.Tutorial.TutorialController.Instance.ShowShopTutorial();
                break;
            case (int)Panel.Home:
                if (!GamePrefs.HomeTutorialEnded)
                    IxnoTec.Tutorial.TutorialController.Instance.ShowHomeTutorial();
                break;
            case (int)Panel.NewQuestion:
                if (!GamePrefs.NewQuestionTutorialEnded)
                    IxnoTec.Tutorial.TutorialController.Instance.ShowAddNewQuestionTutorial();
                break;
        }
    }

	private void MovePanel (Panel panel, bool active, string anim)
	{
		// Arrays are indexed by the Panel value, so slot 0 belongs to None.
		int i = (int)panel;
		BottomButtonImages [i].sprite = (active) ? BottomActiveSprites [i] : BottomInactiveSprites [i];
		// Panels without an Animation are skipped; only the button sprite changes.
		if (MenuPanelAnims [i]) 
		{
			MenuPanelAnims [i].Play (anim);
		}
	}

	private enum Panel
	{
		None,
		Friends,
		Shop,
		Home,
		NewQuestion,
		Options
	}
}
