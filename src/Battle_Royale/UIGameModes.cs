/*
 * Exposes the three game-mode buttons for other code to hook up and keeps their labels in the
 * current language.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIGameModes : BaseUI
    {
        [SerializeField] private ButtonAdvanced _btnBattleGround;
        [SerializeField] private ButtonAdvanced _btnSquad;
        [SerializeField] private ButtonAdvanced _btnZombies;

        [Header("Localization")]
        [SerializeField] private Text _btnBattleGroundText;
        [SerializeField] private Text _btnSquadText;
        [SerializeField] private Text _zombiesText;

        private Localization _localization;

        public ButtonAdvanced BtnBattleGround { get => _btnBattleGround; }
        public ButtonAdvanced BtnSquad { get => _btnSquad; }
        public ButtonAdvanced BtnZombies { get => _btnZombies; }

        protected override void OnSpawn()
        {
            base.OnSpawn();

            _localization = Boot.Localization;
            // Only a language change triggers InitLocalization from within this class.
            _localization.OnLanguageChanged += InitLocalization;

        }

        public void InitLocalization()
        {
            // Each label is looked up by its own fixed localization key.
            _btnBattleGroundText.text = _localization.Get("game_mode_battleground");
            _btnSquadText.text = _localization.Get("game_mode_squad") ;
            _zombiesText.text = _localization.Get("game_mode_zombies");
         
        }
    }
}
