/*
 * Wraps Unity IAP for the game's in-app products. It builds the store catalogue from the in-app
 * config, reports localized prices, starts purchases, validates receipts and grants rewards. The
 * store controller and extension provider are static and are filled by the OnInitialized callback,
 * so all instances share one store connection. Construction starts initialization only while no
 * controller is stored. BuyProduct stores a success callback; the store later calls
 * ProcessPurchase, and a valid receipt leads to OnPurchaseValid, which grants rewards, marks the
 * player as a payer, disables ads and fires that callback once.
 */
using System;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Common.Item;
using Assets.Battle_Royale.Scripts.GameData;
using Assets.Battle_Royale.Scripts.InApp;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;

namespace Battle_Royale
{
    public class Purchaser : IStoreListener
    {
        /// <summary>
        /// Static, so every Purchaser instance sees the controller stored by whichever instance's
        /// OnInitialized ran.
        /// </summary>
        private static IStoreController     m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider   m_StoreExtensionProvider;   // The store-specific Purchasing subsystems.
        
        private Data data;
        private Profile profile;

        /// <summary>
        /// Set by BuyProduct and cleared after one invocation in OnPurchaseValid; a second
        /// BuyProduct before that overwrites it.
        /// </summary>
        private Action                      _onPurchaseSuccess;
        private InAppsConfig                _inAppsConfig;

        private bool receipt = true;
        
        /// <summary>
        /// Reads Data and Profile from Boot here, so Boot.Data must be set before a Purchaser is
        /// created.
        /// </summary>
        public Purchaser( InAppsConfig inAppsConfig)
        {
            data = Boot.Data;
            profile = data.Profile;
            this._inAppsConfig = inAppsConfig;
            
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }
        
        
        /// <summary>
        /// Returns an empty string when the id is not in the config.
        /// </summary>
        public string GetDescription( int inappId)
        {
            return this._inAppsConfig.GetInApp(inappId)?.description ?? string.Empty ;
        }

        public bool HaveInapp( int inappId)
        {
            return _inAppsConfig.GetInApp(inappId) != null;
        }
        
        /// <summary>
        /// Resolves the config entry to its Google Play product id and delegates to the string
        /// overload. A missing entry logs an error and returns null, whereas the string overload
        /// returns an empty string.
        /// </summary>
        public string GetPrice(int inappId, bool withCode = true)
        {
            var inapp = this._inAppsConfig.GetInApp(inappId);
            if (inapp == null)
            {
                Debug.LogError(String.Format("Error in getting price for inapp item {0}",inappId) + 
                               "Doesn't have inapp item in inapp config");
                return null;
            }


            return GetPrice(inapp.storeInfo.googleplayId, withCode);
        }

        /// <summary>
        /// withCode picks the store's formatted price string; otherwise it uses the raw decimal
        /// price's ToString. Stays empty until the store is initialized, or when the product or its
        /// metadata is missing.
        /// </summary>
        public string GetPrice(string productId, bool withCode = true)
        {
            var price = string.Empty;


            if (m_StoreController != null && m_StoreController.products != null)
            {
                var product = m_StoreController.products.WithID(productId);
                if (product != null && product.metadata != null)
                {
                    price = withCode ? product.metadata.localizedPriceString : product.metadata.localizedPrice.ToString();
                }
            }

            return price;
        }
        public string GetFakePrice(int inappId)
        {
            InApp inapp = this._inAppsConfig.GetInApp(inappId);
            return GetFakePrice(inapp.storeInfo.googleplayId);
        }
        
        /// <summary>
        /// Returns three times the localized price as a plain number with no currency formatting,
        /// e.g. 1.99 becomes 5.97. Empty when the price is unavailable.
        /// </summary>
        public string GetFakePrice(string productId)
        {
            var fakePrice = "";
            
            if (m_StoreController != null && m_StoreController.products != null)
            {
                var product = m_StoreController.products.WithID(productId);
                if (product != null && product.metadata != null && product.metadata.localizedPriceString != null)
                {
                    fakePrice = (product.metadata.localizedPrice*3).ToString();
                }
            }

            return fakePrice;
        }
        
        

