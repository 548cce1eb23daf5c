/*
 * Hands the player starter items and explains them in a cloud. Show grants one of the first action
 * booster and one of the first category booster, replaces the equipment with six -1 entries,
 * refreshes the shop inventories and sends the inventory to the server. It then grows the cloud
 * and enables the background click. Hide cancels any pending continue timeout and shrinks the
 * cloud before reporting the hide as ended.
 */
using IxnoTec.Client;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class LobbyPart2 : AbstractTutorialPart
    {
        public RectTransform Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;

        private uint _timer;


        public override void Show()
        {
            base.Show();
            // These grants run on every call to Show, so showing the part twice gives two of each.
            GamePrefs.ActionBoosters[0]++;
            GamePrefs.CategoryBoosters[0]++;
            GamePrefs.Equipment = new[] {-1, -1, -1, -1, -1, -1};
            ShopManager.Instance.UpdateInventories();
            UserDatabaseRequestManager.SendUserInventory();
            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, ShowNextButton);
        }

        public override void Hide()
        {
            if (_timer != 0)
            {
                TimerManager.Instance.StopTimer(_timer);
            }
            ContinueButton.SetActive(false);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, () =>
            {
                base.Hide();
                InvokeHideEnd();
            });
        }

        private void ShowNextButton()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);
            InvokeShowEnd();
            // The background click already works before this delay ends; the timeout only adds the
            // visible continue button.
            _timer = TimerManager.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () => ContinueButton.SetActive(true));
        }

        private void OnBackgroundClick()
        {
            TutorialController.Instance.NextPart();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
