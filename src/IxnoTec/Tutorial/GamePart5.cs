/*
 * Runs one game tutorial step as a chain of animations. Show freezes game time and slides the cat
 * in, and the move's callback grows the cloud. The cloud's scale callback enables the background
 * click and starts a timeout that reveals the continue button. A background click asks
 * TutorialController for the next part. Hide runs the chain backwards: it shrinks the cloud, then
 * slides the cat back to where Show found it, and only in that last callback restores time and
 * reports the hide as ended.
 */
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class GamePart5 : AbstractTutorialPart
    {
        public Button BackgroundButton;
        public GameObject ContinueButton;
        public RectTransform Cat, CatEndPoint, Cloud;
        private Vector2 _catStartPoint;
        /// <summary>
        /// Id of the continue-button timeout; it stays 0 until TryShowContinueButton runs, which is
        /// how Hide knows whether there is a timer to stop.
        /// </summary>
        private uint _timerId;


        public override void Show()
        {
            base.Show();
            // Captured on each Show, so HideCat returns the cat to wherever it stood when the step
            // began, not to a fixed point.
            _catStartPoint = Cat.localPosition;
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
            // Scaled game time stays frozen for the whole step; only the final callback in HideCat
            // sets it back to 1.
            Time.timeScale = 0;
        }

        public override void Hide()
        {
            if (_timerId != 0)
            {
                TimerManager.Instance.StopTimer(_timerId);
            }
            ContinueButton.SetActive(false);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, TryShowContinueButton);
        }

        private void TryShowContinueButton()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);
            InvokeShowEnd();
            _timerId = TimerManager.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () => { ContinueButton.SetActive(true); });
        }

        private void HideCat()
        {
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, _catStartPoint, TutorialController.CAT_HIDE_TIME,
                () =>
                {
                    base.Hide();
                    Time.timeScale = 1;
                    InvokeHideEnd();
                });
        }

        private void OnBackgroundClick()
        {
            TutorialController.Instance.NextPart();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
