/*
 * Opens the lobby tutorial with the cat and cloud, then offers continue or cancel. Show slides the
 * cat in and grows the cloud. After a fixed 3f timeout it shows both buttons and only then reports
 * the show as ended. Hide only shrinks the cloud before finishing; the cat is not moved back here.
 */
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class LobbyPart1 : AbstractTutorialPart
    {
        public GameObject ButtonContinue;
        public GameObject ButtonCancel;
        public RectTransform Cat;
        public RectTransform CatEndPoint, Cloud;

        // Awake is called when the script instance is being loaded.
        public override void Awake()
        {
            base.Awake();
            // Cancel skips every tutorial at once. All seven GamePrefs tutorial flags are set to
            // ended and the skip is reported. The lobby then grants the first-login reward and
            // activates its cat.
            ButtonCancel.GetComponent<Button>().onClick.AddListener(() =>
            {
                GamePrefs.LobbyTutorialEnded = true;
                GamePrefs.GameTutorialEnded = true;
                GamePrefs.AfterGameLobbyTutorialEnded = true;
                GamePrefs.ShopTutorialEnded = true;
                GamePrefs.HomeTutorialEnded = true;
                GamePrefs.NewQuestionTutorialEnded = true;
                GamePrefs.BaikohTutorialEnded = true;
				AnalyticsManager.SendTutorialSkippedEvent();
                LobbySceneManager.Instance.GetFirstLoginReward();
                LobbyCatManager.Instance.ActivateCat();
            });
        }

        public override void Show()
        {
            base.Show();
            Cat.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
        }

        public override void Hide()
        {
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME,
                () =>
                {
                    base.Hide();
                    InvokeHideEnd();
                });
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, ShowButtons);
        }

        private void ShowButtons()
        {
            // The id of this timeout is not stored. Both buttons and the show-ended signal wait on
            // it together, unlike the parts that report the show as ended before their continue
            // timeout.
            TimerManager.Instance.AddTimeout(3f,
                () =>
                {
                    ButtonContinue.SetActive(true);
                    ButtonCancel.SetActive(true);
                    InvokeShowEnd();
                });
        }
    }
}
