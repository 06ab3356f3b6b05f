/*
 * A language picker panel with English and Russian buttons that pass the chosen SystemLanguage to
 * Localization.InitLang.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UILanguage : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnEn;
        [SerializeField] private ButtonAdvanced btnRu;

        [SerializeField] private List<GameObject> active;

        private Localization localization;

        protected override void OnSpawn()
        {
            base.OnSpawn();

            localization = Boot.Localization;

            // Each button switches to a fixed language. No highlight is updated here, so
            // ActiveShow has to be called separately.
            btnEn.OnClick += (c) =>
            {
                SwitchLanguage(SystemLanguage.English);
            };

            btnRu.OnClick += (c) =>
            {
                SwitchLanguage(SystemLanguage.Russian);
            };
        }

        public void SwitchLanguage(SystemLanguage langCode)
        {
            localization.InitLang(langCode);
        }

        /// <summary>
        /// Activates only the entry at index and deactivates the rest; an index outside the list,
        /// such as -1, hides them all.
        /// </summary>
        public void ActiveShow(int index)
        {
            for (int i = 0; i < active.Count; i++)
            {
                if (i == index)
                {
                    active[i].SetActive(true);
                }
                else
                {
                    active[i].SetActive(false);
                }
            }
        }
    }
}
