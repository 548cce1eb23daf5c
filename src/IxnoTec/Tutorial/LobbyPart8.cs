/*
 * Final lobby step: it masks one button and points at it, and it marks the lobby tutorial finished
 * as soon as it is shown. When the button is clicked, the player is sure to own at least one of
 * the first action booster and the first category booster, a fixed loadout is equipped, and the
 * part hides, taking its listener off the button. Hiding also sends the lobby-tutorial-ended analytics event.
 */
using UnityEngine;
using UnityEngine.UI;
using IxnoTec.Client.Analytics;
using IxnoTec.Client;

namespace IxnoTec.Tutorial
{
    public class LobbyPart8 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public Button Button;
        public GameObject Arrow;

        public override void Show()
        {
            base.Show();
            Manager.Build(Button.GetComponent<RectTransform>(), 0f);
            Arrow.SetActive(true);
            // The flag is set on Show, before any click, so the lobby tutorial counts as ended
            // even if the player never presses the button.
            GamePrefs.LobbyTutorialEnded = true;
            UnityEngine.Events.UnityAction onClick = null;
            onClick = delegate ()
            {
                Button.onClick.RemoveListener(onClick);
                // Both counters go up if either one is zero. For example, action 0 and category 3
                // become 1 and 4, and then the inventory is sent.
                if (GamePrefs.ActionBoosters[0] == 0 || GamePrefs.CategoryBoosters[0] == 0)
                {
                    GamePrefs.ActionBoosters[0]++;
                    GamePrefs.CategoryBoosters[0]++;
                    UserDatabaseRequestManager.SendUserInventory();
                }
                GamePrefs.Equipment = new int[] { 0, -1, -1, 0, -1, -1 };
                Arrow.SetActive(false);
                Manager.Hide();
                Hide();
            };
            Button.onClick.AddListener(onClick);
            InvokeShowEnd();
        }

        public override void Hide()
        {
            base.Hide();
            AnalyticsManager.SendLobbyTutorialEndedEvent();
            InvokeHideEnd();
        }
    }
}
