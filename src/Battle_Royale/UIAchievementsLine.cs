/*
 * Shows one achievement track as a row of level icons, a progress bar and a localized title. Init
 * must run first: it subscribes to language changes, loads the thresholds for `type` and writes
 * each threshold under its icon. SetProgress finds the first threshold the points have not
 * reached, lights the icons below it and fills the bar toward that threshold. The chosen level is
 * kept in `_lvl` so that a language change can rebuild the title without new points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIAchievementsLine : MonoBehaviour
    {
        [Serializable]
        class UIAchievementsLvl
        {
            public Image image;
            public Text points;
            public string achievementTitleLocId;
        }

        public AchievementType type;
        [SerializeField] private List<UIAchievementsLvl> _lvls;
        [SerializeField] private Image _progress;
        [SerializeField] private Text _progressText;
        [SerializeField] private Text _achievementTitle;

        /// <summary>
        /// Ascending thresholds for this type; the code assumes at least one entry and no more
        /// entries than `_lvls`.
        /// </summary>
        private List<AchievementData> _data;

        private Localization localization;

        /// <summary>
        /// Level index last passed to the title; it stays 0 until SetProgress runs.
        /// </summary>
        private int _lvl;

        public void Init()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLoclalization;

            _data = Boot.Data.Game.AchievementsData[type];
            // Indexes `_lvls` by the data count, so the serialized list needs at least as many
            // entries as there are thresholds.
            for (int i = 0; i < _data.Count; i++)
            {
                _lvls[i].points.text = _data[i].value.ToString();
            }
        }

        private void OnDestroy()
        {
            if (localization != null)
                localization.OnLanguageChanged -= InitLoclalization;
        }

        private void InitLoclalization()
        {
            SetAchievementUiData(_lvl);
        }

        public void SetProgress(int points)
        {
            int lvl = GetLvl(points);
            Debug.Log($"{type} // {lvl}");
            // Icons with an index below the reached level turn white and the rest turn black. With
            // thresholds 10, 50, 100 and 60 points, GetLvl returns 2, so icons 0 and 1 turn white
            // and icon 2 turns black.
            for (int i = 0; i < _lvls.Count; i++)
            {

                if (lvl > i)
                {
                    _lvls[i].image.color = Color.white;
                }
                else
                {
                    _lvls[i].image.color = Color.black;
                }
            }

            // When every threshold is passed, GetLvl returns Count, one past the last index.
            // Stepping back keeps the bar on the final threshold, so 150 points against 10, 50,
            // 100 show "150/100".
            if (lvl == _data.Count)
            {
                lvl--;
            }

            _lvl = lvl;
            // With 60 points and a threshold of 100 the fill is 0.6.
            _progress.fillAmount = (float)points / (float)_data[lvl].value;
            _progressText.text = $"{points}/{_data[lvl].value}";
        }

        /// <summary>
        /// Returns the index of the first threshold that is still above `points`, or Count when
        /// none is. It also updates the title as a side effect.
        /// </summary>
        private int GetLvl(int points)
        {
            for (int i = 0; i < _data.Count; i++)
            {
                if (points < _data[i].value)
                {
                    SetAchievementUiData(i);
                    return i;
                }
            }
            SetAchievementUiData(_data.Count);
            return _data.Count;
        }

        private void SetAchievementUiData(int lvl)
        {
            // Applies the same clamp as SetProgress so that Count maps to the last level.
            if (lvl == _data.Count)
            {
                lvl--;
            }
            // The localized title is used as a format string, and the level's threshold is put
            // into its first placeholder.
            _achievementTitle.text = string.Format(localization.Get(_lvls[lvl].achievementTitleLocId), _data[lvl].value.ToString());
        }
    }
}
