/*
 * Main menu. It exposes its buttons for other code to wire up and keeps the nickname field and
 * music toggle in step with the saved profile and PlayerPrefs. It also switches the loading,
 * offline and skip layouts. Editing the nick stores the trimmed new name on the profile and sends
 * it to Boot.PlayFabClient together with the old one. NameNotAvalible puts the profile nick back
 * into the field and shows a localized message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIMain : BaseUI
	{
		[SerializeField]
		private ButtonAdvanced btnPlay;
		[SerializeField]
		private ButtonAdvanced btnSkip;
		[SerializeField]
		private ButtonAdvanced btnShop;
		[SerializeField]
		private ButtonAdvanced btnSettings;
		[SerializeField]
		private ButtonAdvanced btnUpgrade;
		[SerializeField]
		private ButtonAdvanced btnBuyRadio;
		[SerializeField]
		private ButtonAdvanced btnLeaderBoard;
		[SerializeField]
		private ButtonAdvanced btnAchievements;
		[SerializeField]
		private ButtonAdvanced btnDaily;

		[SerializeField]
		private InputField nick;
		[SerializeField]
		private Toggle music;
		[SerializeField]
		private Text loading;
		[SerializeField]
		private Text offline;

		[Header("Localization")]
		[SerializeField]
		private Text btnPlayText;

		private Localization localization;

		public ButtonAdvanced BtnPlay => btnPlay;

		public ButtonAdvanced BtnSkip => btnSkip;

		public ButtonAdvanced BtnShop => btnShop;

		public ButtonAdvanced BtnSettings => btnSettings;

		public ButtonAdvanced BtnUpgrade => btnUpgrade;

		public ButtonAdvanced BtnBuyRadio => btnBuyRadio;

		public ButtonAdvanced BtnLeaderBoard => btnLeaderBoard;

		public ButtonAdvanced BtnAchievements => btnAchievements;

		public ButtonAdvanced BtnDaily => btnDaily;

		/// <summary>
		/// The stored int is inverted: 0 means music on and 1 means off. A missing key reads as 0,
		/// so music counts as on.
		/// </summary>
		public bool MusicActive => PlayerPrefs.GetInt("MusicOn") == 0;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
			music.isOn = MusicActive;
			music.onValueChanged.AddListener(SetMusicActive);
			nick.onEndEdit.AddListener(OnNickEdit);
			// The menu starts online, with the loading text shown until SetLoad(false).
			SetOffline(false);
			SetLoad(true);
		}

		protected override void OnShow()
		{
			nick.text = Boot.Data.Profile.nick;
		}

		public void InitLocalization()
		{
			btnPlayText.text = localization.Get("play");
			loading.text = localization.Get("loading");
			offline.text = localization.Get("offline");
		}

		public void SetOffline(bool val)
		{
			offline.gameObject.SetActive(val);
			nick.interactable = !val;
		}

		public void SetSkip(bool val)
		{
			// Inactive children are included, so every Selectable is reached. Skip mode shows only
			// btnSkip, and leaving skip mode shows every Selectable except btnSkip.
			foreach (var item in GetComponentsInChildren<Selectable>(true))
				item.gameObject.SetActive(item == btnSkip ? val : !val);
			btnPlayText.gameObject.SetActive(!val);
		}

		public void SetLoad(bool val)
		{
			loading.gameObject.SetActive(val);
			if (!val)
				nick.text = Boot.Data.Profile.nick;
		}

		public void NameNotAvalible()
		{
			nick.text = Boot.Data.Profile.nick;
			Boot.UIRoot.MessageBox.ShowMessage(localization.Get("nameNotAvailable"), string.Empty, null);
		}

		public void SetMusicActive(bool val)
		{
			PlayerPrefs.SetInt("MusicOn", val ? 0 : 1);
			music.isOn = val;
			var lobby = Boot.Map as MapLobby;
			// Only a MapLobby has a soundtrack to switch. On other maps only the preference and
			// the toggle change.
			if (lobby != null)
				lobby.SoundTrack.enabled = val;
		}

		private void OnNickEdit(string text)
		{
			var profile = Boot.Data.Profile;
			text = text.Trim();
			// Blank input or an unchanged name restores the saved nick and sends nothing. For
			// example, "  Bob " is trimmed to "Bob" before the comparison.
			if (text.Length == 0 || text == profile.nick)
			{
				nick.text = profile.nick;
				return;
			}

			// profile.nick changes at once, before any server answer, and the previous nick is
			// passed along with the new one.
			var before = profile.nick;
			profile.nick = text;
			Boot.PlayFabClient.SetNick(text, before);
		}
	}
}
