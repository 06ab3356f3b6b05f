/*
 * Shop menu that exposes its tab buttons so other code can attach click handlers, sets their
 * labels from localization keys, and shows the player's radio count from the profile. It re-reads
 * the count whenever the data layer reports a change.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIShop : BaseUI
	{
		[SerializeField]
		private ButtonAdvanced btnSkins;

		[SerializeField]
		private ButtonAdvanced btnEmodjis;

		[SerializeField]
		private ButtonAdvanced btnSlots;

		[SerializeField]
		private ButtonAdvanced btnCashShop;

		[SerializeField]
		private ButtonAdvanced btnBuyRadio;

		[SerializeField]
		private ButtonAdvanced btnUpgrade;

		[SerializeField]
		private Text textRadios;

		[Header("Localization")]
		[SerializeField]
		private Text btnSkinsText;
		[SerializeField]
		private Text btnEmodjisText;
		[SerializeField]
		private Text btnSlotsText;
		[SerializeField]
		private Text btnCashShopText;
		[SerializeField]
		private Text btnBuyRadioText;
		[SerializeField]
		private Text btnUpgradeText;

		private Localization localization;

		/// <summary>
		/// Read-only access to the buttons; their click behaviour is set up by whoever uses these.
		/// </summary>
		public ButtonAdvanced BtnSkins => btnSkins;

		public ButtonAdvanced BtnEmodjis => btnEmodjis;

		public ButtonAdvanced BtnSlots => btnSlots;

		public ButtonAdvanced BtnCashShop => btnCashShop;

		public ButtonAdvanced BtnBuyRadio => btnBuyRadio;

		public ButtonAdvanced BtnUpgrade => btnUpgrade;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
			// Subscribes first and then updates at once, so the count is correct before any change
			// event.
			Boot.Data.OnRadiosChanged += UpdateRadios;
			UpdateRadios();
		}

		/// <summary>
		/// Runs when OnLanguageChanged fires, setting each tab label from its key.
		/// </summary>
		public void InitLocalization()
		{
			btnSkinsText.text = localization.Get("skin");
			btnEmodjisText.text = localization.Get("emodji");
			btnSlotsText.text = localization.Get("slot");
			btnCashShopText.text = localization.Get("cash");
			btnBuyRadioText.text = localization.Get("radio");
			btnUpgradeText.text = localization.Get("upgrade");
		}

		private void UpdateRadios()
		{
			textRadios.text = Boot.Data.Profile.radios.ToString();
		}
	}
}
