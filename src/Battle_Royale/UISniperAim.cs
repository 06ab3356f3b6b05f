/*
 * Sniper scope overlay that only exposes its fire button; its spawn and localization hooks do
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UISniperAim : BaseUI
	{
		[SerializeField]
		private ButtonAdvanced _btnFire;
		public ButtonAdvanced ButtonFire => _btnFire;

		protected override void OnSpawn()
		{

		}

	    public void InitLocalization()
	    {

	    }
	}
}
