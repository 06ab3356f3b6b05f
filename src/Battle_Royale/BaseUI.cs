/*
 * UI objects start hidden: spawning deactivates them until Activate is called.
 */
using UnityEngine;

namespace Battle_Royale {
	public abstract class BaseUI : BaseObj {
		
		protected override void OnSpawn ()
		{
			Deactivate ();
		}
	}
}
