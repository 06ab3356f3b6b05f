// Stand-in for the Unity engine: LayerMask and the project's layer table (Unity's built-in layers plus the game's).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		/// <summary>
		/// Layer names come from this fixed table, while Unity reads them from the project's layer
		/// settings.
		/// </summary>
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
			names[8] = "Ground"; names[9] = "Player"; names[10] = "MyPlayer"; names[11] = "Vehicle"; names[12] = "Outline";
			names[13] = "weapon"; names[14] = "SpawnPoint"; names[18] = "BodyPart";
		}
		int mask;
		public int value { get => mask; set => mask = value; }
		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
		public static int NameToLayer(string name) => Array.IndexOf(names, name);
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}
}
