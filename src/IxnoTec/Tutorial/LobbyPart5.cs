/*
 * Walks the player through equipping an item, then explains it. Show masks the first item of the
 * first inventory and adds an arrow. Tapping the item moves the mask and a second arrow onto the
 * first equipment slot. Tapping the slot removes the mask, shows a background, and starts the cat,
 * cloud and continue-button chain. A background click advances the tutorial. Hide stops the
 * pending timeout, shrinks the cloud and slides the cat back to where Awake found it. Each step's
 * listener removes itself before the next is added, so every button answers once.
 */
using IxnoTec.Lib;
using IxnoTec.Lib.Util;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Tutorial
{
    public class LobbyPart5 : AbstractTutorialPart
    {
        public InvertedMaskManager Manager;
        public RectTransform CatEndPoint, Cat, Cloud;
        public GameObject Background;
        public GameObject ContinueButton;
        public GameObject Arrow1;
        public GameObject Arrow2;
        public Button BackgroundButton;

        private Vector2 _catStartPoint;
        private BoosterButtonScript _item, _slotForItem;
        private uint _timerId;


        public override void Awake()
        {
            base.Awake();
            _catStartPoint = Cat.localPosition;
            // Fixed picks: index 0 of Inventories, of its EquipmentLists and of that list, plus
            // slot 0 of the same inventory.
            _item = ShopManager.Instance.Inventories[0].EquipmentLists[0].list[0];
            _slotForItem = ShopManager.Instance.Inventories[0].EquipmentSlots[0];
        }

        public override void Show()
        {
            base.Show();
            // The mask is rebuilt around whichever target is current; this first call frames the
            // item, and OnSelectItem moves it to the slot.
            Manager.Build(_item.GetComponent<RectTransform>());
            Arrow1.SetActive(true);
            _item.ObjectButton.onClick.AddListener(OnSelectItem);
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

        private void OnSelectItem()
        {
            _item.ObjectButton.onClick.RemoveListener(OnSelectItem);
            Arrow1.SetActive(false);
            Arrow2.SetActive(true);
            Manager.Build(_slotForItem.ObjectButton.GetComponent<RectTransform>());
            _slotForItem.ObjectButton.onClick.AddListener(OnItemReplaced);
        }

        private void OnItemReplaced()
        {
            _slotForItem.ObjectButton.onClick.RemoveListener(OnItemReplaced);
            Manager.Hide();
            Arrow2.SetActive(false);
            // The background and cat become visible only after the item is placed, not in Show.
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
            // The show counts as ended here, once the cloud is open, even though the continue
            // button appears only after CONTINUE_BUTTON_SHOW_TIME.
            _timerId = TimerManager.Instance.AddTimeout(TutorialController.CONTINUE_BUTTON_SHOW_TIME, () => { ContinueButton.SetActive(true); });
        }

        private void HideCloud()
        {
            MonoSingleton<TransformationManager>.Instance.Scale(Cloud, Vector2.one, Vector2.zero, TutorialController.CLOUD_HIDE_TIME, HideCat);
        }

        private void HideCat()
        {
            // Moves from the cat's current position, so the return starts wherever the show move
            // left the cat.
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
    }
}