        /// <summary>
        /// Sums the localized prices of items whose in-app ids exist in the config, skipping
        /// unknown ids and missing products. The currency code comes from the last matching
        /// product. The total is rounded to two decimals, and withCode appends the code with no
        /// space, e.g. 1.99 + 2.99 in USD gives "4.98USD".
        /// </summary>
        public string GetItemsGroupPrice(List<IShopItem> items, bool withCode = true)
        {
            decimal sumPrice = 0M;
            string priceString = "";
            
            string isoCurrencyCode = "";

            foreach (var item in items)
            {
                var inappShop = this._inAppsConfig.GetInApp(item.GetInappId());
                if (inappShop != null)
                {
                    var product = m_StoreController.products.WithID(inappShop != null ? inappShop.storeInfo.googleplayId : null);
                    if (product != null && product.metadata != null)
                    {
                        // The price is added only when a formatted string exists, but the currency
                        // code is taken either way.
                        if( product.metadata.localizedPriceString != null)
                        {
                            sumPrice += product.metadata.localizedPrice;
                        }
                        
                        isoCurrencyCode = product.metadata.isoCurrencyCode;
                    }
                }
            }
            

            if (withCode)
            {
                priceString = Math.Round(sumPrice, 2).ToString() + isoCurrencyCode;
            }
            else
            {
                priceString = Math.Round(sumPrice, 2).ToString();
            }

            return  priceString;
        }


        /// <summary>
        /// Returns early if already initialized. Otherwise registers each configured product under
        /// its Google Play id with its product type, then starts asynchronous initialization with
        /// this instance as listener. The result arrives later in OnInitialized or
        /// OnInitializeFailed.
        /// </summary>
        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (var coin in this._inAppsConfig.inApps)
            {
                builder.AddProduct(coin.storeInfo.googleplayId, coin.productType);
            }

            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Restores only on iOS and macOS players, through the Apple extension. The callback just
        /// logs, because restored transactions arrive through ProcessPurchase.
        /// </summary>
        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        
       

        /// <summary>
        /// Both references must be set; OnInitialized sets them together.
        /// </summary>
        private bool IsInitialized()
        {
            
            return m_StoreController != null && m_StoreExtensionProvider != null;
            
        }

        

        /// <summary>
        /// An unknown id logs an error and returns without storing the callback.
        /// </summary>
        public void BuyProduct(int inappId, Action onSuccess)
        {
            InApp inapp = this._inAppsConfig.GetInApp(inappId);
            if (inapp == null)
            {
                Debug.LogError(String.Format("cant buy inapp {0}. Doesnt have it in inapp config!", inappId));
                return;
            }

            _onPurchaseSuccess = onSuccess;
            
            BuyProductID(inapp.storeInfo.googleplayId);
        }
        
        
        /// <summary>
        /// Starts an asynchronous purchase only if the store is ready and the product can be
        /// bought; the outcome comes back through ProcessPurchase or OnPurchaseFailed. Failures
        /// here only log.
        /// </summary>
        public  void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                receipt = false;
                
                var product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        
        

        /// <summary>
        /// Called by Unity IAP after initialization succeeds; storing both references is what makes
        /// IsInitialized true.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }
        
        /// <summary>
        /// Validates the receipt locally against the Google Play and Apple tangle data and the app
        /// identifier. An IAPSecurityException marks the purchase invalid, and only valid purchases
        /// send analytics and grant rewards. Complete is returned in both cases, so the store
        /// treats the transaction as finished and does not deliver it again.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            var validPurchase = true;
            
            // Local validation is available for GooglePlay and Apple stores
            var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(),  Application.identifier);
            
