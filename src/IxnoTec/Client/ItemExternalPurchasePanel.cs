/*
 * A purchase dialog for a single store item: Show fills it from the caller's data and keeps the
 * item id and callback, the buy button hands that id back through the callback, and Hide clears
 * everything and closes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Client {
    public class ItemExternalPurchasePanel : MonoBehaviour {
        [SerializeField] private GameObject _coinsPanel;
        [SerializeField] private Text _coins;
        [SerializeField] private Image _itemImage;
        [SerializeField] private Text _title;
        [SerializeField] private Text _description;
        [SerializeField] private Text _price;
        [SerializeField] private Button _buyButton;

        private string _id;
        private Action<string> _callback;
        public void Awake() {
            _buyButton.onClick.AddListener(OnBuyItem);
        }
        public void Show(Sprite image, string id, string title, string description, string price, Action<string> callback) {
            _itemImage.sprite = image;
            // Cuts the title at the first " (Q", ignoring case and keeping the space: "Coins (QT)"
            // becomes "Coins "; a title without it is shown whole.
            var suffixIndex = title.IndexOf(" (Q", StringComparison.OrdinalIgnoreCase);
            _title.text = suffixIndex >= 0 ? title.Substring(0, suffixIndex + 1) : title;
            _description.text = description;
            _price.text = price;
            _callback = callback;
            _id = id;

            // Ids containing "gloves" hide the coins panel; any other item shows the player's
            // current coins.
            if (_id.IndexOf("gloves") != -1)
            {
                _coinsPanel.SetActive(false);
            }
            else
            {
                _coinsPanel.SetActive(true);
                _coins.text = GamePrefs.Coins.ToString();
            }

            SoundsManager.Instance.PlaySound("Menu Tap 2", 0f);
            this.gameObject.SetActive(true);
        }

        public void UpdateCoins()
        {
            _coins.text = GamePrefs.Coins.ToString();
        }

        public void Hide() {
            _itemImage.sprite = null;
            _title.text = null;
            _description.text = null;
            _price.text = null;
            _coins.text = null;
            // Clearing the callback means a click arriving after Hide does nothing until the next
            // Show.
            _callback = null;
            _id = null;

            this.gameObject.SetActive(false);
        }

        private void OnBuyItem() {
            if (_callback != null) {
                _callback(_id);
            }
        }
    }
}
