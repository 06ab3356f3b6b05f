/*
 * Initializes each achievement line once on spawn, then on every show sets each line's progress
 * from Boot.Achievements' points for its type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
	public class UIAchievementMenu : BaseUI
	{
		[SerializeField]
		private List<UIAchievementsLine> lines = new List<UIAchievementsLine>();

		protected override void OnSpawn()
		{
			base.OnSpawn();
			foreach (var line in lines)
				line.Init();
		}

		protected override void OnShow()
		{
			foreach (var line in lines)
				line.SetProgress(Boot.Achievements.GetPoints(line.type));
		}
	}
}
