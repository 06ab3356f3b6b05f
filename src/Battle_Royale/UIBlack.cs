/*
 * Loading and black-screen overlay that shows one random gameplay hint and localized hint texts.
 * Each serialized Text gets the string for a fixed localization key whenever the language changes.
 * The hints list holds the hint objects that ShowHint turns on and HideHints turns off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIBlack : BaseUI
	{
		[Header("Localizaton")]
		[SerializeField] private Text LOW_HEALTH;
		[SerializeField] private Text TAP_FIRST_AID_KIT;
		[SerializeField] private Text TAP_TO_HIJACK;
		[SerializeField] private Text HOLD_MOVE;
		[SerializeField] private Text WEAPONS_SELECT;
		[SerializeField] private Text NEED_SUPPLIES;
		[SerializeField] private Text TAP_RADIO;
		[SerializeField] private Text TAP_RELOAD;
		[SerializeField] private Text TAP_ZOOM;
		[SerializeField] private Text TAP_JUMP;
		[SerializeField] private Text HOLD_ATTACK;
		[SerializeField] private Text YOU_CAN_DISABLE;
		[SerializeField] private Text MAP;
		[SerializeField] private Text TAP_THE_VEHICLE;
		[SerializeField] private Text TRY_AGAIN_IF;
		[SerializeField] private Text UPGRADE_TO_INCREASE;
		
		public List<GameObject> hints = new List<GameObject>();

		private Localization localization;
		
		protected override void OnSpawn()
		{
			// Texts are filled only when the language-changed event fires or when InitLocalization
			// is called directly; spawning alone leaves them as serialized.
			base.OnSpawn();
			
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
		}

		public void InitLocalization()
		{
			LOW_HEALTH.text = localization.Get("lowHealth");
			TAP_FIRST_AID_KIT.text = localization.Get("hintFirstAidKit");
			TAP_TO_HIJACK.text = localization.Get("hintHijack");
			HOLD_MOVE.text = localization.Get("hintHoldMove");
			WEAPONS_SELECT.text = localization.Get("hintWeaponsSelect");
			NEED_SUPPLIES.text = localization.Get("hintNeedSupplies");
			TAP_RADIO.text = localization.Get("hintRadio");
			TAP_RELOAD.text = localization.Get("hintReload");
			TAP_ZOOM.text = localization.Get("hintZoom");
			TAP_JUMP.text = localization.Get("hintJump");
			HOLD_ATTACK.text = localization.Get("hintHoldAttack");
			YOU_CAN_DISABLE.text = localization.Get("hintYouCanDisable");
			MAP.text = localization.Get("hintMap");
			TAP_THE_VEHICLE.text = localization.Get("hintVechileToStart");
			TRY_AGAIN_IF.text = localization.Get("hintTryAgainToHijack");
			UPGRADE_TO_INCREASE.text = localization.Get("hintUpgradeToIncrease");
		}
	
		public void ShowHint()
		{
			// The integer Random.Range excludes its upper bound, so any index from 0 to Count-1
			// can be picked. The list must not be empty. Already visible hints stay on, so calling
			// HideHints first keeps a single hint visible.
			hints[Random.Range(0, hints.Count)].SetActive(true);
		}

		public void HideHints()
		{
			for (int i = 0; i < hints.Count; i++)
			{
				hints[i].SetActive(false);
			}
		}
	}
}
