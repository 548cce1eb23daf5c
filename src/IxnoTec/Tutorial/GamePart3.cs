/*
 * In-game tutorial step that repeats GamePart1's cat-and-cloud sequence with game time frozen but
 * leaves the boosters scroll alone. Show records the cat's start, moves the cat to the end point
 * and grows the cloud, then hooks the background click and schedules the continue button. Hide
 * shrinks the cloud and returns the cat. Its final callback restores Time.timeScale, makes the
 * boosters CanvasGroup interactable again and calls InvokeHideEnd.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class GamePart3 : AbstractTutorialPart
    {
        public Button BackgroundButton;
        public GameObject ContinueButton;
        public RectTransform Cat;
        public RectTransform CatEndPoint;
        public RectTransform Cloud;

        /// <summary>
        /// Cached in Awake from the boosters UI and written only in HideCat, where it undoes the
        /// interactable = false that GamePart1.Show set.
        /// </summary>
        private CanvasGroup _canvasGroup;
        private Vector2 _catStartPoint;
        private uint _timerId;

        public override void Awake()
        {
            base.Awake();
            _canvasGroup = BoostersManager.Instance.BoostersUI.GetComponent<CanvasGroup>();
        }

        public override void Show()
        {
            base.Show();
            _catStartPoint = Cat.localPosition;
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
            // Time is frozen right after the cat tween starts and stays at 0 until HideCat's final
            // callback sets it back to 1.
            Time.timeScale = 0f;
        }

        public override void Hide()
        {
            if (_timerId != 0u)
            {
                MonoSingleton<TimerManager>.Instance.StopTimer(_timerId);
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

            _timerId = MonoSingleton<TimerManager>.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () =>
            {
                ContinueButton.SetActive(true);
            });
        }

        private void HideCat()
        {
            MonoSingleton<TransformationManager>.Instance.Move(Cat, Cat.localPosition, _catStartPoint, TutorialController.CAT_HIDE_TIME, delegate
            {
                base.Hide();
                Time.timeScale = 1f;
                _canvasGroup.interactable = true;
                InvokeHideEnd();
            });
        }

        private void OnBackgroundClick()
        {
            MonoSingleton<TutorialController>.Instance.NextPart();
            // Removed after use, so extra clicks cannot call NextPart again before the next show
            // adds the listener back.
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
