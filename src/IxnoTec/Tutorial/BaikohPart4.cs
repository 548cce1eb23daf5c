/*
 * Baikoh tutorial step that pauses the game, highlights the Timer rect through the inverted mask
 * and grows the cloud straight away, with no cat entrance. It also starts listening to the game's
 * timer countdown so it can offer a more-characters hint. Hide stops the pending continue-button
 * timeout, reports the tutorial end to analytics, shrinks the cloud and then moves the cat. Once
 * that move finishes, it unpauses the game, unlocks the timer that BaikohPart1.Show locked and
 * removes the mask.
 */
using IxnoTec.Baikoh;
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class BaikohPart4 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public RectTransform Timer;
        public RectTransform Cat;
        public RectTransform CatEndPoint;
        public RectTransform Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;
        public Text MoreCharactersHint;

        private uint _timer;

        public override void Show()
        {
            base.Show();

            MonoSingleton<GameController>.Instance.IsPaused = true;

            Manager.Build(Timer, 0.666f);

            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(
                Cloud,
                Vector2.zero,
                Vector2.one,
                TutorialController.CLOUD_SHOW_TIME,
                () => { ShowButtons(); });

            // ShowHint stays subscribed until it unsubscribes itself, once more characters have
            // been used or 20 or fewer seconds remain.
            MonoSingleton<GameController>.Instance.TimerCounterChangedEvent.AddListener(ShowHint);
        }

        public override void Hide()
        {
            if (_timer != 0u)
            {
                MonoSingleton<TimerManager>.Instance.StopTimer(_timer);
            }

            AnalyticsManager.SendBaikohTutorialEndedEvent();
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
                    MonoSingleton<GameController>.Instance.IsPaused = false;
                    MonoSingleton<GameController>.Instance.UnlockTimer();
                    Manager.Hide();
                    InvokeHideEnd();
                });
        }

        private void OnBackgroundClick()
        {
            MonoSingleton<TutorialController>.Instance.NextPart();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }

        private void ShowHint(int secondsLeft)
        {
            // If more characters were already used, the hint has nothing to offer, so the listener
            // detaches; the check below then fails and nothing is shown.
            if (MonoSingleton<GameController>.Instance.IsMoreCharactersUsed)
                MonoSingleton<GameController>.Instance.TimerCounterChangedEvent.RemoveListener(ShowHint);
            // Example: a tick with secondsLeft 25 does nothing. The tick with 20 shows the hint
            // once and swaps this listener for HideHint, so later ticks no longer reach here.
            if (secondsLeft <= 20 && !MonoSingleton<GameController>.Instance.IsMoreCharactersUsed)
            {
                MonoSingleton<GameController>.Instance.TimerCounterChangedEvent.RemoveListener(ShowHint);
                MoreCharactersHint.gameObject.SetActive(true);
                MonoSingleton<GameController>.Instance.SpawnedMoreCharacters.AddListener(HideHint);
            }
        }

        private void HideHint()
        {
            // Unsubscribes first, so only the first SpawnedMoreCharacters event after the hint
            // appeared hides it.
            MonoSingleton<GameController>.Instance.SpawnedMoreCharacters.RemoveListener(HideHint);
            MoreCharactersHint.gameObject.SetActive(false);
        }
    }
}
