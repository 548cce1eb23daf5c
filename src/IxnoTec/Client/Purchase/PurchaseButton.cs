/*
 * One store product's button: it holds the product id, shows the price it is given, and on click
 * passes its sprite and id to the callback set by Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace IxnoTec.Client.Purchase {
    public class PurchaseButton : MonoBehaviour {
        /// <summary>
        /// This id is registered with the store as the product id, and the purchaser keys buttons
        /// by it.
        /// </summary>
        [SerializeField] private string _id;
        [SerializeField] private Button _buyButton;
        [SerializeField] private Text _price;
        [SerializeField] private Image _image;

        private Action<Sprite, string> _onClick;

        private void Awake() {
            _buyButton.onClick.AddListener(OnClick);
        }

        public void Init(Action<Sprite, string> onClickCallback) {
            _onClick = onClickCallback;
        }

        public void UpdateView(string price) {
            _price.text = price;
        }

        public string GetId() {
            return _id;
        }

        private void OnClick() {
            if (_onClick == null) {
                return;
            }
            _onClick(_image.sprite, _id);
        }
    }
}
