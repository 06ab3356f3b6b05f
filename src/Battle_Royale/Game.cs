/*
 * Handles menu entry and in-game spending. StartGame loads the menu map and, once the profile has
 * loaded, shows the main menu and the daily panel. Purchases, upgrades and radio buys all go
 * through Spend. Spend checks the balance, logs analytics and deducts money. If the player cannot
 * afford the item, it instead offers the cash shop.
 */
using System;
using System.Collections;
using Assets.Battle_Royale.Scripts.Common.Item;
using UnityEngine;

namespace Battle_Royale
{
	public class Game : BaseObj
	{
		public void StartGame()
		{
			Boot.LoadMapMenu(map => StartCoroutine(ShowMenu()));
		}

		private IEnumerator ShowMenu()
		{
			// Polls once per frame until the profile load completes, so the menu waits for loaded
			// data.
			while (!Boot.Data.Loaded)
				yield return null;

			Boot.UIRoot.SetMenuMain();
			Boot.Get<UIDaily>().ShowOnStart();
		}

		public void OldVersion()
		{
			var loc = Boot.Localization;
			Boot.UIRoot.MessageBox.ShowMessage(loc.Get("oldVersionTitle"), loc.Get("oldVersionMessage"), null);
		}

		public void FailConnection()
		{
			Boot.LoadMapMenu(map => Boot.UIRoot.SetOffline(true));
		}

		public void TryBuy(int price, string name, ItemCategory category, Action ok)
		{
			// Money is spent only after the player confirms, and ok runs only if Spend succeeds;
			// no cancel callback is given.
			Boot.UIRoot.MessageConfirmBuy.ShowQuestion(Boot.Localization.Get("confirmBuy"), price, () =>
			{
				if (Spend(price, Analytics.ItemChangeType.Buy, category, name))
					ok();
			}, null);
		}

		public void TryBuyRadio()
		{
			int price = Boot.Data.Game.radioPrice;
			// Buys one radio without asking for confirmation. On failure, Spend has already shown
			// the not-enough-money prompt.
			if (!Spend(price, Analytics.ItemChangeType.Buy, ItemCategory.Radio, "radio"))
				return;

			Boot.Data.AddRadios(1);
			Boot.Analytics.ItemMovement(Analytics.ItemChangeType.Buy, ItemCategory.Radio, string.Empty, PurchaseType.InGameCurrency, price, Analytics.ItemMovementType.Income, 1);
			Boot.UIRoot.SetMenuMain();
		}

		public void TryUpgrade(int price, string name, ItemCategory category, Action ok)
		{
			if (Spend(price, Analytics.ItemChangeType.Upgrade, category, name))
				ok();
		}

		public void RadioSpawn()
		{
			var character = Boot.NetGame.SelfPlayer != null ? Boot.NetGame.SelfPlayer.Character : null;
			// Requires at least one radio and a living local character. The radio is deducted
			// before the drop request is sent.
			if (Boot.Data.Profile.radios <= 0 || character == null || character.IsDead)
				return;

			Boot.Data.AddRadios(-1);
			Boot.Analytics.ItemMovement(Analytics.ItemChangeType.Use, ItemCategory.Radio, string.Empty, PurchaseType.None, 0, Analytics.ItemMovementType.Outcome, 1);
			character.NetRadioDrop();
		}

		/// <summary>
		/// A price equal to the balance passes and leaves zero; for example, money 100 and price
		/// 100 succeeds. The analytics item id is reason + "/" + name.
		/// </summary>
		private bool Spend(int price, string reason, ItemCategory category, string name)
		{
			if (Boot.Data.Profile.money < price)
			{
				var loc = Boot.Localization;
				Boot.UIRoot.MessageBox.ShowQuestion(loc.Get("notEnoughMoney"), loc.Get("notEnoughMoneyMessage"), Boot.UIRoot.SetMenuCashShop, null);
				return false;
			}

			Boot.Analytics.MoneyChanged(reason, category.ToString(), reason + "/" + name, -price, Boot.UIRoot.GetMenuState.ToString());
			Boot.Data.AddMoney(-price);
			return true;
		}
	}
}
