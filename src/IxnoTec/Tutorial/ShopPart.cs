/*
 * Shop introduction: on Show the mascot slides in, the bubble grows, and then the background tap
 * is enabled and a delayed continue button is scheduled. A background tap stops the whole tutorial
 * through the controller, and the controller calls Hide on this part. Hide stops the pending
 * timer, sends the shop-tutorial-ended analytics event, shrinks the bubble and slides the cat
 * back. After that the part sets the shop-finished flag and reports its hide as done.
 */
using UnityEngine;
using UnityEngine.UI;
using IxnoTec.Client.Analytics;
using IxnoTec.Lib;
using IxnoTec.Lib.Util;

namespace IxnoTec.Tutorial
{
    public class ShopPart : AbstractTutorialPart
    {
        public RectTransform Cat;
        public RectTransform CatEndPoint;
        public RectTransform Cloud;
        public GameObject ContinueButton;
        public Button BackgroundButton;
        private Vector2 _catStartPos;
        /// <summary>
        /// Zero means ShowButtons has not scheduled the timeout yet.
        /// </summary>
        private uint _timer;

        public override void Awake()
        {
            base.Awake();
            _catStartPos = Cat.localPosition;
        }

        public override void Show()
        {
            base.Show();
            Cat.gameObject.SetActive(true);
            TransformationManager.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
        }

        public override void Hide()
        {
            if (_timer != 0)
            {
                TimerManager.Instance.StopTimer(_timer);
            }
            ContinueButton.SetActive(false);
            AnalyticsManager.SendShopTutorialEndedEvent();
            TransformationManager.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            TransformationManager.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, ShowButtons);
        }

        private void ShowButtons()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);
            InvokeShowEnd();
            _timer = TimerManager.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, ()=>{ContinueButton.SetActive(true); });
        }
        
        private void HideCat()
        {
            // Unlike the lobby part, this move is given CatEndPoint as its start instead of the
            // cat's current position.
            TransformationManager.Instance.Move(Cat, CatEndPoint.localPosition, _catStartPos, TutorialController.CAT_HIDE_TIME, ()=>
            {
                base.Hide();
                // The shop flag is set only after the whole hide animation has finished.
                GamePrefs.ShopTutorialEnded = true;
                InvokeHideEnd();
            });
        }

        private void OnBackgroundClick()
        {
            // StopTutorial deactivates the controller and hides whichever part is active, which is
            // this one.
            TutorialController.Instance.StopTutorial();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
