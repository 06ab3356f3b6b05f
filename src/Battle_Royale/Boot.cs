/*
 * Boots the game and then serves as its shared lookup point. The first instance that starts in the
 * start scene becomes the static Instance and survives scene loads. In Start it builds every
 * shared service, camera, UI root and pool in a fixed order. Other code reaches these through
 * null-guarded static properties. It makes objects through Create/Get (one live object per type
 * and name) or through PreSpawn/Spawn/Despawn (pools keyed by type and name, or by name alone),
 * with prefabs looked up in Resources under that name. Map scenes load through LoadMapImpl, whose
 * sceneLoaded handler checks the scene's root objects, records the single map and passes it to the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using System.Linq;
using Assets.Battle_Royale.Scripts.UI.Battle;
using Assets.Battle_Royale.Scripts.Ad;
using Assets.Battle_Royale.Scripts.InApp;

namespace Battle_Royale
{
    public class Boot : MonoBehaviour
    {
        /// <summary>
        /// Start settings edited in the Inspector. Start copies them into the static _starter, and
        /// a Boot in the start scene keeps an already stored copy, so the rest of the session
        /// reads, through Starter, the settings of whichever Boot ran first.
        /// </summary>
        [Serializable]
        public class StartDesc
        {
            public bool quickTesting;
            public bool addBots;
            public bool playAlone;
            public bool SkipMenu;

            /// <summary>
            /// Scene that LoadMapMenu loads. The scene handler also requires the map root object in
            /// that scene to carry this same name.
            /// </summary>
            public string mapMenuName = "Map_Lobby";
            /// <summary>
            /// Player count bounds, 2 and 16 by default; being bytes they stay within 0 to 255.
            /// </summary>
            public byte minPlayers = 2, maxPlayers = 16;
            public int wait = 60;
            public int countdown = 10;
            /// <summary>
            /// LoadMapBattle hands _starter to the maps config before reading mapBattleName, so the
            /// scene loaded is whatever name the config leaves here rather than this default.
            /// </summary>
            [HideInInspector]
            public string mapBattleName = "Map_Battle";
            [HideInInspector]
            public float zoneSpawn = 50f;
            [HideInInspector]
            public float zoneRadius = 400f;
            [HideInInspector]
            public float zoneUpSpeedRadius = 200f;
            [HideInInspector]
            public float zoneUpSpeed = 1f;
            [HideInInspector]
            public float zoneSpeed = 0.5f;
            [HideInInspector]
            public float heliHeight = 150f;
            [HideInInspector]
            public float heliSpeed = 20f;

            public bool checkNewVersion = true;

            public int minBots = 1;
            public int maxBots = 5;

            public float radioDropHeight = 40f;
            public float radioDropSpeed = 5f;

            public GameMode GameMode = GameMode.PlayAlone;
            public string PlayfabEditorId = "Dev";
        }

        /// <summary>
        /// Slot for one named object. Ready is false until LoadObj stores the component. Because
        /// link is a Unity component compared with Unity's overloaded !=, Ready turns false again
        /// once that object is destroyed, so Create can load it again.
        /// </summary>
        private class ObjLink
        {
            public BaseObj link;
            public bool Ready { get { return link != null; } }
        }

        /// <summary>
        /// Set only by the Boot that starts in the start scene; every static accessor below goes
        /// through it.
        /// </summary>
        public static Boot Instance;

        [SerializeField]
        private StartDesc starter;
        /// <summary>
        /// Static copy of the start settings, kept across scene loads.
        /// </summary>
        private static StartDesc _starter;

        /// <summary>
        /// Currently loaded map. The scene handler sets it, and LoadMapImpl clears it before
        /// switching to a different map.
        /// </summary>
        private BaseMap map;
        private MapMenu mapMenu;
        private MapBattle mapBattle;

        private Data mainData;

        private UnityCamera camMain;
        private ICameraConfig _camCharConfig;
        private ICameraConfig _camHeliConfig;
        private ICameraConfig _camCarConfig;
        private ICameraConfig _camTankConfig;
        private ICameraConfig _camTrooperCarConfig;
        private ICameraConfig _camFPConfig;
        private CameraOrbit _commonCamera;
        private UIRoot uiRoot;

        private NetGame netGame;
        private Game game;
        private Analytics analytics;

        private Localization localization;
        private ResourcesManager resourcesManager;
        private QualityManager qualityManager;
        private PlayFabClient playFabClient;
        private ILeaderboardManager leaderboardManager;
        private Purchaser purchaser;
        private AchievementsController achievements;
        private IAdsManager _adsManager;
        private IBrakerManager _brakeManager;
        private IGameModeHandler _gameModeHandler;
        private IGroupIDCreator _idCreator;
        private IVibrator _vibrator;
        private IMapsConfig _mapsConfig;

        // Common Statics

        public static T Get<T>(string name = null) where T : BaseObj
        {
            // Throws if nothing of type T was created under that name. The name defaults to the
            // type name, so Get<Data>() finds what Create<Data>() made.
            return Instance.GetImpl<T>(name);
        }

        public static T Create<T>() where T : BaseObj
        {
            // Each Create overload forwards to CreateImpl. A null parent puts the object under
            // Boot's own transform, and a null or empty name means the type name, which is also
            // the Resources path tried.
            return Instance.CreateImpl<T>(null, null);
        }

        public static T Create<T>(string name) where T : BaseObj
        {
            return Instance.CreateImpl<T>(null, name);
        }

        public static T Create<T>(Transform parent) where T : BaseObj
        {
            return Instance.CreateImpl<T>(parent, null);
        }

        public static T Create<T>(Transform parent, string name) where T : BaseObj
        {
            return Instance.CreateImpl<T>(parent, name);
        }

        public static void PreSpawn<T>(string name = null) where T : BaseObj
        {
            // Registers a typed pool once per type and name pair; a second call for the same pair
            // throws.
            Instance.PreSpawnImpl<T>(name);
        }

        public static T Spawn<T>() where T : BaseObj
        {
            // Takes an instance from a pool that PreSpawn must have loaded beforehand, otherwise
            // it throws.
            return Instance.SpawnImpl<T>(null, null);
        }

        public static T Spawn<T>(string name) where T : BaseObj
        {
            return Instance.SpawnImpl<T>(null, name);
        }

        public static T Spawn<T>(Transform parent) where T : BaseObj
        {
            return Instance.SpawnImpl<T>(parent, null);
        }

        public static T Spawn<T>(Transform parent, string name) where T : BaseObj
        {
            return Instance.SpawnImpl<T>(parent, name);
        }

        public static void PreSpawn(string name)
        {
            // The name-only overloads work on plain GameObject pools, keyed by resource name and
            // kept apart from the typed pools.
            Instance.PreSpawnImpl(name);
        }

        public static void PreSpawn(GameObject res)
        {
			// Uses the given GameObject itself as the template, keyed by its name, without a
			// Resources lookup.
			Instance.PreSpawnImpl(res);
        }

        public static GameObject Spawn(string name)
        {
            return Instance.SpawnImpl(null, name);
        }

        public static GameObject Spawn(Transform parent, string name)
        {
            return Instance.SpawnImpl(parent, name);
        }

        public static GameObject Spawn(GameObject res)
        {
			// The pool is found through res.name, so res must be the template registered by
			// PreSpawn(GameObject) or share its name.
			return Instance.SpawnImpl(null, res);
        }

        public static GameObject Spawn(Transform parent, GameObject res)
        {
			return Instance.SpawnImpl(parent, res);
        }

        public static void Despawn(GameObject res)
        {
			// Despawn also finds the pool through res.name, so the object handed back must still
			// carry the name its pool was registered under.
			Instance.DespawnImpl(res);
        }

        public static void LoadMapMenu(Action<BaseMap> callback = null)
        {
            // If the lobby scene is already the current map, only the callback runs and nothing
            // reloads.
            Instance.LoadMapImpl(_starter.mapMenuName, callback);
        }

        public static void LoadMapBattle(Action<BaseMap> callback = null)
        {
            // The battle scene is chosen here. When random maps are allowed, the maps config fills
            // _starter for the current MapIndex; otherwise it fills the default map. Either way
            // mapBattleName is read afterwards.
            if (Instance._gameModeHandler.CanUseRandomMap())
            {
                Instance._mapsConfig.FillMap(_starter, GameModeHandler.MapIndex);
            }
            else
            {
                Instance._mapsConfig.FillDefaultMap(_starter);
            }

            Instance.LoadMapImpl(_starter.mapBattleName, callback);
        }

        public static void WaitFrames(int frames, Action callback)
        {
            Instance.WaitFramesImpl(frames, callback);
        }

        public static Coroutine WaitTime(float time, Action callback)
        {
            // The returned Coroutine lets the caller cancel the wait with StopCoroutine before the
            // callback fires.
            return Instance.WaitTimeImpl(time, callback);
        }

        /// <summary>
        /// These accessors return null instead of throwing while no Boot has become Instance, for
        /// example in code running in a scene before the start scene has booted.
        /// </summary>
        public static BaseMap Map			{ get { return Instance == null ? null : Instance.map; } }
        public static MapMenu MapMenu		{ get { return Instance == null ? null : Instance.mapMenu; } }
        public static MapBattle MapBattle	{ get { return Instance == null ? null : Instance.mapBattle; } }

        public static Data Data             { get { return Instance == null ? null : Instance.mainData; } }
        public static UnityCamera CamMain   { get { return Instance == null ? null : Instance.camMain; } }
        public static CameraOrbit CommonCamera  { get { return Instance == null ? null : Instance._commonCamera; } }
        public static ICameraConfig CameraCarConfig { get { return Instance == null ? null : Instance._camCarConfig; } }
        public static ICameraConfig CameraCharConfig { get { return Instance == null ? null : Instance._camCharConfig; } }
        public static ICameraConfig CameraHeliConfig { get { return Instance == null ? null : Instance._camHeliConfig; } }
        public static ICameraConfig CameraTankConfig { get { return Instance == null ? null : Instance._camTankConfig; } }
        public static ICameraConfig CameraTrooperCarConfig { get { return Instance == null ? null : Instance._camTrooperCarConfig; } }
        public static ICameraConfig CameraFPConfig { get { return Instance == null ? null : Instance._camFPConfig; } }

        public static UIRoot UIRoot         { get { return Instance == null ? null : Instance.uiRoot; } }

        public static NetGame NetGame       { get { return Instance == null ? null : Instance.netGame; } }
        public static Game Game             { get { return Instance == null ? null : Instance.game; } }
        public static Analytics Analytics   { get { return Instance == null ? null : Instance.analytics; } }

        public static Localization Localization         { get { return Instance == null ? null : Instance.localization; } }
        public static ResourcesManager ResourcesManager { get { return Instance == null ? null : Instance.resourcesManager; } }
        public static QualityManager QualityManager     { get { return Instance == null ? null : Instance.qualityManager; } }
        public static PlayFabClient PlayFabClient       { get { return Instance == null ? null : Instance.playFabClient; } }
        public static Purchaser Purchaser               { get { return Instance == null ? null : Instance.purchaser; } }
        public static AchievementsController Achievements { get { return Instance == null ? null : Instance.achievements; } }
        public static ILeaderboardManager LeaderboardManager { get { return Instance == null ? null : Instance.leaderboardManager; } }
        public static IBrakerManager BrakeManager { get { return Instance == null ? null : Instance._brakeManager; } }
        public static IGameModeHandler GameModeHandler { get { return Instance == null ? null : Instance._gameModeHandler; } }
        public static IVibrator Vibrator { get { return Instance == null ? null : Instance._vibrator; } }
        public static IGroupIDCreator IDCreator
        {
            // Reads Instance directly, so a Boot must already be Instance. The private setter is
            // used by CreateGameMode.
            get { return Instance._idCreator; }
            private set { Instance._idCreator = value; }
        }

        public static void CreateGameMode(GameMode gm)
        {
            // Each of the three modes gets a matching handler and group-ID creator. Both are
            // stored before handler.Initialize runs, so anything Initialize reads through Boot
            // already sees the new pair.
            IGameModeHandler handler = null;
            IGroupIDCreator idCreator = null;
            switch (gm)
            {
                case GameMode.Group:
                    handler = new GameModeHandlerGroup();
                    idCreator = new GroupIDCreatorSquad(2);
                    break;

                case GameMode.PlayAlone:
                    handler = new GameModeHandlerPlayAlone();
                    idCreator = new GroupIDCreatorAgainstEveryone();
                    break;

                case GameMode.Zombies:
                    handler = new GameModeHandlerZombies();
                    idCreator = new GroupIDCreatorZombi(2);
                    break;
            }

            IDCreator = idCreator;
            Instance._gameModeHandler = handler;
            handler.Initialize();
        }

        public static StageController Stager         { get; private set; }
        public static void SetStager(StageController val)
        {
            // Null just clears the stage controller. A non-null one gets its localization set up
            // before the first UpdateStage.
            if (val == null)
            {
                Stager = null;
                return;
            }

            Stager = val;
            Stager.InitLocalization();
            Stager.UpdateStage();
        }

        public static void CameraSetTarget(Transform target, ICameraConfig cameraConfig)
        {
            // Does nothing until both cameras and a config exist. Start calls it with a null
            // target and the null config to seat the main camera in the orbit rig.
            if (CommonCamera == null || CamMain == null || cameraConfig == null || CommonCamera.transform == null || CamMain.transform == null)
                return;

            CommonCamera.SetTarget(target, cameraConfig);
            // Reparented without keeping its world position, then the config offset is applied in
            // CamSlot's local space, so the camera ends up at exactly that offset from the slot.
            CamMain.transform.SetParent(CommonCamera.CamSlot, false);
            CamMain.transform.localPosition = cameraConfig.CameraOffset;

            // Attaching configs make the orbit rig a child of the target so it moves with it.
            // Otherwise the rig goes back to the scene root. SetStatic and ResetStatic follow the
            // same split.
            if (cameraConfig.AttachToFollow)
            {
                CommonCamera.transform.SetParent(target);
                CommonCamera.SetStatic();
            }
            else
            {
                CommonCamera.transform.SetParent(null);
                CommonCamera.ResetStatic();
            }
        }

        public static IAdsManager AdsManager { get { return Instance._adsManager; } }
        public static Transform Transform { get { return Instance.transform; } }
        /// <summary>
        /// Stays false in any Boot that never became Instance, because _notOk starts true and only
        /// Start in the start scene clears it.
        /// </summary>
        public static bool Ok { get { return !NotOk; } }
        public static bool NotOk { get { return _notOk; } }
        public static StartDesc Starter { get { return _starter; } }
        public static int LayerOutline { get; private set; }
        public static int LayerPlayer { get; private set; }
        public static int LayerMyPlayer { get; private set; }
        public static int LayerVehicle { get; private set; }
        /// <summary>
        /// Mask with every bit set except the Player layer's. For example, Player on layer 8 gives
        /// ~(1 &lt;&lt; 8), all layers but 8.
        /// </summary>
        public static int LayersAllButPlayer { get; private set; }

        // Member

        private Dictionary<Type, Dictionary<string, ObjLink>> objects = new Dictionary<Type, Dictionary<string, ObjLink>>();

        /// <summary>
        /// Keyed first by component type and then by name, so one type can have several pools, such
        /// as PhotonObj under Character, BotCharacter and RadioDrop.
        /// </summary>
        private Dictionary<Type, Dictionary<string, TypedPool>> typedPools= new Dictionary<Type, Dictionary<string, TypedPool>>();
        public Dictionary<Type, Dictionary<string, TypedPool>> TypedPools { get { return typedPools; } }
        /// <summary>
        /// Plain GameObject pools, keyed only by name.
        /// </summary>
        private Dictionary<string, GameObjectPool> goPools = new Dictionary<string, GameObjectPool>();
        public Dictionary<string, GameObjectPool> GoPools { get { return goPools; } }

        private static bool _notOk = true;

        // Impl

        private void Start()
        {
            // These three settings run for every Boot, before the Instance check, so they are
            // applied again by any later Boot too.
            Application.targetFrameRate = 60;

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            NavMesh.pathfindingIterationsPerFrame = 50;

            // A Boot appearing after Instance exists does nothing more here. Map scenes also
            // destroy such Boot roots in the scene handler.
            if (Instance != null)
                return;

            // Started outside the start scene: store this Boot's settings in the static and switch
            // scenes. The start scene's own Boot then becomes Instance and reuses them. This Boot
            // is never marked DontDestroyOnLoad, so the switch removes it.
            if (!IsStartScene())
            {
                _starter = starter;
                LoadStartScene();
                return;
            }

            Instance = this;
            _notOk = false;
            // Settings carried over from a Boot in an earlier scene win over this Boot's own.
            _starter = _starter != null ? _starter : starter;

            // Keeps this object, and everything Create parents under it, alive across Single-mode
            // map loads.
            DontDestroyOnLoad(this);
            Assert.raiseExceptions = true;

            // Common Singletons

            playFabClient = Create<PlayFabClient>();
            // Networked object instantiation is routed through a pool object built here, before
            // any map is loaded.
            PhotonNetwork.PrefabPool = Create<PhotonPrefabPool>();

            // Logging
            Debug.unityLogger.logEnabled = false;
            Debug.Log("Version " + Application.version);

            // Layers

            LayerOutline = LayerMask.NameToLayer("Outline");
            LayerPlayer = LayerMask.NameToLayer("Player");
            LayerMyPlayer = LayerMask.NameToLayer("MyPlayer");
            LayerVehicle = LayerMask.NameToLayer("Vehicle");
            LayersAllButPlayer = ~(1 << LayerPlayer);

            // Data & Server requests & Other Services (Need First)

            mainData = Create<Data>();
            // Data is initialized first because later steps read mainData.Profile, such as the
            // language choice at the end of Start.
            mainData.Init();

            achievements = new AchievementsController();
            achievements.Init();

            localization = Create<Localization>();
            localization.Init();

            resourcesManager = Create<ResourcesManager>();

            leaderboardManager = new LeaderboardManager();

            _brakeManager = new BrakerManager();

            // Loaded from Resources/configs and handed to Purchaser at construction.
            InAppsConfig inAppsConfig = Resources.Load<InAppsConfig>("configs/InAppsConfig");
            purchaser = new Purchaser(inAppsConfig);

            // UI (Need Second)

            PreSpawn<UIChatMessage>();

            // The chat message pool is set up before the UI root, and the UI root before the
            // cameras.
            uiRoot = Create<UIRoot>();
            uiRoot.Init();
            uiRoot.SetBlack(false);

            // Cameras

            camMain = Create<UnityCamera>();

            // Created under the name CommonCamera, so it is loaded from Resources under that name
            // and registered as (CameraOrbit, CommonCamera).
            _commonCamera = Create<CameraOrbit>("CommonCamera");
            // Each camera config is an asset under Resources/configs. CameraSetTarget takes one of
            // these to switch views.
            _camCharConfig = Resources.Load<CameraConfig>("configs/CameraCharConfig");
            _camHeliConfig = Resources.Load<CameraConfig>("configs/CameraHeliConfig");
            _camCarConfig = Resources.Load<CameraConfig>("configs/CameraCarConfig");
            _camTankConfig = Resources.Load<CameraConfig>("configs/CameraTankConfig");
            _camTrooperCarConfig = Resources.Load<CameraConfig>("configs/CameraTrooperCarConfig");
            _camFPConfig = Resources.Load<CameraConfig>("configs/CameraFPConfig");

            // Other

            PreSpawn<CharacterJacket>();
            Create<PlayerSelf>();

            PreSpawn<UIEnemyEx>();
            PreSpawn<Player>();
            PreSpawn<BotPlayer>();

            // One PhotonObj pool per prefab name; each name is both the pool key and the Resources
            // path.
            PreSpawn<PhotonObj>("Character");
            PreSpawn<PhotonObj>("BotCharacter");
            PreSpawn<PhotonObj>("RadioDrop");
            PreSpawn<PhotonObj>("RandomRadioDrop");
            PreSpawn<PhotonObj>("PlayerDrop");
            PreSpawn<CharSkin>();
            PreSpawn<CharWeapon>();
            PreSpawn<CharPickup>();
            PreSpawn<Helicopter>();
            PreSpawn<FadeMessage>();
            PreSpawn<UIDamageNumber>();

            Create<PeriodicAdShower>();

            analytics = Create<Analytics>();
            analytics.AddService(Create<UnityAnalyticsService>());
            analytics.AddService(Create<AppsFlyerAnalyticsService>());
            analytics.AddUserProfileAnalytic(Create<AppsFlyerUserProfileAnalytics>());

            // Other (Delayed Initialization)

            CameraSetTarget(null, NullCameraConfig.NullCamConfig);
            qualityManager = Create<QualityManager>();

            netGame = Create<NetGame>();

            // netGame has to exist before the UI stick receives it as a dependency.
            uiRoot.Stick.SetDependencies(netGame);
            game = Create<Game>();

            // Play-alone is the mode in force until CreateGameMode replaces the handler.
            _gameModeHandler = new GameModeHandlerPlayAlone();
            _gameModeHandler.Initialize();

            _vibrator = CreateVibrator();

            _mapsConfig = Resources.Load<MapsConfig>("configs/MapsConfig");
            _mapsConfig.Initialize();

            // A saved language other than Unknown overrides the device's system language.
            if (mainData.Profile.lang != Localization.PseudoLanguage.Unknown)
            {
                localization.InitLang(mainData.Profile.lang);
            }
            else
            {
                localization.InitLang(Application.systemLanguage);
            }

            _adsManager = new AdsManager();

            // The first video ad request waits 15 seconds after boot. It uses WaitForSeconds, so
            // Time.timeScale affects the delay.
            WaitTime(15f, () => { _adsManager.RequestVideo(); });
        }

        /// <summary>
        /// Chooses a vibration implementation per runtime platform; every platform other than
        /// iPhone and Android gets the generic one.
        /// </summary>
        private IVibrator CreateVibrator()
        {
            switch(Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return new IOSVibrator();

                case RuntimePlatform.Android:
                    return new AndroidVibrator();

                default:
                    return new OtherPlatformsVibrator();
            }
        }

        /// <summary>
        /// Pure lookup: unlike GetPool, checking here creates no pool object.
        /// </summary>
        public bool IsInizializedTypedPool(Type type, string name)
        {
            if (typedPools.ContainsKey(type) && typedPools[type].ContainsKey(name))
                return true;

            return false;
        }

        public bool IsInizializedPool(string name)
        {
            if (goPools.ContainsKey(name))
                return true;

            return false;
        }

        /// <summary>
        /// Logs an error and returns null for an unknown pair instead of creating a pool.
        /// </summary>
        public TypedPool GetTypedPool(Type type, string name)
        {
            if (typedPools.ContainsKey(type) && typedPools[type].ContainsKey(name))
                return typedPools[type][name];

            Debug.LogError("Not found pool of type " + type + " // " + name);
            return null;
        }

        public GameObjectPool GetGameObjectPool(string name)
        {
            if (goPools.ContainsKey(name))
                return goPools[name];

            Debug.LogError("Not found pool of name " + name);
            return null;
        }

        /// <summary>
        /// Lookups add an empty ObjLink on first use, so a Get for a missing object still leaves
        /// behind an entry whose Ready is false.
        /// </summary>
        private ObjLink GetObj(Type type, string name)
        {
            Dictionary<string, ObjLink> objList;
            if (!objects.TryGetValue(type, out objList))
            {
                objList = new Dictionary<string, ObjLink>();
                objects.Add(type, objList);
            }

            ObjLink obj;
            if (!objList.TryGetValue(name, out obj))
            {
                obj = new ObjLink();
                objList.Add(name, obj);
            }

            return obj;
        }

        /// <summary>
        /// GetPool creates the pool on first use, so a name that was never pre-spawned leaves an
        /// empty pool object behind before this throws.
        /// </summary>
        public static bool CanDespawn(GameObject res)
        {
            GameObjectPool pool;
            pool = Instance.GetPool(res.name);
            if (!pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));

            return pool.CanDespawn(res);
        }

        /// <summary>
        /// Creates, without initializing, a pool GameObject named name + "_Pool" under Boot the
        /// first time a pair is requested. For example, (PhotonObj, Character) gets Character_Pool.
        /// Callers then check Ready and either load the pool or throw.
        /// </summary>
        private TypedPool GetPool(Type type, string name)
        {
            Dictionary<string, TypedPool> poolList;
            if (!typedPools.TryGetValue(type, out poolList))
            {
                poolList = new Dictionary<string, TypedPool>();
                typedPools.Add(type, poolList);
            }

            TypedPool pool;
            if (!poolList.TryGetValue(name, out pool))
            {
                GameObject go = new GameObject(name + "_Pool");
                go.transform.SetParent(Instance.transform, false);
                pool = go.AddComponent<TypedPool>();
                poolList.Add(name, pool);
            }

            return pool;
        }

        /// <summary>
        /// Same as the typed version but keyed by name alone, so a typed pool and a plain pool may
        /// both create an object with the same "_Pool" name.
        /// </summary>
        private GameObjectPool GetPool(string name)
        {
            GameObjectPool pool;
            if (!goPools.TryGetValue(name, out pool))
            {
                GameObject go = new GameObject(name + "_Pool");
                go.transform.SetParent(Instance.transform, false);
                pool = go.AddComponent<GameObjectPool>();
                goPools.Add(name, pool);
            }

            return pool;
        }

        private T CreateImpl<T>(Transform parent, string name) where T : BaseObj
        {
            Type type = typeof(T);
            // An empty name falls back to the type name, so Create<Data>() is keyed and loaded as
            // Data.
            name = string.IsNullOrEmpty(name) ? type.Name : name;

            // Each type and name pair holds one live object; a second Create throws instead of
            // replacing it.
            if (GetObj(type, name).Ready)
                throw new UnityException(string.Format("Object \"{0}\":\"{1}\" Already Loaded", type.Name, name));

            // GetObj is called again here and returns the same ObjLink that the check above
            // created or found.
            return LoadObj<T>(GetObj(type, name), type, parent, name);
        }

        private T GetImpl<T>(string name) where T : BaseObj
        {
            Type type = typeof(T);
            name = string.IsNullOrEmpty(name) ? type.Name : name;

            if (!GetObj(type, name).Ready)
                throw new UnityException(string.Format("Object \"{0}\":\"{1}\" Not Loaded", type.Name, name));

            return GetObj(type, name).link as T;
        }

        private void PreSpawnImpl<T>(string name) where T : BaseObj
        {
            Type type = typeof(T);
            name = string.IsNullOrEmpty(name) ? type.Name : name;

            // Pools load only once; PreSpawn for an already loaded pair throws.
            if (GetPool(type, name).Ready)
                throw new UnityException(string.Format("Typed Pool \"{0}\":\"{1}\" Already Loaded", type.Name, name));

            LoadPool<T>(GetPool(type, name), type, name);
        }

        private T SpawnImpl<T>(Transform parent, string name) where T : BaseObj
        {
            Type type = typeof(T);
            name = string.IsNullOrEmpty(name) ? type.Name : name;

            TypedPool pool;
            pool = GetPool(type, name);
            if (!pool.Ready)
                throw new UnityException(string.Format("Typed Pool \"{0}\":\"{1}\" Not Loaded", type.Name, name));

            return pool.Spawn<T>(parent);
        }

        private void PreSpawnImpl(string name)
        {
            GameObjectPool pool;
            pool = GetPool(name);
            if (pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Already Loaded", name));

            LoadPool(pool, name);
        }

        private void PreSpawnImpl(GameObject res)
        {
            GameObjectPool pool;
            pool = GetPool(res.name);
            if (pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Already Loaded", res.name));
            
            pool.Init(res, res.name);
        }

        private GameObject SpawnImpl(Transform parent, string name)
        {
            GameObjectPool pool;
            pool = GetPool(name);
            if (!pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", name));

            return pool.Spawn(parent, false);
        }

        private GameObject SpawnImpl(Transform parent, GameObject res, bool worldPosition = false)
        {
            GameObjectPool pool;
            pool = GetPool(res.name);
            if (!pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));

            return pool.Spawn(parent, worldPosition);
        }

        private void DespawnImpl(GameObject res, bool worldPosition = false)
        {
            GameObjectPool pool;
            pool = GetPool(res.name);
            if (!pool.Ready)
                throw new UnityException(string.Format("GameObject Pool \"{0}\" Not Loaded", res.name));

            pool.Despawn(res, worldPosition);
        }

        /// <summary>
        /// Prefers a Resources prefab with the given name, which must carry T. Without a prefab, T
        /// is added to a new empty GameObject.
        /// </summary>
        private T LoadObj<T>(ObjLink obj, Type type, Transform parent, string name) where T : BaseObj
        {
            T comp;
            GameObject asset = Resources.Load<GameObject>(name);

            if (asset)
            {
                if (asset.GetComponent<T>() == null)
                    throw new UnityException(string.Format("Object Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));

                // Instantiated with local placement under the parent, or under Boot when there is
                // none. It is activated in case the prefab was saved inactive, and renamed so the
                // clone suffix is dropped.
                comp = Instantiate(asset, parent != null ? parent : this.transform, worldPositionStays: false).GetComponent<T>();
                comp.gameObject.SetActive(true);
                comp.name = name;
            }
            else
            {
                GameObject go = new GameObject(name);
                go.transform.SetParent(parent != null ? parent : this.transform, false);
                comp = go.AddComponent<T>();
            }

            // The link is stored before Spawn(null) runs, so code running in Spawn can already
            // reach this object through Get.
            obj.link = comp;
            comp.Spawn(null);

            return comp;
        }

        private TypedPool LoadPool<T>(TypedPool pool, Type type, string name) where T : BaseObj
        {
            T comp;
            GameObject asset = Resources.Load<GameObject>(name);

            if (asset)
            {
                comp = asset.GetComponent<T>();
                if (comp == null)
                    throw new UnityException(string.Format("Pool Asset \"{0}\":\"{1}\" Does Not Contain Desired Component", type.Name, name));
            }
            else
            {
                // Without a prefab, T must be added to a new object, which cannot be done for an
                // abstract type, so abstract pools need an asset.
                if (type.IsAbstract)
                    throw new UnityException(string.Format("Abstractly Typed Pool \"{0}\":\"{1}\" Not Loaded", type.Name, name));

                // The fallback template is an inactive child named Original under the pool, so it
                // never acts in the scene itself.
                GameObject go = new GameObject("Original");
                go.transform.SetParent(pool.transform, false);
                go.SetActive(false);
                comp = go.AddComponent<T>();
            }

            pool.Init<T>(comp, name);
            return pool;
        }

        private GameObjectPool LoadPool(GameObjectPool pool, string name)
        {
            GameObject asset = Resources.Load<GameObject>(name);

            // Plain pools have no fallback template and always need the prefab.
            if (!asset)
                throw new UnityException(string.Format("Can't load Pool GameObject \"{0}\"", name));

            pool.Init(asset, name);
            return pool;
        }

        // Actions

        private bool IsStartScene()
        {
            return SceneManager.GetActiveScene().name == Constants.StartSceneName;
        }

        private void LoadStartScene()
        {
            SceneManager.LoadScene(Constants.StartSceneName);
        }

        /// <summary>
        /// The name and callback are stored in fields because the result arrives later, through the
        /// sceneLoaded event.
        /// </summary>
        private void LoadMapImpl(string name, Action<BaseMap> callback = null)
        {
            loadMapName = name;
            loadMapCallback = callback;

            // Map root names must equal their scene names, so this spots a scene that is already
            // loaded; the callback then runs at once without a reload.
            if (map != null && map.name == name)
            {
                DoLoadMapCallback();
                return;
            }

            if (map != null)
            {
                // First, unload old map
                CamMain.transform.SetParent(transform, false);
                // The camera was first moved back under Boot so it survives the unload and the
                // Single-mode switch, which destroys objects of the old scene.
                map.Unload();
                map = null;
            }

            // Subscribed before LoadScene. The handler removes itself once the matching scene
            // arrives, so each load is handled once.
            SceneManager.sceneLoaded += SceneManager_sceneLoaded;
            SceneManager.LoadScene(loadMapName, LoadSceneMode.Single);
        }

        private string loadMapName;
        private Action<BaseMap> loadMapCallback;

        /// <summary>
        /// Clears the pending fields before running anything, so a callback that starts another map
        /// load keeps its own name and callback. The camera goes to the map's CamSlot before
        /// execute (map.Load from the scene handler) runs, and the callback receives the map last.
        /// </summary>
        private void DoLoadMapCallback(Action execute = null)
        {
            // Unity's overloaded == makes this true once the Boot has been destroyed.
            if (this == null)
                return;

            var callback = this.loadMapCallback;
            this.loadMapCallback = null;
            this.loadMapName = null;

            if (map != null && CamMain != null)
                CamMain.transform.SetParent(map.CamSlot, false);

            if (execute != null)
                execute();

            if (callback != null)
                callback(map);
        }

        private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Other scene loads, such as the start scene, also raise sceneLoaded; only the scene
            // being waited for is handled.
            if (scene.name != loadMapName)
                return;

            SceneManager.sceneLoaded -= SceneManager_sceneLoaded;

            // Each active root must be an OcclusionArea, a Boot (which is destroyed) or the single
            // BaseMap named after the scene; any other active root throws. Inactive roots are
            // ignored.
            foreach (GameObject rootObj in scene.GetRootGameObjects())
            {
                if (rootObj.activeSelf)
                {
                    if (rootObj.GetComponent<OcclusionArea>())
                        continue;

                    else if (rootObj.GetComponent<Boot>())
                        Destroy(rootObj);

                    else if (rootObj.GetComponent<BaseMap>())
                    {
                        // map was cleared before the load, so a second BaseMap root in the same
                        // scene is caught here.
                        if (this.map != null)
                            throw new UnityException(string.Format("Duplicate Map Objects in Scene \"{0}\" :: \"{1}\" and \"{2}\"", scene.name, this.map.name, rootObj.name));

                        if (rootObj.name != loadMapName)
                            throw new UnityException(string.Format("Found Map Object \"{0}\" Different With Scene Name \"{1}\"", rootObj.name, scene.name));

                        this.map = rootObj.GetComponent<BaseMap>();
                    }

                    else
                        throw new UnityException(string.Format("Unknown Active Root Object \"{0}\" In Map Scene \"{1}\"", rootObj.name, scene.name));
                }
            }

            // A scene with no BaseMap root fails here, leaving map null and the callback unrun.
            if (this.map == null)
                throw new UnityException(string.Format("Map Object Not Found In Scene \"{0}\"", scene.name));

            // A MapLobby fills mapMenu and a MapBattle fills mapBattle; the field that does not
            // match stays null.
            mapMenu = this.map as MapLobby;
            mapBattle = this.map as MapBattle;
            DoLoadMapCallback(this.map.Load);
        }

        public void WaitFramesImpl(int frames, Action callback)
        {
            StartCoroutine(WaitFrameCoroutine(frames, callback));
        }

        private System.Collections.IEnumerator WaitFrameCoroutine(int frames, Action callback)
        {
            // With zero frames nothing is yielded, so the callback runs at once inside
            // StartCoroutine. With frames = 2, it runs after the end of the second frame.
            for (int waited = 0; waited < frames; waited++)
                yield return new WaitForEndOfFrame();

            if (callback != null)
                callback();
        }

        public Coroutine WaitTimeImpl(float time, Action callback)
        {
            return StartCoroutine(WaitTimeCoroutine(time, callback));
        }

        private System.Collections.IEnumerator WaitTimeCoroutine(float time, Action callback)
        {
            // Waits in scaled time, so a Time.timeScale of 0 holds the callback back indefinitely.
            yield return new WaitForSeconds(time);

            if (callback != null)
                callback();
        }

        /// <summary>
        /// Starts as an empty delegate so it can be invoked without a null check.
        /// </summary>
        public Action onUserAcceptTerms = () =>{};
    }
}
