/*
 * Match HUD that shows targets and victims counts (or allies and enemies in Group and Zombies
 * modes), match text, timer, the battle ring timer, a kill feed and a map button. OnSpawn creates
 * two minimaps and routes the map button and both minimaps' unpause buttons to one handler. That
 * handler toggles whichever minimap the current battle map name selects. It also latches a press
 * flag that UpdateInput turns into the one-poll MapPressed value and then clears. Label texts come
 * from Localization and are refreshed on each language change.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;
using Assets.Battle_Royale.Scripts.UI.Battle;

namespace Battle_Royale
{
    /// <summary>
    /// UI игровой сессии.
    /// </summary>
    public class UIMatch : BaseUI {
        //==========
        // SF
        //==========

        [SerializeField] ButtonAdvanced btnMap;
        /// <summary>
        /// Holds the allies count in group modes (via SetGroup), otherwise the targets count.
        /// </summary>
        [SerializeField] Text textTargets;
        [SerializeField] Text textVictims;
        [SerializeField] Text textMatch;
        [SerializeField] Text textTimer;
        
        [SerializeField] Text battleRingTimerText;
        [SerializeField] Image battleRingTimerImage;
        
        [SerializeField] KillsPanel _killsPanel;
        
        [Header("Localization")]
        [SerializeField] Text labelTargets;
        [SerializeField] Text labelVictims;
        
        Localization localization;

        /// <summary>
        /// Set by OnMapBtnClick and consumed by UpdateInput.
        /// </summary>
        private bool map;
        /// <summary>
        /// One StringFast instance, created with 32, is shared by SetTargets and SetVictims to
        /// format their counts.
        /// </summary>
        StringFast str = new StringFast(32);
        
        /// <summary>
        /// True for exactly one UpdateInput poll after a map click.
        /// </summary>
        public bool MapPressed { get; private set; }
        
        /// <summary>
        /// Only one of the two minimaps is toggled, chosen by Boot.Starter.mapBattleName in
        /// OnMapBtnClick.
        /// </summary>
        UIMiniMap miniMap;
        UIMiniMap miniMapPripyat;

        /// <summary>
        /// Expects OnSpawn to have assigned both minimaps. Hides them, disables the map button, and
        /// clears and hides the kill feed.
        /// </summary>
        void OnDisable()
        {
            battleRingTimerText.text = "";
            battleRingTimerImage.fillAmount = 1;
            ActiveBtnMap(false);
            miniMap.SetEnabled(false);
            miniMapPripyat.SetEnabled(false);

            _killsPanel.Reset();
            _killsPanel.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            battleRingTimerText.text = "";
            battleRingTimerImage.fillAmount = 1;
            _killsPanel.gameObject.SetActive(true);
        }

        protected override void OnShow()
        {
            // Group and Zombies get the allies and enemies labels, the same ones InitLocalization
            // picks for these modes.
            if (Boot.GameModeHandler.GameMode == GameMode.Group || Boot.GameModeHandler.GameMode == GameMode.Zombies)
            {
                labelTargets.text = localization.Get("labelAllies");
                labelVictims.text = localization.Get("labelEnemies");
            }
            else
            {
                InitLocalization();
            }
        }

        protected override void OnSpawn()
        {
            // SetSiblingIndex(0) makes the minimap the first child, so Unity UI draws it beneath
            // the other HUD elements.
            miniMap = Boot.Create<UIMiniMap>(transform);
            miniMap.transform.SetSiblingIndex(0);
            miniMap.SetEnabled(false);
            // The unpause button goes to the same toggle handler, so pressing it closes the open
            // map.
            miniMap.BtnUnpause.OnDown += OnMapBtnClick;

            // Created as UIMiniMapPripyat but held through the UIMiniMap field type.
            miniMapPripyat = Boot.Create<UIMiniMapPripyat>(transform);
            miniMapPripyat.transform.SetSiblingIndex(0);
            miniMapPripyat.SetEnabled(false);
            miniMapPripyat.BtnUnpause.OnDown += OnMapBtnClick;

            btnMap.OnDown += OnMapBtnClick;
            // The map button stays disabled until ActiveBtnMap(true) is called.
            btnMap.enabled = false;

            SetTargets(0);
            SetVictims(0);
            SetMatch(string.Empty);

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
            
            battleRingTimerText.text = "";
            battleRingTimerImage.fillAmount = 1;
        }

        private void OnMapBtnClick(ButtonAdvanced btn)
        {
            // The flag is set on every click, whether it opens or closes the map.
            map = true;
            
            // The name "Map_Battle" selects the standard minimap, and any other map name uses the
            // Pripyat one.
            if(Boot.Starter.mapBattleName == "Map_Battle")
            {
                // Flips visibility from the current activeSelf. ActiveMap is called whether the
                // map is being shown or hidden.
                miniMap.SetEnabled(!miniMap.gameObject.activeSelf);
                miniMap.ActiveMap();
            }
            else
            {
                miniMapPripyat.SetEnabled(!miniMapPripyat.gameObject.activeSelf);
                miniMapPripyat.ActiveMap();
            }
        }
        
        public void InitLocalization()
        {
            // The null check lets this run before a game mode handler exists, and in that case it
            // falls back to the targets and victims labels.
            bool group = Boot.GameModeHandler != null && (Boot.GameModeHandler.GameMode == GameMode.Group || Boot.GameModeHandler.GameMode == GameMode.Zombies);
            labelTargets.text = localization.Get(group ? "labelAllies" : "labelTargets");
            labelVictims.text = localization.Get(group ? "labelEnemies" : "labelVictims");
        }

        /// <summary>
        /// Allies go into the targets field and enemies into the victims field, matching the labels
        /// set for group modes.
        /// </summary>
        public void SetGroup(int enemies, int allies)
        {
            textTargets.text = allies.ToString();
            textVictims.text = enemies.ToString();
        }

        public void SetTargets(int val)
        {
            textTargets.text = str.S(val).ToString();
        }

        public void SetVictims(int val)
        {
            textVictims.text = str.S(val).ToString();
        }

        public void SetMatch(string val)
        {
            textMatch.text = val;
        }

        public void SetTime(string val)
        {
            textTimer.text = val;
        }

        public void ActiveBtnMap(bool val)
        {
            btnMap.enabled = val;
        }
        
        /// <summary>
        /// For example, one click between two polls makes the next UpdateInput report true, and the
        /// poll after that reports false unless another click came in.
        /// </summary>
        public void UpdateInput()
        {
            MapPressed = map;
            map = false;
        }

        public void SetStateTimer(bool state)
        {
        }

        public void SetTimeTimer(int time)
        {
        }

        /// <summary>
        /// Forwards to the kill feed panel.
        /// </summary>
        public void AddKillMessage(Player killer, Player victim, bool isHeadShot)
        {
            _killsPanel.AddKillMessage(killer, victim, isHeadShot);
        }
    }
}
