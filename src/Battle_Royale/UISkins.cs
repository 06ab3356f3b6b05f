/*
 * Skin shop page that implements IShop for a UISwitchShop item browser. OnSpawn passes the
 * configured skins to the shop, which then calls back into OnView, HaveItem, Bought and OnEquip.
 * UpdateSkin is the shared refresh: it raises OnSkinChanged with the skin id and switches the
 * purchase popup and perk panel. OnSkinSelected is raised after a purchase, equip or purchase
 * callback.
 */
using Assets.Battle_Royale.Scripts.Common.Item;
using Assets.Battle_Royale.Scripts.GameData;
using Assets.Battle_Royale.Scripts.UI.Shop;
using Battle_Royale;
using Newtonsoft.Json.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISkins : BaseUI, IShop
	{
		[SerializeField]
	    private UISwitchShop _shop;
	    /// <summary>
	    /// Starting with empty delegates means invoking them needs no null check.
	    /// </summary>
	    public Action<int> OnSkinChanged = delegate { };
	    public Action OnSkinSelected = delegate { };

	    [SerializeField]
	    private List<PerkData> perkData = new List<PerkData>();
	    [SerializeField]
	    private GameObject perkBG;

	    [SerializeField]
	    private GameObject PopUpAd;

	    private Data data;
	    private Profile profile;
	    private SkinData[] skins;

	    public void SetSkin(int skinId)
		{
			var skin = Boot.Data.Game.GetSkin(skinId);
			// Finds the skin's position in the local list by matching names, then moves the shop
			// to it.
			_shop.SetCurrentItem(skins.IndexOf(a => a.name.Equals(skin.name)));
			UpdateSkin(skin);
		}

	    protected override void OnShow()
		{
			if (_shop != null)
			{
				// Every show starts the browser back at the first skin.
				_shop.SetCurrentItem(0);
				UpdateSkin(_shop.GetCurrentItem() as SkinData);
			}
		}

	    protected override void OnSpawn()
	    {
	        data = Boot.Data;
	        profile = data.Profile;
			skins = data.Game.SkinsConfig.items;
			// Copied into an IShopItem array because the shop takes items through that interface.
			IShopItem[] items = new IShopItem[skins.Length];
			for (int i = 0; i < skins.Length; i++)
			{
				items[i] = skins[i];
			}
	        _shop.Init(this, items);
	        // Reads skins[0], so the skin config must not be empty.
	        UpdateSkin(skins[0]);
	    }

	    public void InitLocalization()
	    {
	        
	    }

		public bool IsCurrentSkin(int skinId)
		{
			// Compares against the item currently shown in the browser, not the equipped skin.
			return _shop.GetCurrentItem().GetIdentifier().id == skinId;
		}

	    private void UpdateSkin(SkinData skinData)
	    {
	        OnSkinChanged(skinData.identifier.id);

	        // Popup shows only for IAP skins for which Purchaser.HaveInapp returns true.
	        if(skinData.purchaseType == PurchaseType.IAP && Boot.Purchaser.HaveInapp(skinData.inappId))
	        {
	            PopUpAd.SetActive(true);
	        }
	        else
	        {
	            PopUpAd.SetActive(false);
	        }

	        if (skinData.perks.Count>0)
	        {
	            perkBG.SetActive(true);
	            ShowPerk(skinData.perks);
	        }
	        else
	        {
	            perkBG.SetActive(false);
	        }
	    }

	    private void ShowPerk(List<PerksStats> data)
	    {
	        // All perk rows are hidden first so rows from the previous skin do not remain; e.g.
	        // per 10 shows "+10%".
	        HidePerks();

	        for (int i = 0; i < data.Count; i++)
	        {
	            perkData[data[i].index].perk.gameObject.SetActive(true);
	            perkData[data[i].index].per.text = "+" + data[i].per.ToString() + "%";
	        }

	    }

	    private void HidePerks()
	    {
	        for (int i = 0; i < perkData.Count; i++)
	        {
	            perkData[i].perk.gameObject.SetActive(false);
	        }
	    }

	    [Serializable]
	    public class PerkData
	    {
	        public RectTransform perk;
	        public Text per;
	    }

	    public void PurchaseCallBack()
	    {
	        UpdateSkin(_shop.GetCurrentItem() as SkinData);
	        OnSkinSelected();
	    }

		public string GetShopName()
		{
			return "skin";
		}

		public bool HaveItem(IShopItem item)
		{
			return profile.HasSkin(item.GetIdentifier().id);
		}

		public void OnView(IShopItem item)
		{
			UpdateSkin(item as SkinData);
		}

		public void Bought(IShopItem item)
		{
			// IAP items are not added to the profile or logged here; every item is set as the
			// current skin.
			if(item.GetPriceType() != PurchaseType.IAP)
	        {
				profile.AddSkin(item.GetIdentifier().id);
				Boot.Analytics.ItemMovement("buy", item.GetIdentifier().category, item.GetItemName(), item.GetPriceType(), (int)item.GetPrice(), "income", 1);
			}			

			data.SetSkin(item.GetIdentifier().id);
			UpdateSkin(item as SkinData);
			OnSkinSelected();
		}

		public void OnEquip(IShopItem item)
		{
			// Equips without refreshing the perk and popup display.
			data.SetSkin(item.GetIdentifier().id);
			OnSkinSelected();
		}
	}
}
