/*
 * Shows the picture for the given round and the category's name and sprite. It then plays the
 * announcement animation after one second, and plays a sound a quarter second later once at least
 * one round has finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundAnnouncementScript : MonoBehaviour
{
	public static RoundAnnouncementScript Instance;

	public Transform RoundImagesHolder;
	public Text CategoryText;
	public Image CategoryImage;

	private Animation anim;

	void Awake () {
		Instance = this;
		anim = GetComponent<Animation>();
	}

	public void AnnounceNewRound (int round, int categoryIndex) {
		// Rounds past six reuse the sixth picture: round 8 gives min(8, 6) - 1 = 5.
		int roundIndex = Mathf.Min(round, 6) - 1;

		for (int i = 0; i < 6; i++)
			RoundImagesHolder.GetChild(i).gameObject.SetActive(i == roundIndex);

		CategoryText.text = CategoriesManager.Instance.CategoryNames[categoryIndex];
		CategoryImage.sprite = CategoriesManager.Instance.CategorySpritesTransparent[categoryIndex];

		StartCoroutine(Play());
	}
  
	System.Collections.IEnumerator Play()
	{
		yield return new WaitForSeconds(1f);
		anim.Play();
		if (GameManager.RoundsFinished > 0)
		{
			yield return new WaitForSeconds(0.25f);
			SoundsManager.Instance.PlaySound("Round Announcement Sound");
		}
    }
}
