/*
 * Counts achievement progress in the player profile and reports a step to analytics when the new
 * count equals that step's value. Init must load the step data before SetAchievements runs.
 */
using System.Collections.Generic;

namespace Battle_Royale
{
	public class AchievementsController
	{
		private Dictionary<AchievementType, List<AchievementData>> _steps;

		public void Init()
		{
			_steps = Boot.Data.Game.AchievementsData;
		}

		public int GetPoints(AchievementType type)
		{
			return Boot.Data.Profile.achievements[(int)type];
		}

		public void SetAchievements(AchievementType type)
		{
			var profile = Boot.Data.Profile;
			int points = ++profile.achievements[(int)type];
			// Exact match, so with steps at 10 and 50 only the 10th and 50th increments report.
			var step = _steps[type].Find(a => a.value == points);
			if (step != null)
				Boot.Analytics.Achievement(type, step.id);
			profile.SaveRequest();
		}
	}
}
