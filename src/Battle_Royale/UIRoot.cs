/*
 * Builds the game's screen UI and shows or hides each panel from three state values and a pause
 * flag. Init creates the panels, each passed this transform, wires their button events to the
 * handlers below, and ends in the black state. The state setters write mainState, menuState and
 * gameState and then call UpdateState, which recomputes every panel's enabled flag from those
 * values. Panel visibility is therefore derived from state rather than toggled one panel at a
 * time. Init must run before any setter, because UpdateState dereferences the panel fields it
 * assigns.
 */
using Assets.Battle_Royale.Scripts.Common;
using Assets.Battle_Royale.Scripts.UI.Battle;
using DG.Tweening;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Battle_Royale
{
    public class UIRoot : BaseObj
    {
        /// <summary>
        /// Phase of a running match. UpdateState picks the battle panel's mode from it (battle,
        /// parachute, car, emodji) and hides the player panel in Observer.
        /// </summary>
        public enum GameState
        {
            Unknown,
            Wait,
            Chopper,
            Drop,
            Parachute,
            Battle,
            Car,
            Observer
        }

        /// <summary>
        /// Top-level screen. UpdateState compares against Black, Menu and Game; any other value
        /// leaves every panel gated on mainState disabled.
        /// </summary>
        public enum MainState
        {
            Unknown,
            Black,
            Menu,
            Game,
            Lobby,
            
        }

        /// <summary>
        /// Selects the single menu panel UpdateState enables while mainState is Menu; UpdateBack
        /// maps each value to the screen the Back button returns to.
        /// </summary>
        public enum MenuState
        {
            Unknown,
            Main,
            Skins,
            Slots,
            Scene,
            Shop,
            CashShop,
            Settings,
            Radio,
            UpgardeWeapons,
            Leadeboard,
            Achievements,
            GameMode,
            Emodji
        }

        /// <summary>
        /// Read-only accessors for panels created in Init; each returns null until Init has
        /// assigned it.
        /// </summary>
        public UIRotate Rotate
        {
            get { return rotate; }
        }

        public UIStick Stick
        {
            get { return stick; }
        }

        public UIIndicators Indicators
        {
            get { return indicators; }
        }

        public UIMatch Match
        {
            get { return match; }
        }

        public UIPlayer Player
        {
            get { return player; }
        }

        public UIEquipment Equipment
        {
            get { return equipment; }
        }

        public UIBattle Battle
        {
            get { return battle; }
        }

        public UIDefeat Defeat
        {
            get { return defeat; }
        }

        public UIVictory Victory
        {
            get { return victory; }
        }

        public UIReady Ready
        {
            get { return ready; }
        }
        
        public UIRotateLobbyPlayer UIRotateLobbyPlayer
        {
            get { return rotateLobbyPlayer; }
        }

        public UIStats Stats
        {
            get { return stats; }
        }

        public UISkins Skins
        {
            get { return skins; }
        }
        
        public UIEmodji Emodji
        {
            get { return emodjis; }
        }

        public UIPause Pause
        {
            get { return pause; }
        }

        public UIMessageBox MessageBox
        {
            get { return messageBox; }
        }
        
        public UIMessageConfirmBuy MessageConfirmBuy
        {
            get { return messageConfirmBuy; }
        }

        public UIFreeCashMessage MessageFreeCash
        {
            get { return messageFreeCash; }
        }
        
        public UIDamageDirection DamageDirection
        {
            get { return damageDirection; }
        }
        
        
        public UIMenuHack MenuHack
        {
            get { return _menuHack; }
        }
        
        public UIGameModes GameModes
        {
            get { return _gameModes; }
        }

        public UISniperAim SniperAim
        {
            get { return _sniperAim; }
        }
        
        public UIOperationLoader OperationLoader
        {
            get { return _operationLoader; }
        }

        public UIDamageNumbers DamageNumbers
        {
            get { return _damageNumbers; }
        }

        /// <summary>
        /// Panel references, each assigned once in Init from Boot.Create with this transform.
        /// </summary>
        protected UIRotate rotate;
        protected UIStick stick;
        protected UIMain main;
        protected UISkins skins;
        protected UISlots slots;
        protected UIEmodji emodjis;
        protected UIMenuMoney menuMoney;
        protected UIMenuBack menuBack;
        protected UIIndicators indicators;
        protected UIMatch match;
        protected UIPlayer player;
        protected UIEquipment equipment;
        protected UIBattle battle;
        protected UIPause pause;
        protected UIMessageBox messageBox;
        protected UIMessageConfirmBuy messageConfirmBuy;
        protected UIFreeCashMessage messageFreeCash;
        protected UIDefeat defeat;
        protected UIVictory victory;
        protected UIReady ready;
        protected UIStats stats;
        protected UIBlack black;
        protected UIShop shop;
        protected UICashShop cashShop;
        protected UIRadio radioShop;
        protected UISettings settings;
        protected UIDamageDirection damageDirection;
        protected UIUpgradeWeapons upgradeWeapons;
        protected UILeaderboard leaderBoard;
        protected UIMenuHack _menuHack;
        protected UISniperAim _sniperAim;
        protected UIGameModes _gameModes;
        protected UIAchievementMenu achievements;
        protected UIRotateLobbyPlayer rotateLobbyPlayer;
        protected UIOperationLoader _operationLoader;
        protected UIDamageNumbers _damageNumbers;
        protected UIDaily _daily;


        /// <summary>
        /// Only read by UpdateState: while set, rotate and stick are hidden, and the flag is
        /// forwarded to the pause panel.
        /// </summary>
        protected bool paused;

        /// <summary>
        /// Written together by the state setters; OnBtnPlay is the exception and changes only
        /// menuState. The setters keep menuState Unknown outside Menu and gameState Unknown outside
        /// Game.
        /// </summary>
        protected MainState mainState;
        protected MenuState menuState;
        protected GameState gameState;

        protected Canvas canvas;
        protected bool inited;
        protected bool _isFirstPerson;


        public bool Paused
        {
            get { return paused; }
        }

        public Canvas Canvas
        {
            get { return canvas; }
        }

        public MainState GetMainState
        {
            get { return mainState; }
        }

        public GameState GetGameState
        {
            get { return gameState; }
        }

        public MenuState GetMenuState
        {
            get { return menuState; }
        }

        /// <summary>
        /// worldPositionStays is false, so the child keeps its local position, rotation and scale
        /// and is placed relative to this object instead of keeping its world placement.
        /// </summary>
        public void AssignParent(Transform obj)
        {
            obj.SetParent(transform, false);
        }

        /// <summary>
        /// The order matters at the end only: SetBlack runs UpdateState, which touches every panel,
        /// so it must come after all panels are created and after menuBack, the last one made.
        /// </summary>
        public void Init()
        {
            // The Canvas is read from this same GameObject and exposed through the Canvas
            // property.
            canvas = GetComponent<Canvas>();

            rotateLobbyPlayer = Boot.Create<UIRotateLobbyPlayer>(this.transform);

            menuMoney = Boot.Create<UIMenuMoney>(this.transform);
            rotate = Boot.Create<UIRotate>(this.transform);
            stick = Boot.Create<UIStick>(this.transform);
            main = Boot.Create<UIMain>(this.transform);
            shop = Boot.Create<UIShop>(this.transform);
            cashShop = Boot.Create<UICashShop>(this.transform);
            skins = Boot.Create<UISkins>(this.transform);
            slots = Boot.Create<UISlots>(this.transform);
            emodjis= Boot.Create<UIEmodji>(transform);
            radioShop = Boot.Create<UIRadio>(this.transform);
            settings = Boot.Create<UISettings>(this.transform);
            _sniperAim = Boot.Create<UISniperAim>(transform);
            // Sniper aim starts hidden; ShowSniperAim activates it, and HideSniperAim and
            // UpdateState test its activeSelf.
            _sniperAim.gameObject.SetActive(false);
            indicators = Boot.Create<UIIndicators>(this.transform);
            Boot.PreSpawn<UIGetIn>();
            player = Boot.Create<UIPlayer>(this.transform);
            equipment = Boot.Create<UIEquipment>(this.transform);
            battle = Boot.Create<UIBattle>(this.transform);
            match = Boot.Create<UIMatch>(this.transform);
            pause = Boot.Create<UIPause>(this.transform);
            defeat = Boot.Create<UIDefeat>(this.transform);
            victory = Boot.Create<UIVictory>(this.transform);
            ready = Boot.Create<UIReady>(this.transform);
            stats = Boot.Create<UIStats>(this.transform);
            _damageNumbers = Boot.Create<UIDamageNumbers>(this.transform);
            _daily = Boot.Create<UIDaily>(this.transform);
            // Stats, the menu hack panel and the game-mode panel start inactive. Stats and the
            // menu hack panel are not covered by UpdateState.
            stats.gameObject.SetActive(false);

            black = Boot.Create<UIBlack>(this.transform);
            upgradeWeapons = Boot.Create<UIUpgradeWeapons>(this.transform);
            leaderBoard = Boot.Create<UILeaderboard>(this.transform);
            _menuHack = Boot.Create<UIMenuHack>(this.transform);
            _menuHack.gameObject.SetActive(false);
            
            _gameModes = Boot.Create<UIGameModes>(this.transform);
            // Game-mode panel stays hidden until OnBtnPlay activates it; each mode button picks a
            // GameMode and then calls PlayGame.
            _gameModes.gameObject.SetActive(false);

            _gameModes.BtnBattleGround.OnClick += BtnBattleGroundClick;
            _gameModes.BtnSquad.OnClick += BtnSquadClick;
            _gameModes.BtnZombies.OnClick += BtnZombiesClick;
            achievements = Boot.Create<UIAchievementMenu>(this.transform);

            paused = false;

            messageConfirmBuy = Boot.Create<UIMessageConfirmBuy>(this.transform);
            messageFreeCash = Boot.Create<UIFreeCashMessage>(this.transform);
            messageBox = Boot.Create<UIMessageBox>(this.transform);
            damageDirection = Boot.Create<UIDamageDirection>(this.transform);
            
            // Main-menu buttons. Most only switch menuState through a setter; BtnPlay and BtnDaily
            // open panels without a state change.
            main.BtnPlay.OnClick += OnBtnPlay;
            main.BtnSkip.OnClick += OnBtnSkip;
            main.BtnShop.OnClick += OnBtnShop;
            main.BtnSettings.OnClick += OnBtnSettings;
            main.BtnUpgrade.OnClick += OnBtnUpgrade;
            // The lambda ignores the button argument and just opens the radio menu.
            main.BtnBuyRadio.OnClick += (ButtonAdvanced) => { SetMenuRadio(); };
            main.BtnLeaderBoard.OnClick += OnBtnLeaderboard;
            main.BtnAchievements.OnClick += OnBtnAchievements;
            main.BtnDaily.OnClick += OnBtnDaily;
            
            shop.BtnUpgrade.OnClick += OnBtnUpgrade;
            shop.BtnCashShop.OnClick += OnBtnCashShop;
            shop.BtnSkins.OnClick += OnBtnSkins;
            shop.BtnEmodjis.OnClick += OnBtnEmodjis;
            shop.BtnSlots.OnClick += OnBtnSlots;
            shop.BtnBuyRadio.OnClick += (ButtonAdvanced) => { SetMenuRadio(); };
            radioShop.BtnNo.OnClick += (ButtonAdvanced) => { SetMenuMain(); };

            // Confirming the radio purchase prefers a rewarded ad when one is ready. Its reward
            // callback grants one radio, logs the item movement as an ADS purchase and returns to
            // the main menu; the other callback also returns to the main menu. Without a ready ad
            // the code falls through to Boot.Game.TryBuyRadio and leaves the menu state unchanged
            // here.
            radioShop.BtnYes.OnClick += (ButtonAdvanced) =>
            {
                if (Boot.AdsManager.IsReady())
                {
                    Boot.AdsManager.ShowRewarded("get_radio", () =>
                    {
                        Boot.Data.AddRadios(1);
                        Boot.Analytics.ItemMovement("buy", Assets.Battle_Royale.Scripts.Common.Item.ItemCategory.Radio, string.Empty, PurchaseType.ADS, 0, "income", 1);
                        SetMenuMain();
                    }, () => { SetMenuMain(); });
                    // Return keeps the paid path from running after the ad path has started.
                    return;
                }

                Boot.Game.TryBuyRadio();
            };
            
            // The in-battle radio button asks the game to spawn a radio; no UI state changes here.
            battle.BtnRadio.OnClick += (ButtonAdvanced) =>
            {
                Boot.Game.RadioSpawn();
            };
            
            pause.BtnPause.OnClick += OnBtnPause;
            pause.BtnUnpause.OnClick += OnBtnUnpause;
            pause.BtnQuit.OnClick += OnBtnQuit;
            menuMoney.ButtonOpenShop.OnClick += OnClickOpenShop;
            menuMoney.ButtonShop.OnClick += OnBtnShop;
            // Choosing a skin or emodji acts like pressing Back with no button, which UpdateBack
            // turns into a return to the shop.
            skins.OnSkinSelected += () => { OnBtnBack(null); };
            emodjis.OnEmodjiSelected += () => { OnBtnBack(null); };


            // Back button is created after the other panels and handled by UpdateBack.
            menuBack = Boot.Create<UIMenuBack>(this.transform);
            menuBack.BtnBack.OnClick += OnBtnBack;

            // First UpdateState: starts in the black screen with no hints.
            SetBlack();

            inited = true;
        }

        private void OnClickOpenShop(ButtonAdvanced btn)
        {
            SetMenuCashShop();
        }


        /// <summary>
        /// true forces the main menu before the flag is passed to the main panel; false only
        /// updates the main panel and keeps the current state.
        /// </summary>
        public void SetOffline(bool val)
        {
            if (val)
                SetMenuMain();

            main.SetOffline(val);
        }

        /// <summary>
        /// Resets all three states, so only the black panel stays enabled among the state-driven
        /// panels. Hints are shown only when asked for, and BlackHideHints removes them.
        /// </summary>
        public void SetBlack(bool hints = false)
        {
            mainState = MainState.Black;
            menuState = MenuState.Unknown;
            gameState = GameState.Unknown;
            if(hints)
                black.ShowHint();
            UpdateState();
        }

        public void BlackHideHints()
        {
            black.HideHints();
        }

        /// <summary>
        /// Refreshes the lobby character's skin from the saved profile before showing the main
        /// menu, so a skin picked in the shop appears on return.
        /// </summary>
        public void SetMenuMain()
        {
            Boot.MapMenu.UpdateSkin(Boot.Data.Profile.skin);
            mainState = MainState.Menu;
            menuState = MenuState.Main;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetUpgradeWeapons()
        {
            mainState = MainState.Menu;
            menuState = MenuState.UpgardeWeapons;
            gameState = GameState.Unknown;
            UpdateState();
        }

        /// <summary>
        /// UpdateState calls leaderBoard.Initialize because the state is now Leadeboard; messages
        /// are requested after that.
        /// </summary>
        public void SetLeaderBoard()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Leadeboard;
            gameState = GameState.Unknown;
            UpdateState();
            Boot.Data.GetMessages();
        }

        public void SetAchievemnets()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Achievements;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuShop()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Shop;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuCashShop()
        {
            mainState = MainState.Menu;
            menuState = MenuState.CashShop;
            gameState = GameState.Unknown;
            UpdateState();
        }
        
        /// <summary>
        /// Does not call UpdateState, so the reticle check that depends on the aim's activeSelf
        /// only applies on the next state change. Needs SelfPlayer and its Character to exist,
        /// since it hides the character's skin graphics.
        /// </summary>
        public void ShowSniperAim()
        {
            _sniperAim.Activate();
            battle.SetModeSniper(true);
            Boot.NetGame.SelfPlayer.Character.HideAllSkinGraphics();
        }

        /// <summary>
        /// The activeSelf guard makes a repeat call a no-op, so skin graphics and sniper mode are
        /// only restored once per activation.
        /// </summary>
        public void HideSniperAim(bool isCar = false, bool isEmodji = false)
        {
            if (_sniperAim.gameObject.activeSelf)
            {
                _sniperAim.Deactivate();
                battle.SetModeSniper(false);
                Boot.NetGame.SelfPlayer.ShowSkinGraphics();
            }
        }
        
        public void SetMenuSettings()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Settings;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuSkins()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Skins;
            gameState = GameState.Unknown;
            UpdateState();
        }
        
        public void SetMenuEmodji()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Emodji;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuSlosts()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Slots;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuRadio()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Radio;
            gameState = GameState.Unknown;
            UpdateState();
        }

        public void SetMenuScene()
        {
            mainState = MainState.Menu;
            menuState = MenuState.Scene;
            gameState = GameState.Unknown;
            UpdateState();
        }

        /// <summary>
        /// Game-phase setters: each sets mainState to Game and menuState to Unknown, which turns
        /// every menu panel off. UpdateState then chooses the HUD mode from gameState.
        /// </summary>
        public void SetWait()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Wait;
            UpdateState();
        }

        public void SetChopper()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Chopper;
            UpdateState();
        }

        public void SetDrop()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Drop;
            UpdateState();
        }

        public void SetParachute()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Parachute;
            UpdateState();
        }

        public void SetBattle()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Battle;
            UpdateState();
        }

        public void SetCar()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Car;
            UpdateState();
        }

        /// <summary>
        /// In Observer the player panel is hidden. On foot the reticle is off because gameState is
        /// not Battle.
        /// </summary>
        public void SetObserver()
        {
            mainState = MainState.Game;
            menuState = MenuState.Unknown;
            gameState = GameState.Observer;
            UpdateState();
        }

        /// <summary>
        /// Pausing only flips the flag and recomputes panels; OnBtnPause and OnBtnUnpause below do
        /// the same from the pause panel's buttons.
        /// </summary>
        private void SetPaused()
        {
            paused = true;
            UpdateState();
        }

        private void SetUnpaused()
        {
            paused = false;
            UpdateState();
        }

        private void OnBtnPause(ButtonAdvanced btn)
        {
            paused = true;
            UpdateState();
        }

        private void OnBtnUnpause(ButtonAdvanced btn)
        {
            paused = false;
            UpdateState();
        }

        /// <summary>
        /// Quitting asks for confirmation first. On yes, pause is cleared so rotate and stick can
        /// return later, the match is left, and the net game is told the battle ended with reason
        /// Leave and zero values.
        /// </summary>
        private void OnBtnQuit(ButtonAdvanced btn)
        {
            messageBox.ShowQuestion(Boot.Localization.Get("quitMessage"), string.Empty, () =>
            {
                OnBtnUnpause(null);
                LeaveGame();
                Boot.NetGame.OnBattleFinished(Assets.Battle_Royale.Scripts.Battle.BattleEventListeners.BattleFinishParams.BattleFinishReason.Leave, 0, 0);
            });
        }

        /// <summary>
        /// The fog call is skipped when no common camera exists, and aiming is stopped in all
        /// cases. Outside the lobby map, or when Boot.Map is null or destroyed (Unity's bool
        /// conversion), the screen goes black first and Boot.NetGame.Leave runs 10 frames later. In
        /// the lobby map only the fog and aim steps happen.
        /// </summary>
        public void LeaveGame()
        {
            if (Boot.CommonCamera != null)
            {
                Boot.CommonCamera.DeactivatePseudoFog();
            }
            Boot.UIRoot.Rotate.StopAiming();
            if (!Boot.Map || !Boot.Map.name.Contains("Map_Lobby"))
            {
                Boot.UIRoot.SetBlack();
                Boot.WaitFrames(10, () => Boot.NetGame.Leave());
            }
        }

        private void OnBtnSkins(ButtonAdvanced btn)
        {
            SetMenuSkins();
        }
        
        private void OnBtnEmodjis(ButtonAdvanced btn)
        {
            SetMenuEmodji();
        }

        private void OnBtnSlots(ButtonAdvanced btn)
        {
            SetMenuSlosts();
        }
        private void OnBtnShop(ButtonAdvanced btn)
        {
            SetMenuShop();
        }

        private void OnBtnOpenRace(ButtonAdvanced btn)
        {
        }

        private void OnBtnCashShop(ButtonAdvanced btn)
        {
            SetMenuCashShop();
        }

        private void OnBtnSettings(ButtonAdvanced btn)
        {
            SetMenuSettings();
        }
        
        private void OnBtnRadioShop(ButtonAdvanced btn)
        {
            SetMenuSettings();
        }

        private void OnBtnUpgrade(ButtonAdvanced btn)
        {
            SetUpgradeWeapons();
        }

        private void OnBtnLeaderboard(ButtonAdvanced btn)
        {
            SetLeaderBoard();
        }

        private void OnBtnAchievements(ButtonAdvanced btn)
        {
            SetAchievemnets();
        }
        
        /// <summary>
        /// Enables the daily panel directly without touching the state fields, so UpdateState
        /// neither shows nor hides it.
        /// </summary>
        private void OnBtnDaily(ButtonAdvanced btn)
        {
            _daily.SetEnabled(true);
        }

        private void OnBtnBack(ButtonAdvanced btn)
        {
            UpdateBack();
        }

        /// <summary>
        /// Any open message box or purchase confirmation is closed before navigating. Skins,
        /// Emodji, Slots and CashShop return to Shop; Shop, Settings, Radio, the weapon upgrade
        /// menu, Leaderboard and Achievements return to Main. For example, Back twice from Skins
        /// goes Skins to Shop to Main. Main, Scene and Unknown change nothing.
        /// </summary>
        private void UpdateBack()
        {
            messageBox.Close();
            messageConfirmBuy.Close();
            switch (menuState)
            {
                case MenuState.Skins:
                    SetMenuShop();
                    break;
                case MenuState.Emodji:
                    // After returning to the shop, the menu map is told an emodji was picked.
                    SetMenuShop();
                    Boot.MapMenu.SelectedEmodji();
                    break;
                case MenuState.Slots:
                    SetMenuShop();
                    break;
                case MenuState.Shop:
                    SetMenuMain();
                    break;
                case MenuState.CashShop:
                    SetMenuShop();
                    break;
                case MenuState.Settings:
                    SetMenuMain();
                    break;
                case MenuState.Radio:
                    SetMenuMain();
                    break;
                case MenuState.UpgardeWeapons:
                    SetMenuMain();
                    break;
                case MenuState.Leadeboard:
                    SetMenuMain();
                    break;
                case MenuState.Achievements:
                    SetMenuMain();
                    break;
                case MenuState.GameMode:
                    // The mode panel is not covered by UpdateState, so it has to be deactivated by
                    // hand before going back.
                    _gameModes.Deactivate();
                    SetMenuMain();
                    break;
                case MenuState.Scene:
                    break;
            }
        }

        private void BtnBattleGroundClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.PlayAlone);
            PlayGame();
        }

        private void BtnSquadClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.Group);
            PlayGame();
        }

        private void BtnZombiesClick(ButtonAdvanced btn)
        {
            Boot.CreateGameMode(GameMode.Zombies);
            PlayGame();
        }

        /// <summary>
        /// The back button and mode panel are switched off and the Scene state is set before
        /// StartGame. In Scene, UpdateState keeps the main panel with its skip button, and hides
        /// the money bar and the back button. If any step throws, the exception message is logged
        /// with a "## " prefix and the UI stays in whatever state it had reached.
        /// </summary>
        private void PlayGame()
        {
            try
            {
                menuBack.SetEnabled(false);
                _gameModes.Deactivate();

                var mapManager = Boot.MapMenu;
                Boot.UIRoot.SetMenuScene();
                Boot.NetGame.StartGame();
            }
            catch (System.Exception exception)
            {
                Debug.LogError("## " + exception.Message);
            }
        }

        
        /// <summary>
        /// Only menuState changes and UpdateState is not called, so the main panel stays visible
        /// under the mode panel. The back button is enabled by hand. A later UpdateState in this
        /// state would hide the main panel and keep Back shown, because GameMode is neither Main
        /// nor Scene.
        /// </summary>
        private void OnBtnPlay(ButtonAdvanced btn)
        {
            menuState = MenuState.GameMode;
            _gameModes.Activate();
            menuBack.SetEnabled(true);
        }
        
        /// <summary>
        /// Time of the last skip press, including ignored presses; starts at 0.
        /// </summary>
        float timeLastSkip;

        /// <summary>
        /// StartGame runs only if more than 0.5 s passed since the previous press. The timestamp is
        /// updated on every press, so steady tapping keeps being ignored. For example, a press at
        /// 10.0 starts the game, a press at 10.3 is ignored and moves the mark to 10.3, and a press
        /// at 10.9 starts it again (0.6 &gt; 0.5).
        /// </summary>
        private void OnBtnSkip(ButtonAdvanced btn)
        {
            if (Time.time - timeLastSkip > 0.5f)
                Boot.NetGame.StartGame();
            timeLastSkip = Time.time;
        }

        /// <summary>
        /// Recomputes each panel's enabled flag from the current state and pause flag, so calling
        /// it twice gives the same result. Menu panels need mainState Menu plus their own
        /// menuState, and HUD panels need mainState Game.
        /// </summary>
        private void UpdateState()
        {
            rotateLobbyPlayer.SetEnabled(mainState == MainState.Menu);
            rotate.SetEnabled(mainState == MainState.Game && !paused);
            stick.SetEnabled(mainState == MainState.Game && !paused);
            // && binds tighter than ||, so this reads (Menu and Main) or Scene. Scene is reached
            // only through SetMenuScene, which also sets Menu.
            main.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Main || menuState == MenuState.Scene);
            // The skip button appears only in the Scene state that PlayGame enters.
            main.SetSkip(mainState == MainState.Menu && menuState == MenuState.Scene);
            shop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Shop);
            skins.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Skins);
            slots.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Slots);
            emodjis.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Emodji);
            menuMoney.SetEnabled(mainState == MainState.Menu && menuState!=MenuState.Scene);
            // Back is hidden on the main menu and during Scene.
            menuBack.SetEnabled(mainState == MainState.Menu && menuState != MenuState.Main && menuState != MenuState.Scene);
            indicators.SetEnabled(mainState == MainState.Game);
            match.SetEnabled(mainState == MainState.Game);
            player.SetEnabled(mainState == MainState.Game && gameState != GameState.Observer);
            // With no self character yet, the player is treated as not a zombie; a zombie
            // character never gets the equipment panel.
            bool zombiPlayer = true;

            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null)
            {
                zombiPlayer = !Boot.NetGame.SelfPlayer.Character.IsZombi;
            }
            
            equipment.SetEnabled(mainState == MainState.Game && gameState == GameState.Battle && zombiPlayer);
            // Gated on gameState alone. The setters make gameState Battle only together with
            // mainState Game.
            damageDirection.SetEnabled(gameState == GameState.Battle);
            battle.SetEnabled(mainState == MainState.Game);

            battle.SetBattle(gameState == GameState.Battle);
            battle.SetParachute(gameState == GameState.Parachute);
            battle.SetCar(gameState == GameState.Car);
            // Emodji controls are available while waiting and in battle.
            battle.SetEmodji(gameState == GameState.Wait || gameState == GameState.Battle);

            // The two checks below are exclusive. In a vehicle, the vehicle decides whether the
            // reticle shows; on foot it shows only in Battle while the sniper aim is inactive.
            // With no self character, it stays false.
            bool showReticle = false;



            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
            {
                showReticle = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.IsShowReticle;
            }
            
            if (Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle == null)
            {
                showReticle = ((gameState == GameState.Battle) && (!_sniperAim.gameObject.activeSelf));
            }

            battle.ShowReticle(showReticle);
            pause.SetEnabled(mainState == MainState.Game);
            pause.SetPaused(paused);
            cashShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.CashShop);

            // The black panel depends only on mainState, so SetBlack hides every other
            // mainState-gated panel at the same time.
            black.SetEnabled(mainState == MainState.Black);
            settings.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Settings);
            radioShop.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Radio);
            upgradeWeapons.SetEnabled(mainState == MainState.Menu && menuState == MenuState.UpgardeWeapons);
           
           bool leaderboardMenuState = mainState == MainState.Menu && menuState == MenuState.Leadeboard;
            leaderBoard.SetEnabled(leaderboardMenuState);
            achievements.SetEnabled(mainState == MainState.Menu && menuState == MenuState.Achievements);

            // Runs on every UpdateState while the leaderboard state holds, not only when first
            // entering it.
            if (leaderboardMenuState)
            {
                leaderBoard.Initialize();
            }
            // Quality settings are refreshed after each state change when a quality manager
            // exists.
            if (Boot.QualityManager != null)
            {
                Boot.QualityManager.UpdateQuality();
            }
        }
    }
}
