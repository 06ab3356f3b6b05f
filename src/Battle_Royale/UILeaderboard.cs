/*
 * Leaderboard panel with a wins column and a kills column. Initialize asks the leaderboard manager
 * for statistics. When the manager raises PlayersStatistics, both columns are refilled and the
 * player's own rows are updated. Rows are pooled: Fill loads LeaderboardItem instances from
 * Resources only when the data outgrows the existing rows, and it hides the surplus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UILeaderboard : BaseUI
	{
		[SerializeField]
		private Transform winsContent;
		[SerializeField]
		private Transform killsContent;
		[SerializeField]
		private LeaderboardItem winsSelf;
		[SerializeField]
		private LeaderboardItem killsSelf;

		[Header("Localization")]
		[SerializeField]
		private Text winsTitle;
		[SerializeField]
		private Text killsTitle;

		private readonly List<LeaderboardItem> wins = new List<LeaderboardItem>();
		private readonly List<LeaderboardItem> kills = new List<LeaderboardItem>();
		private ILeaderboardManager manager;
		private Localization localization;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			localization = Boot.Localization;
			localization.OnLanguageChanged += InitLocalization;
			manager = Boot.LeaderboardManager;
			// OnSpawn has to run before Initialize, because it assigns manager.
			manager.PlayersStatistics += OnPlayersStatistics;
		}

		public void InitLocalization()
		{
			winsTitle.text = localization.Get("leaderboardWins");
			killsTitle.text = localization.Get("leaderboardKills");
		}

		public void Initialize()
		{
			manager.QueryPlayersStatisticsWins(0);
		}

		private void OnPlayersStatistics(object sender, EventArgs e)
		{
			Fill(wins, winsContent, manager.GetDataWins());
			Fill(kills, killsContent, manager.GetDataKills());
			winsSelf.SetData(manager.GetCurrentUserDataWins());
			killsSelf.SetData(manager.GetCurrentUserDataKills());
		}

		/// <summary>
		/// For example, with 3 rows and 5 entries, two rows are instantiated. A later fill with 2
		/// entries hides rows 2 to 4 but keeps them for reuse.
		/// </summary>
		private void Fill(List<LeaderboardItem> rows, Transform content, List<LeaderboardData> data)
		{
			for (int i = 0; i < data.Count; i++)
			{
				if (i == rows.Count)
					rows.Add(Instantiate(Resources.Load<GameObject>("LeaderboardItem"), content, false).GetComponent<LeaderboardItem>());
				rows[i].gameObject.SetActive(true);
				rows[i].SetData(data[i]);
			}

			for (int i = data.Count; i < rows.Count; i++)
				rows[i].gameObject.SetActive(false);
		}
	}
}
