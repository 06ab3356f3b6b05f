/*
 * A self-contained language button. When clicked, it switches Localization to the SystemLanguage
 * set in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UILanguageObject : MonoBehaviour
    {
        [SerializeField] private GameObject active;
        [SerializeField] private SystemLanguage langCode;
        private ButtonAdvanced btn;
     
        void Awake()
        {
            // Requires a ButtonAdvanced on the same object.
            btn = GetComponent<ButtonAdvanced>();

            btn.OnClick += (c) =>
            {
                SwitchLanguage();
            };
        }
       

        public void SwitchLanguage()
        {
            Boot.Localization.InitLang(langCode);
        }
    }
}
