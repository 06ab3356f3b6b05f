/*
 * BaseObj whose View returns the GameObject set in the serialized _view field.
 */
using UnityEngine;

namespace Battle_Royale
{
	public class CharacterJacket : BaseObj
	{
		public override int PreSpawn
		{
			get { return 8; }
		}

		[SerializeField]
		private GameObject _view;
		public GameObject View
		{
			get { return _view; }
		}
	}
}
