/*
 * Sets up Unity IAP with one consumable product per purchase button, fills each button's price
 * once the store reports in, starts purchases by id, and checks receipts before telling the
 * caller. InitializePurchasing must run first; the store then calls OnInitialized or
 * OnInitializeFailed, and later ProcessPurchase or OnPurchaseFailed for each purchase. The
 * controller and extensions are static, so initialization is shared by every instance; the button
 * map and purchase callback are static too and belong to the latest call, whichever instance the
 * store holds as its listener.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace IxnoTec.Client.Purchase {
    public class Purchuser : MonoBehaviour, IStoreListener {
        private static IStoreController _storeController;
        private static IExtensionProvider _storeExtensionProvider;

        private static Dictionary<string, PurchaseButton> _buttonsMap;
        private static Action<PurchaseEventArgs> _onPurchased;

        public void InitializePurchasing(PurchaseButton[] buttonProducts, Action<PurchaseEventArgs> onPurchased) {
            _onPurchased = onPurchased;

            _buttonsMap = new Dictionary<string, PurchaseButton>();
            foreach (var buttonProduct in buttonProducts) {
                // A second button with the same id makes Dictionary.Add throw, aborting setup
                // before the store is initialized.
                _buttonsMap.Add(buttonProduct.GetId(), buttonProduct);
            }

            // Once any instance has initialized the store, this call's buttons get their prices at once.
            if (IsInitialized()) {
                ShowPrices();
                return;
            }

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var productId in _buttonsMap.Keys) {
                builder.AddProduct(productId, ProductType.Consumable);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized() {
            return (_storeController != null && _storeExtensionProvider != null);
        }

        public void BuyProductID(string productId) {
            if (IsInitialized()) {
                Product product = _storeController.products.WithID(productId);

                // A product can be missing from the catalog or marked unavailable by the store;
                // both cases log and return without a purchase.
                if (product != null && product.availableToPurchase) {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                    _storeController.InitiatePurchase(product);
                } else {
                    Debug.Log(
                        "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases() {
            if (!IsInitialized()) {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restore is attempted only on iPhone and macOS players; other platforms just log.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {
                Debug.Log("RestorePurchases started ...");

                var apple = _storeExtensionProvider.GetExtension<IAppleExtensions>();

                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            } else {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        /// <summary>
        /// Only valid after OnInitialized; before that _storeController is null.
        /// </summary>
        public Product GetById(string id) {
            return _storeController.products.WithID(id);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            Debug.Log("OnInitialized: PASS");

            _storeController = controller;
            _storeExtensionProvider = extensions;
            ShowPrices();
        }

        private static void ShowPrices() {
            // Every store product came from a button, so each id is in the map; the localized
            // price string becomes the button text.
            foreach (var product in _storeController.products.all) {
                _buttonsMap[product.definition.id].UpdateView(product.metadata.localizedPriceString);
            }
        }

        public void OnInitializeFailed(InitializationFailureReason error) {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
            if (!_buttonsMap.ContainsKey(args.purchasedProduct.definition.id)) {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'",
                    args.purchasedProduct.definition.id));
            }

            var purchaseSuccess = true;

            // Validation uses the app's store tangle data and bundle identifier; Validate throws
            // IAPSecurityException for a receipt that fails the check.
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),
                Application.bundleIdentifier);
            try {
                // On Google Play, result has a single product ID.
                // On Apple stores, receipts contain multiple products.
                var result = validator.Validate(args.purchasedProduct.receipt);

                Debug.Log("Receipt is valid. Contents:");

                foreach (var productReceipt in result) {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            } catch (IAPSecurityException) {
                Debug.Log("Invalid receipt, not unlocking content");
                purchaseSuccess = false;
            }

            // The purchase callback runs only when the receipt passes.
            if (purchaseSuccess && _onPurchased != null) {
                _onPurchased(args);
            }

            // Complete is returned for valid and invalid receipts alike, so the store treats the
            // transaction as finished either way and does not deliver it again.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
    }
}
