/*
 * Holds the player's profile, game data and weapon data, and keeps the profile in step with
 * PlayFab. Init builds defaults by copying the start profile through JSON. The PlayFab callbacks
 * then either overwrite the profile from a stored Profile record or migrate older per-field keys.
 * Both paths end in OnLoaded, which pads lists, sets Loaded and fires the change events. Mutators
 * change one field and request a save, and some also raise an event. Profile.SaveRequest skips
 * saving while Boot.Data.Loaded is false, so edits made before loading stay local.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

namespace Battle_Royale
{
	public class Data : BaseObj
	{
		/// <summary>
		/// Each event starts with an empty delegate, so it can be invoked without a null check even
		/// when nothing subscribes.
		/// </summary>
		public event Action OnMoneyChanged = delegate { };
		public event Action OnRadiosChanged = delegate { };
		public event Action OnUpgardeSlotsChanged = delegate { };

		public Profile Profile { get; private set; }
		public GameData Game { get; private set; }
		public WeaponsData Weapons { get; private set; }
		public Messages Messages { get; private set; }
		public bool Loaded { get; private set; }

		public void Init()
		{
			Weapons = WeaponsData.Load();
			Game = Boot.Create<GameData>();
			Game.Init(Weapons);
			Profile = new Profile();
			// FromJson populates with ObjectCreationHandling.Replace, so this Profile gets its own
			// lists built from the JSON instead of sharing Game.startProfile's lists.
			Profile.FromJson(JsonConvert.SerializeObject(Game.startProfile));
			// Padding here means the profile is usable even if no PlayFab callback ever arrives.
			Normalize();
		}

		public void AddMoney(int value)
		{
			Profile.money += value;
			Profile.SaveRequest();
			OnMoneyChanged();
		}

		public void AddRadios(int value)
		{
			Profile.radios += value;
			Profile.SaveRequest();
			OnRadiosChanged();
		}

		public void SetSkin(int id)
		{
			Profile.skin = id;
			Profile.SaveRequest();
		}

		public void SetEmodji(int id)
		{
			Profile.emodji = id;
			Profile.SaveRequest();
		}

		public void UpgradeSlot(int index)
		{
			// The index must fall within slotsUpgrade, which Normalize pads to at least the start
			// profile's count.
			Profile.slotsUpgrade[index]++;
			Profile.SaveRequest();
			OnUpgardeSlotsChanged();
		}

		public void UpgradeVehiclesSlot(int index)
		{
			Profile.slotsVehiclesUpgrade[index]++;
			Profile.SaveRequest();
			OnUpgardeSlotsChanged();
		}

		public void SetLanguage(Localization.PseudoLanguage lang)
		{
			if (Profile.lang == lang)
				return;
			Profile.lang = lang;
			Profile.SaveRequest();
		}

		public void GetMessages()
		{
			// Without a login no request is sent, and Messages keeps its previous value, which
			// stays null until a fetch succeeds.
			if (!Boot.PlayFabClient.IsLoggined)
				return;

			PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result => {
				string json;
				// Messages is replaced only when the title data contains a Messages key; request
				// errors are only logged.
				if (result.Data != null && result.Data.TryGetValue("Messages", out json))
					Messages = JsonConvert.DeserializeObject<Messages>(json);
			}, error => Debug.Log(error.ErrorMessage));
		}

		public void SavePlayFab()
		{
			// OnLoaded runs first so that Loaded is already true when SaveRequest checks it;
			// otherwise nothing would be written.
			OnLoaded();
			Profile.SaveRequest();
		}

		public void PlayFabGetDataCallBack(Dictionary<string, UserDataRecord> data)
		{
			UserDataRecord record;
			// If the Profile key is missing, the defaults from Init stay in place, but loading
			// still completes.
			if (data.TryGetValue("Profile", out record))
				Profile.FromJson(record.Value);
			OnLoaded();
		}

		/// <summary>
		/// Migrates older per-field keys into the profile. A missing or unparsable key mostly keeps
		/// the current value, and the result is saved at once through SavePlayFab.
		/// </summary>
		public void PlayFabGetDataOldCallBack(Dictionary<string, UserDataRecord> data)
		{
			int value;

			Profile.nick = OldValue(data, "Nick") ?? Profile.nick;
			if (int.TryParse(OldValue(data, "Money"), out value))
				Profile.money = value;
			if (int.TryParse(OldValue(data, "Radios"), out value))
				Profile.radios = value;
			Profile.skins = OldInts(data, "Skins", Profile.skins);
			Profile.emodjis = OldInts(data, "Emodjis", Profile.emodjis);
			Profile.slotsUpgrade = OldInts(data, "UpgradeSlots", Profile.slotsUpgrade);
			Profile.slotsVehiclesUpgrade = OldInts(data, "UpgradeSlotsVehicles", Profile.slotsVehiclesUpgrade);
			Profile.achievements = OldInts(data, "Achievements", Profile.achievements);
			// Unlike the other keys, a missing AdsOff clears adsOff; only the strings "true" and
			// "1" set it.
			Profile.adsOff = OldValue(data, "AdsOff") == "true" || OldValue(data, "AdsOff") == "1";
			if (OldValue(data, "Daily") != null)
				Profile.daily = JsonConvert.DeserializeObject<DailyData>(OldValue(data, "Daily"));
			SavePlayFab();
		}

		private static string OldValue(Dictionary<string, UserDataRecord> data, string key)
		{
			return data.ContainsKey(key) ? data[key].Value : null;
		}

		private static List<int> OldInts(Dictionary<string, UserDataRecord> data, string key, List<int> def)
		{
			string value = OldValue(data, key);
			if (value == null)
				return def;
			// Turns text such as "[3, 5,7]" into the list 3, 5, 7; int.Parse accepts the
			// surrounding spaces. "[]" yields an empty list, and a non-numeric entry throws.
			return value.Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
		}

		private void OnLoaded()
		{
			Normalize();
			Loaded = true;
			OnMoneyChanged();
			OnRadiosChanged();
			OnUpgardeSlotsChanged();
			// The saved language is applied only when one was stored and the localization service
			// exists.
			if (Profile.lang != Localization.PseudoLanguage.Unknown && Boot.Localization != null)
				Boot.Localization.InitLang(Profile.lang);
		}

		/// <summary>
		/// Pads lists with zeros up to their minimum lengths so that index-based updates stay in
		/// range, and leaves longer lists untouched. For example, a stored slotsUpgrade of [2] with
		/// a start count of 3 becomes [2, 0, 0].
		/// </summary>
		private void Normalize()
		{
			var start = Game.startProfile;
			Profile.skins = Fill(Profile.skins, 0);
			Profile.emodjis = Fill(Profile.emodjis, 0);
			Profile.slots = Fill(Profile.slots, 0);
			Profile.slotsUpgrade = Fill(Profile.slotsUpgrade, start.slotsUpgrade.Count);
			Profile.slotsVehiclesUpgrade = Fill(Profile.slotsVehiclesUpgrade, start.slotsVehiclesUpgrade.Count);
			Profile.achievements = Fill(Profile.achievements, Enum.GetValues(typeof(AchievementType)).Length);
			// A daily record without a time is rebuilt with time "0". It keeps its day, or uses 0
			// when daily itself is null.
			if (Profile.daily == null || string.IsNullOrEmpty(Profile.daily.time))
				Profile.daily = new DailyData { day = Profile.daily?.day ?? 0, time = "0" };
		}

		private static List<int> Fill(List<int> list, int count)
		{
			// A null list is replaced with a new one, so the result is never null.
			list = list ?? new List<int>();
			while (list.Count < count)
				list.Add(0);
			return list;
		}
	}
}
