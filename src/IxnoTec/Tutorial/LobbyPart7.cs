/*
 * Walks the player through picking a category booster from the shop inventory and dropping it into
 * an equipment slot, then brings the mascot in with a speech bubble. Show highlights the item with
 * the inverted mask and the first arrow. Clicking the item moves the highlight to the slot.
 * Clicking the slot hides the mask, slides the cat in and grows the bubble, and once the bubble is
 * full it enables the background tap and starts the continue-button timer. Hide runs that chain in
 * reverse, and only the final cat move reports the hide as finished.
 */
using UnityEngine;
using UnityEngine.UI;
using IxnoTec.Lib.Util;
using IxnoTec.Lib;

namespace IxnoTec.Tutorial
{
    public class LobbyPart7 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager; 
        public RectTransform CatEndPoint;
        public RectTransform Cat;
        public RectTransform Cloud;
        public GameObject Background;
        public GameObject ContinueButton;
        public GameObject Arrow1;
        public GameObject Arrow2;
        public Button BackgroundButton;
        private BoosterButtonScript _item;
        private BoosterButtonScript _slotForCategoryitem;
        /// <summary>
        /// The cat's resting position is captured in Awake so HideCat can slide it back there after
        /// it has been moved.
        /// </summary>
        private Vector2 _catStartPoint;
        /// <summary>
        /// Zero means no continue-button timeout has been started yet, and Hide checks for that
        /// before stopping anything.
        /// </summary>
        private uint _timerId;

        public override void Awake()
        {
            base.Awake();
            _catStartPoint = Cat.localPosition;
            // Both references are resolved once in Awake, so ShopManager.Instance must already
            // exist with these lists and slots filled; otherwise the indexing throws here.
            _item = ShopManager.Instance.Inventories[0].EquipmentLists[1].list[0];
            _slotForCategoryitem = ShopManager.Instance.Inventories[0].EquipmentSlots[3];
        }

        public override void Show()
        {
            base.Show();
            Manager.Build(_item.GetComponent<RectTransform>(), 0f);
            Arrow1.SetActive(true);
            // The listener removes itself in OnCategoryItemSelected, so extra clicks on the item
            // do not re-run the step.
            _item.ObjectButton.onClick.AddListener(OnCategoryItemSelected);
        }

        public override void Hide()
        {
            // This stops only a timeout that TryShowContinueButton actually started.
            if (_timerId != 0)
            {
                TimerManager.Instance.StopTimer(_timerId);
            }
            ContinueButton.SetActive(false);
            // The bubble shrinks first, and its completion callback starts the cat's slide back.
            TransformationManager.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void OnCategoryItemSelected()
        {
            _item.ObjectButton.onClick.RemoveListener(OnCategoryItemSelected);
            Arrow1.SetActive(false);
            Manager.Build(_slotForCategoryitem.GetComponent<RectTransform>(), 0f);
            Arrow2.SetActive(true);
            _slotForCategoryitem.ObjectButton.onClick.AddListener(OnCategoryItemReplcaed);
        }

        private void OnCategoryItemReplcaed()
        {
            _slotForCategoryitem.ObjectButton.onClick.RemoveListener(OnCategoryItemReplcaed);
            Arrow2.SetActive(false);
            Manager.Hide();
            Background.SetActive(true);
            Cat.gameObject.SetActive(true);
            // The cat moves from wherever it is now to CatEndPoint, and ShowCloud runs only when
            // that move completes.
            TransformationManager.Instance.Move(Cat, Cat.localPosition, CatEndPoint.localPosition, TutorialController.CAT_SHOW_TIME, ShowCloud);
        }

        private void ShowCloud()
        {
            Cloud.gameObject.SetActive(true);
            TransformationManager.Instance.Scale(Cloud, Vector2.zero, Vector2.one, TutorialController.CLOUD_SHOW_TIME, TryShowContinueButton);
        }

        private void TryShowContinueButton()
        {
            BackgroundButton.onClick.AddListener(OnBackgroundClick);
            InvokeShowEnd();
            // CONTINUE_BUTTON_SHOW_TIME is 10, so the continue button appears after that delay
            // unless Hide stops the timer first.
            _timerId = TimerManager.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, ()=> {ContinueButton.SetActive(true);});
        }

        private void HideCat()
        {
            TransformationManager.Instance.Move(Cat, Cat.localPosition, _catStartPoint, TutorialController.CAT_HIDE_TIME, () =>
            {
                // base.Hide and InvokeHideEnd wait until the cat is back, so a controller chained
                // on OnHideEnd starts the next part only after this part has left the screen.
                base.Hide();
                InvokeHideEnd();
            });
        }

        private void OnBackgroundClick()
        {
            // The controller decides what follows, and it calls Hide on this part when the part is
            // in the Waiting state.
            TutorialController.Instance.NextPart();
            BackgroundButton.onClick.RemoveListener(OnBackgroundClick);
        }
    }
}