            try
            {
                // Validate throws on a bad receipt; the loop below only logs each contained
                // receipt.
                var result = validator.Validate(args.purchasedProduct.receipt);
                
                Debug.Log("Receipt is valid. Contents:");
                foreach (IPurchaseReceipt productReceipt in result)
                {
                    Debug.Log(productReceipt.productID);
                    Debug.Log(productReceipt.purchaseDate);
                    Debug.Log(productReceipt.transactionID);
                }
            }
            catch (IAPSecurityException)
            {
                Debug.Log("Invalid receipt, not unlocking content");
                validPurchase = false;
            }

            if (validPurchase)
            {
                Boot.Analytics.Purchase(args.purchasedProduct.definition.id, args.purchasedProduct.metadata.isoCurrencyCode, (float)args.purchasedProduct.metadata.localizedPrice, Boot.UIRoot.GetMenuState.ToString());
                OnPurchaseValid(args.purchasedProduct.definition.id,(float)args.purchasedProduct.metadata.localizedPrice);
            }


            return PurchaseProcessingResult.Complete;
        }


        /// <summary>
        /// Grants each reward by category: skins and Emodji by id, money and radios by amount, each
        /// with an analytics event; other categories are ignored. Whatever the rewards, the player
        /// is then marked as a payer with ads disabled, and the pending success callback runs once
        /// and is cleared.
        /// </summary>
        private void OnPurchaseValid(string purchaseId, float price)
        {
            Reward[] rewards = this._inAppsConfig.GetRewards(purchaseId);
            if (rewards.Length != 0)
            {
                foreach (var reward in rewards)
                {
                    ItemCategory category = reward.itemId.category;
                    switch (category)
                    {
                        case ItemCategory.Skin:
                            
                            Debug.Log( "add Skin:" + reward.itemId.id);
                            data.Profile.AddSkin(reward.itemId.id);
                            var skinRes = Boot.Data.Game.GetSkin(reward.itemId.id);
                            // Analytics receives "None" when the skin id has no game data entry.
                            var skinName = skinRes != null ? skinRes.name :  "None";
                            Boot.Analytics.ItemMovement("inApp", ItemCategory.Skin, skinName, PurchaseType.IAP, (float)price, "income", 1);
                            break;
                        case ItemCategory.Money:
                            Debug.Log( "add money:" + reward.amount);
                            data.AddMoney(reward.amount);
                            Boot.Analytics.MoneyChanged("inApp", "inapp", "reward/inapp", reward.amount, Boot.UIRoot.GetMenuState.ToString());
                            break;
                        case ItemCategory.Emodji:
                            Debug.Log( "add Emodji:" + reward.itemId.id);
                            data.Profile.AddEmodji(reward.itemId.id);
                            var emodjiRes = Boot.Data.Game.GetEmodji(reward.itemId.id);
                            var emodjiName = emodjiRes != null ? emodjiRes.name :  "None";
                            Boot.Analytics.ItemMovement("inApp", ItemCategory.Emodji, emodjiName, PurchaseType.IAP, (float)price, "income", 1);
                            break;
                        case ItemCategory.Radio:
                            Debug.Log( "add Radio:" + reward.amount);
                            data.AddRadios(reward.amount);
                            Boot.Analytics.ItemMovement("inApp", ItemCategory.Radio, "", PurchaseType.IAP, (float)price, "income", reward.amount);
                            break;
                            
                    }
                }
            }

            SetAdsOff();
            
            if (_onPurchaseSuccess != null)
            {
                _onPurchaseSuccess();
                _onPurchaseSuccess = null;
            }
        }

        /// <summary>
        /// Marks the profile as a payer, calls SetAds(true) and requests a save, then updates the
        /// money menu. Boot.Get must return that menu at this point.
        /// </summary>
        private void SetAdsOff()
        {
            data.Profile.payer = true;
            Boot.Analytics.SetPayer(true);
            data.Profile.SetAds(true);
            data.Profile.SaveRequest();
            
            UIMenuMoney money = Boot.Get<UIMenuMoney>(null);
            money.DisableAdsOff();
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
    }

}
