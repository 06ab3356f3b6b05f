/*
 * Shop slot button. When the slot costs something it shows a lock layer and the price. On click it
 * passes its index to buyCallback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UISlotShopButton : BaseUI
    {
        [SerializeField]
        private GameObject LockLayer;  
        [SerializeField]
        private Text PriceText;  
        [SerializeField]
        private ButtonAdvanced BuyButton;

        public void Init(int price, int idx, Action<int> buyCallback)
        {
            if ( price > 0 )
            {
                LockLayer.gameObject.SetActive(true);
                PriceText.text = price.ToString();
            }
            else
            {
                if ( LockLayer != null )
                {
                    LockLayer.gameObject.SetActive(false);
                }
            }

            // Each Init adds another handler and removes none, so calling Init twice makes one
            // click invoke buyCallback twice.
            BuyButton.OnClick += (ButtonAdvanced btn) => { buyCallback(idx); };
        }

        public void Unlock()
        {
            LockLayer.SetActive(false);
        }
    }
}
