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
			Profile.FromJson(JsonConvert.SerializeObject(Game.startProfile));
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
			if (!Boot.PlayFabClient.IsLoggined)
				return;

			PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), result => {
				string json;
				if (result.Data != null && result.Data.TryGetValue("Messages", out json))
					Messages = JsonConvert.DeserializeObject<Messages>(json);
			}, error => Debug.Log(error.ErrorMessage));
		}

		public void SavePlayFab()
		{
			OnLoaded();
			Profile.SaveRequest();
		}

		public void PlayFabGetDataCallBack(Dictionary<string, UserDataRecord> data)
		{
			UserDataRecord record;
			if (data.TryGetValue("Profile", out record))
				Profile.FromJson(record.Value);
			OnLoaded();
		}

		public void PlayFabGetDataOldCallBack(Dictionary<string, UserDataRecord> data)
		{
			Func<string, string> get = key => data.ContainsKey(key) ? data[key].Value : null;
			Func<string, List<int>, List<int>> ints = (key, def) => get(key) == null ? def
				: get(key).Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
			int value;

			Profile.nick = get("Nick") ?? Profile.nick;
			if (int.TryParse(get("Money"), out value))
				Profile.money = value;
			if (int.TryParse(get("Radios"), out value))
				Profile.radios = value;
			Profile.skins = ints("Skins", Profile.skins);
			Profile.emodjis = ints("Emodjis", Profile.emodjis);
			Profile.slotsUpgrade = ints("UpgradeSlots", Profile.slotsUpgrade);
			Profile.slotsVehiclesUpgrade = ints("UpgradeSlotsVehicles", Profile.slotsVehiclesUpgrade);
			Profile.achievements = ints("Achievements", Profile.achievements);
			Profile.adsOff = get("AdsOff") == "true" || get("AdsOff") == "1";
			if (get("Daily") != null)
				Profile.daily = JsonConvert.DeserializeObject<DailyData>(get("Daily"));
			SavePlayFab();
		}

		private void OnLoaded()
		{
			Normalize();
			Loaded = true;
			OnMoneyChanged();
			OnRadiosChanged();
			OnUpgardeSlotsChanged();
			if (Profile.lang != Localization.PseudoLanguage.Unknown && Boot.Localization != null)
				Boot.Localization.InitLang(Profile.lang);
		}

		private void Normalize()
		{
			Func<List<int>, int, List<int>> fix = (list, count) =>
			{
				list = list ?? new List<int>();
				while (list.Count < count)
					list.Add(0);
				return list;
			};
			var start = Game.startProfile;
			Profile.skins = fix(Profile.skins, 0);
			Profile.emodjis = fix(Profile.emodjis, 0);
			Profile.slots = fix(Profile.slots, 0);
			Profile.slotsUpgrade = fix(Profile.slotsUpgrade, start.slotsUpgrade.Count);
			Profile.slotsVehiclesUpgrade = fix(Profile.slotsVehiclesUpgrade, start.slotsVehiclesUpgrade.Count);
			Profile.achievements = fix(Profile.achievements, Enum.GetValues(typeof(AchievementType)).Length);
			if (Profile.daily == null || string.IsNullOrEmpty(Profile.daily.time))
				Profile.daily = new DailyData { day = Profile.daily?.day ?? 0, time = "0" };
		}
	}
}
