/*
 * Player profile with ownership checks and adders for skins, emodjis and slots. Each adder
 * requests a save even when the item was already owned. A slot also counts as owned when it
 * appears in the game's default slots. Saving reaches PlayFab only after data has loaded.
 */
using Newtonsoft.Json;

namespace Battle_Royale
{
	public class Profile : ProfilePlayfabJsonUtilitySerializable
	{
		/// <summary>
		/// Replace makes PopulateObject build new collections instead of adding to the existing
		/// ones, so loading does not duplicate list entries.
		/// </summary>
		private static readonly JsonSerializerSettings replace = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

		public bool HasSkin(int id)
		{
			return skins.Contains(id);
		}

		public void AddSkin(int id)
		{
			if (!HasSkin(id))
				skins.Add(id);
			SaveRequest();
		}

		public bool HasEmodji(int id)
		{
			return emodjis.Contains(id);
		}

		public void AddEmodji(int id)
		{
			if (!HasEmodji(id))
				emodjis.Add(id);
			SaveRequest();
		}

		public bool HasSlot(int slot)
		{
			return slots.Contains(slot) || Boot.Data.Game.defaultSlots.Contains(slot);
		}

		public bool LackSlot(int slot)
		{
			return !HasSlot(slot);
		}

		public void AddSlot(int slot)
		{
			if (!HasSlot(slot))
				slots.Add(slot);
			SaveRequest();
		}

		public void SetAds(bool off)
		{
			adsOff = off;
		}

		public void SaveRequest()
		{
			if (Boot.Data.Loaded)
				Boot.PlayFabClient.SetUserData(this);
		}

		public string ToJson()
		{
			return JsonConvert.SerializeObject(this);
		}

		public void FromJson(string json)
		{
			JsonConvert.PopulateObject(json, this, replace);
		}
	}
}
