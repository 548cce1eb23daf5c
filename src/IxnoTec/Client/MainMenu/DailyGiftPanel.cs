/*
 * Shows and credits the two daily gifts: each reward id picks a sprite and adds one matching
 * booster, then the lobby inventory counts are refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Client.MainMenu {
    public class DailyGiftPanel : MonoBehaviour {
        [SerializeField] private Image[] _gifts;
        [SerializeField] private Sprite[] _sprites;

        public void Show(int rewardId1, int rewardId2) {
            Debug.Log("received " + rewardId1 + " " + rewardId2);
            // Reward ids are 1-based: id 1 maps to index 0 in both arrays.
            _gifts[0].sprite = _sprites[rewardId1 - 1];
            _gifts[1].sprite = _sprites[rewardId2 - 1];
            GamePrefs.ActionBoosters[rewardId1 - 1]++;
            GamePrefs.ActionBoosters[rewardId2 - 1]++;
            LobbyStartManager.Instance.StartInventory.UpdateAmounts();

            gameObject.SetActive(true);
        }
    }
}
