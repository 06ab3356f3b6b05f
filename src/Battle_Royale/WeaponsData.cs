/*
 * ScriptableObject asset loaded from Resources as WeaponsData that pairs each weapon with its view
 * and builds a lookup by name. Load must run before either name lookup, because map is created
 * only there.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class WeaponsData : ScriptableObject
	{
		public float switchTime = .5f;
		public float switchDelay = .2f;

		[SerializeField]
		private List<WeaponData> weapons;
		[SerializeField]
		private List<WeaponView> views;

		private Dictionary<string, WeaponData> map;

		public static WeaponsData Load()
		{
			var data = Resources.Load<WeaponsData>("WeaponsData");
			data.map = new Dictionary<string, WeaponData>();
			foreach (var weapon in data.weapons)
			{
				// views is indexed by weaponID, so every weapon's ID must be a valid index into
				// views.
				var view = data.views[weapon.weaponID];
				weapon.SetView(view);
				// Dictionary.Add throws if two weapons share a name.
				data.map.Add(weapon.name, weapon);
				if (!Boot.Instance.IsInizializedPool(view.prefab.name))
					Boot.PreSpawn(view.prefab);
			}
			return data;
		}

		public bool HasWeapon(string name)
		{
			return name != null && map.ContainsKey(name);
		}

		public WeaponData GetWeapon(string name)
		{
			return HasWeapon(name) ? map[name] : null;
		}

		public WeaponData GetWeapon(int weaponID)
		{
			return weapons.Find(weapon => weapon.weaponID == weaponID);
		}
	}
}
