/*
 * Asks the player to scroll the lobby's bottom scroll to page 1, then explains it with the cat and
 * cloud. Show masks the scroll and shows an arrow. When page 1 is reached, the scroll handler
 * unsubscribes, removes the mask and arrow, shows the background, and starts the cat, cloud and
 * continue-button chain. A background click advances the tutorial. Hide stops the pending timeout,
 * shrinks the cloud and slides the cat back to its Awake position. Update hides the arrow while
 * the screen is pressed and restores it on release.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class LobbyPart6 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public RectTransform CatEndPoint, Cat, Cloud;
        public GameObject Background;
        public GameObject ContinueButton;
        public GameObject Arrow;
        public Button BackgroundButton;

        private ScrollSnapRect _scroll;
        private Vector2 _catStartPoint;
        private uint _timerId;
        /// <summary>
        /// touched tracks whether a press is in progress for Update; scrolled keeps the arrow from
        /// coming back once page 1 was reached.
        /// </summary>
        private bool touched, scrolled;

        public override void Awake()
        {
            base.Awake();
            _catStartPoint = Cat.localPosition;
            // The scroll comes from LobbyStartManager's BottomScroll, so that object must carry a
            // ScrollSnapRect when Awake runs.
            _scroll = LobbyStartManager.Instance.BottomScroll.GetComponent<ScrollSnapRect>();
        }

        public override void Show()
        {
            base.Show();
            Manager.Build(_scroll.GetComponent<RectTransform>());
            Arrow.SetActive(true);
            _scroll.OnPageScrolledEvent += OnScrolled;
        }

        public override void Hide()
        {
            if (_timerId != 0)
            {
                TimerManager.Instance.StopTimer(_timerId);
            }
            ContinueButton.SetActive(false);
            HideCloud();
        }

        private void OnScrolled(int page)
        {
            // Pages other than 1 leave the handler subscribed, so scrolling back and forth keeps
            // waiting for page 1.
            if (page != 1)
                return;
            _scroll.OnPageScrolledEvent -= OnScrolled;
            scrolled = true;
            Arrow.SetActive(false);
            Manager.Hide();
            Background.SetActive(true);
            Cat.gameObject.SetActive(true);
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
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

        private void HideCloud()
        {
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void HideCat()
        {
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, _catStartPoint, TutorialController.CAT_HIDE_TIME, () =>
            {
                base.Hide();
                InvokeHideEnd();
            });
        }

        private void OnBackgroundClick()
        {
            TutorialController.Instance.NextPart();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }

        public void Update()
        {
            if (!touched && (Input.touches.Length > 0 || Input.GetButton("Fire1")))
            {
                touched = true;
                Arrow.SetActive(false);
            }
            else if (touched && Input.touches.Length == 0 && !Input.GetButton("Fire1") && !scrolled && !_scroll.IsLerped())
            {
                touched = false;
                Arrow.SetActive(true);
            }
        }
    }
}
