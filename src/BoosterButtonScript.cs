/*
 * A booster slot's button view: other code pushes in the sprite and remaining count, toggles
 * interactability, the selection highlight and cover alpha, then reads availability and selection
 * back from that UI state rather than from stored flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoosterButtonScript : MonoBehaviour {

	#region Fields

	public BoosterButtonType Type;

	public int SlotIndex;
	public int BoosterIndex;
	public int Amount;

	public Button ObjectButton;
	public Image ObjectImage;
	public GameObject SelectImage;
	public Transform CounterCircle;
	public CanvasGroup CoverCanvas;
	public Animation FadeAnimation;

	#endregion

	/// <summary>
	/// updates the booster button with the given sprite
	/// </summary>
	public void SetBooster(Sprite boosterSprite = null, int amount = -1) {
		// A null sprite leaves the current image in place, so a call with only an amount just
		// refreshes the counter.
		if (boosterSprite) {
			ObjectImage.sprite = boosterSprite;
		}
		if (CounterCircle) {
			// The counter shows only for amounts above zero; with the default -1 it is hidden,
			// though its first child's Text still receives the number.
			CounterCircle.gameObject.SetActive(amount > 0);
			CounterCircle.GetChild(0).GetComponent<Text>().text = amount.ToString();
		}
	}

	/// <summary>
	/// sets the booster button interaction status
	/// </summary>
	public void SetButtonActive(bool active) {
		ObjectButton.interactable = active;
	}

	/// <summary>
	/// shows or hides the booster button selection image
	/// </summary>
	public void SetSelection(bool selected) {
		SelectImage.SetActive(selected);
	}

	/// <summary>
	/// changed the selection background color of the image
	/// </summary>
	public void SetSelectionColor(Color C) {
		SelectImage.GetComponent<Image>().color = C;
	}

	/// <summary>
	/// changes the cover alpha
	/// </summary>
	public void SetCoverAlpha(float alpha) {
		CoverCanvas.alpha = alpha;
	}

	/// <summary>
	/// returns the booster availability status
	/// </summary>
	public bool IsActive() {
		return ObjectButton.interactable;
	}

	/// <summary>
	/// returns the booster selection status
	/// </summary>
	public bool IsSelected() {
		return SelectImage.activeSelf;
	}

}
