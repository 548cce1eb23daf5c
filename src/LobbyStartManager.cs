/*
 * Shows and hides the pre-match start panel and keeps its controls in step with the player's data.
 * The play button works only while the player has gloves. The bottom scroll switches between two
 * inventory panels, clearing selections on each switch.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyStartManager : MonoBehaviour
{
	public static LobbyStartManager Instance;
	public InventoryManager StartInventory;
	public GameObject[] InventoryPanels;
	public Button PlayButton;
	public GameObject DuelButton;
	public GameObject StartPanel;
	public ScrollRect BottomScroll;

	// Use this for initialization
	void Awake () 
	{
		Instance = this;
	}

	public void Enable()
	{
	    SoundsManager.Instance.PlaySound("Menu Tap");
		DuelButton.SetActive (false);
		StartPanel.SetActive (true);
		UpdatePlayButton ();
	}

	public void UpdatePlayButton()
	{
		// Re-run after glove counts change, as the shop does after a purchase.
		PlayButton.interactable = GamePrefs.Gloves > 0;
	}

	public void Disable()
	{
	    SoundsManager.Instance.PlaySound("Menu Tap");
        DuelButton.SetActive(true);
		StartPanel.SetActive (false);
	}

	public void UpdateInventoryScroll()
	{
		bool actionsPanelActive = InventoryPanels [0].activeSelf;
		// Scroll positions up to 0.5 show panel 0 (actions); 0.7, for example, switches to panel
		// 1.
		bool actionSlotsVisible = BottomScroll.horizontalNormalizedPosition <= 0.5f;
		// Acts only on a change, so selections are not reset on every scroll event.
		if (actionsPanelActive != actionSlotsVisible)
		{
			InventoryPanels [0].SetActive (actionSlotsVisible);
			InventoryPanels [1].SetActive (!actionSlotsVisible);
			StartInventory.ResetSelections ();
		}
	}
}
