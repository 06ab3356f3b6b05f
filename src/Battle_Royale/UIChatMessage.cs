/*
 * Pooled chat line that caches its Text component on spawn, sets the message text, and clears it
 * on despawn so a reused instance starts empty.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIChatMessage : BaseObj
	{
		public override int PreSpawn { get { return 16; } }

		private Text _text;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			_text = GetComponent<Text>();
		}

		protected override void OnDespawn()
		{
			base.OnDespawn();
			_text.text = string.Empty;
		}

		public void SetMessage(string message)
		{
			_text.text = message;
		}
	}
}
