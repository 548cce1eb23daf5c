/*
 * Closing step of the after-game lobby tutorial. It re-targets the inverted mask at the gloves
 * icon and grows the cloud without moving the cat in. It then shows the arrow, hooks the
 * background click and marks the after-game tutorial as ended in GamePrefs; a background click
 * stops the whole tutorial instead of advancing a part. Hide clears the stored opponent name and
 * avatar, reports to analytics, shrinks the cloud and moves the cat. After that move it removes
 * the mask, calls InvokeHideEnd, requests the first login reward and activates the lobby cat.
 */
using UnityEngine;
using UnityEngine.UI;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using IxnoTec.Client.Analytics;

namespace IxnoTec.Tutorial
{
    public class EndLobbyPart2 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public RectTransform Cat;
        public RectTransform CatEndPoint;
        public RectTransform Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;
        public GameObject Arrow;
        public RectTransform GlovesIcon;

        private uint _timer;

        public override void Show()
        {
            base.Show();
            
            Manager.Build(GlovesIcon, 0.666f);

            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(
                Cloud,
                Vector2.zero,
                Vector2.one,
                TutorialController.CLOUD_SHOW_TIME,
                () => { ShowButtons(); });
        }
        public override void Hide()
        {
            if (_timer != 0u)
            {
                MonoSingleton<TimerManager>.Instance.StopTimer(_timer);
            }

            MatchDataScript.Instance.OpponentName = string.Empty;
            MatchDataScript.Instance.OpponentAvatarName = string.Empty;
            AnalyticsManager.SendAfterGameTutorialEndedEvent();
            ContinueButton.SetActive(false);

            MonoSingleton<TransformationManager>.Instance.Scale(
                Cloud,
                Vector2.one,
                Vector2.zero,
                TutorialController.CLOUD_HIDE_TIME,
                () => { HideCat(); });
        }

        private void ShowButtons()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);

            Arrow.SetActive(true);

            // The ended flag is written as soon as this step is fully shown, before the player
            // clicks, so it is set even if Hide never runs.
            GamePrefs.AfterGameLobbyTutorialEnded = true;

            InvokeShowEnd();

            _timer = MonoSingleton<TimerManager>.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () => { ContinueButton.SetActive(true); });
        }

        private void HideCat()
        {
            MonoSingleton<TransformationManager>.Instance.Move(
                Cat,
                Cat.localPosition,
                CatEndPoint.localPosition,
                TutorialController.CAT_HIDE_TIME,
                () =>
                {
                    base.Hide();
                    Manager.Hide();
                    InvokeHideEnd();
                    // These lobby calls come after InvokeHideEnd, in the last callback of the hide
                    // chain.
                    LobbySceneManager.Instance.GetFirstLoginReward();
                    LobbyCatManager.Instance.ActivateCat();
                });
        }

        private void OnBackgroundClick()
        {
            MonoSingleton<TutorialController>.Instance.StopTutorial();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
