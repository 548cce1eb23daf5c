/*
 * Step of the after-game lobby tutorial. Show highlights the raccoon icon with the inverted mask
 * and slides the cat to its end point. The cloud then grows, and after that the arrow shows, the
 * background click is hooked and the continue button is scheduled. Hide cancels that timeout,
 * hides the continue button and shrinks the cloud; only after the shrink does it call base.Hide,
 * remove the mask and call InvokeHideEnd. This file does not move the cat back or hide the arrow.
 */
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class EndLobbyPart1 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public RectTransform Cat;
        public RectTransform CatEndPoint;
        public RectTransform Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;
        public GameObject Arrow;
        public RectTransform RaccoonIcon;

        /// <summary>
        /// Continue-button timeout id, 0 until ShowButtons runs; Hide stops it only when it is
        /// nonzero.
        /// </summary>
        private uint _timer;

        public override void Show()
        {
            base.Show();

            Manager.Build(RaccoonIcon, 0.666f);

            Cat.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Move(
                Cat, 
                Cat.localPosition, 
                CatEndPoint.localPosition, 
                TutorialController.CAT_SHOW_TIME, 
                () =>
                {
                    ShowCloud();
                });
        }

        public override void Hide()
        {
            if (_timer != 0u)
            {
                MonoSingleton<TimerManager>.Instance.StopTimer(_timer);
            }
            ContinueButton.SetActive(false);
            MonoSingleton<TransformationManager>.Instance.Scale(
                Cloud, 
                Vector2.one, 
                Vector2.zero, 
                TutorialController.CLOUD_HIDE_TIME, 
                () => 
                {
                    base.Hide();
                    Manager.Hide();
                    InvokeHideEnd();             
                });
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Scale(
                Cloud, 
                Vector2.zero, 
                Vector2.one, 
                TutorialController.CLOUD_SHOW_TIME, 
                () => 
                {
                    ShowButtons();
                });
        }

        private void ShowButtons()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);

            // The arrow appears together with the buttons, after the cloud has finished growing.
            Arrow.SetActive(true);

            InvokeShowEnd();

            _timer = MonoSingleton<TimerManager>.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () => { ContinueButton.SetActive(true); });
        }

        private void OnBackgroundClick()
        {
            MonoSingleton<TutorialController>.Instance.NextPart();
            // Detaching after NextPart keeps repeated clicks on the shared background button from
            // advancing more than one part.
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
