/*
 * Runs the new-question tutorial part as a chain of animation callbacks. Show slides the cat to
 * its end point, then grows the cloud, then wires the background tap, enters Waiting and schedules
 * the continue button. Hide plays this in reverse. Only once the cat is back does it deactivate
 * the object, record the tutorial as ended and report the hide end.
 */
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class NewQuestionPart : AbstractTutorialPart
    {
        public RectTransform Cat;
        public RectTransform CatEndPoint, Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;

        /// <summary>
        /// Read in Awake, before Show moves the cat, so that HideCat can slide it back here.
        /// </summary>
        private Vector2 _catStartPos;
        /// <summary>
        /// Stays zero until ShowButtons adds the timeout, so Hide stops a timer only when one was
        /// started.
        /// </summary>
        private uint _timer;

        // Awake is called when the script instance is being loaded.
        public override void Awake()
        {
            base.Awake();
            _catStartPos = Cat.localPosition;
        }

        public override void Show()
        {
            base.Show();
            Cat.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
        }

        public override void Hide()
        {
            if (_timer != 0)
            {
                MonoSingleton<TimerManager>.Instance.StopTimer(_timer);
            }
            AnalyticsManager.SendAddingQuestionTutorialEndedEvent();
            ContinueButton.SetActive(false);
            // base.Hide waits until HideCat finishes, so the object stays active while the cloud
            // shrinks and the cat moves out.
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, ShowButtons);
        }

        private void ShowButtons()
        {
            // The tap is wired only after the cloud is fully shown, so a tap during the entrance
            // does not stop the tutorial.
            BackgroundButton.onClick.AddListener(OnBackgroundClick);
            InvokeShowEnd();
            _timer = MonoSingleton<TimerManager>.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME,
                () => ContinueButton.SetActive(true));
        }

        private void HideCat()
        {
            MonoSingleton<TransformationManager>.Instance.Move(Cat, CatEndPoint.localPosition, _catStartPos, TutorialController.CAT_HIDE_TIME, () =>
            {
                base.Hide();
                GamePrefs.NewQuestionTutorialEnded = true;
                InvokeHideEnd();
            });
        }

        private void OnBackgroundClick()
        {
            TutorialController.Instance.StopTutorial();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
