/*
 * Holds the game's tuning values and serves as the lookup point for skins, emoji and hit effects.
 * Init must run before the lookups. It loads the skin and emoji configs from Resources and
 * pre-spawns every skin prefab and effect. It also checks the start profile and start player
 * against those configs and the weapon data, throwing UnityException at the first mismatch, and
 * builds the achievement table. Afterwards GetSkin and GetEmodji search the base map and then the
 * extended map, and the Spawn methods place a randomly chosen effect at a hit point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Battle_Royale.Scripts.GameData;
using Assets.Battle_Royale.Scripts.Player;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Battle_Royale
{
    public class GameData : BaseObj
    {
        /// <summary>
        /// Each map is keyed by item id and stays empty until Init replaces it with the
        /// dictionaries from the loaded config.
        /// </summary>
        private Dictionary<int, EmodjiData> emodjiMap = new Dictionary<int, EmodjiData>();
        private Dictionary<int, EmodjiData> emodjiExtendedMap = new Dictionary<int, EmodjiData>();
        private Dictionary<int, SkinData> skinMap = new Dictionary<int, SkinData>();
        private Dictionary<int, SkinData> skinExtendedMap = new Dictionary<int, SkinData>();

        /// <summary>
        /// Null until Init loads it from Resources.
        /// </summary>
        public SkinsConfig SkinsConfig { get; private set; }
        public EmodjiConfig EmodjiConfig { get; private set; }

        public int killReward;
        public List<int> placeReward;
        public int radioPrice;
        public List<string> fleshEffects;
        public List<string> impactEffects;
        public List<string> explosionEffects;
        public List<int> defaultSlots;
        public List<int> slotPrices;
        public List<ObscuredInt> slotUpgradeWeaponsPrices;
        public List<ObscuredInt> slotUpgradeVehiclesPrices;
        public List<DailyReward> dailyRewards;
        public ProfileData startProfile;
        public PlayerData startPlayer;
        public int jacketMaxHP = 1000;
        public int adRewardMultiplier = 2;
        public int adRewardMoney = 10;
        public List<RadioDropData> radioDrop;
        public BotSystemData botSystem;
        public float enemyBarTime = 1f;
        public float enemyBarBias = .5f;
        public int specialOfferInAppId = -1;

        public List<AchievementData> killAchievementSteps;
        public List<AchievementData> winsAchievementSteps;
        public List<AchievementData> roundsAchievementSteps;
        /// <summary>
        /// Built in Init from the three step lists, so it is null before Init has run.
        /// </summary>
        public Dictionary<AchievementType, List<AchievementData>> AchievementsData;

        public AnimationClip illuminatorAnimation;

        /// <summary>
        /// Optional per-body-part multipliers that GetDamageCoefficient reads.
        /// </summary>
        [SerializeField] 
        private BodyPartDamageCoefficient[] _bodyPartDamageCoefficients;

        /// <summary>
        /// The base map is checked first, so an id found in both maps returns the base entry. An id
        /// found in neither returns null.
        /// </summary>
        public SkinData GetSkin(int id)
        {
            if (skinMap.ContainsKey(id))
                return skinMap[id];
            else if (skinExtendedMap.ContainsKey(id))
                return skinExtendedMap[id];

            return null;
        }

        /// <summary>
        /// Same lookup order as GetSkin: the base emoji map, then the extended one, then null.
        /// </summary>
        public EmodjiData GetEmodji(int id)
        {
            if (emodjiMap.ContainsKey(id))
                return emodjiMap[id];
            else if (emodjiExtendedMap.ContainsKey(id))
                return emodjiExtendedMap[id];

            return null;
        }

        /// <summary>
        /// Relies on SkinsConfig, which is only assigned in Init.
        /// </summary>
        public int GetRandomExtendedSkinId()
        {
            return SkinsConfig.GetRandomExtendedItemId();
        }

        /// <summary>
        /// Random.Range with integers excludes the upper bound, so every index from 0 to Count-1
        /// can come up. An empty list makes the index lookup throw.
        /// </summary>
        public string GetRandomFleshEffect()
        {
            return fleshEffects[UnityEngine.Random.Range(0, fleshEffects.Count)];
        }

        public string GetRandomImpactEffect()
        {
            return impactEffects[UnityEngine.Random.Range(0, impactEffects.Count)];
        }

        public string GetRandomExplosionEffect()
        {
            return explosionEffects[UnityEngine.Random.Range(0, explosionEffects.Count)];
        }

        /// <summary>
        /// Effects are skipped on devices reporting 1024 MB of memory or less. The effect's forward
        /// axis is turned to the surface normal.
        /// </summary>
        public void SpawnFlesh(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024) 
                Boot.Spawn<BaseEffect>(GetRandomFleshEffect()).transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
        }

        public void SpawnImpact(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
                Boot.Spawn<BaseEffect>(GetRandomImpactEffect()).transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
        }

        public void SpawnExplosion(Vector3 pos, Vector3 normal)
        {
            if (SystemInfo.systemMemorySize > 1024)
                Boot.Spawn<BaseEffect>(GetRandomExplosionEffect()).transform.SetPositionAndRotation(pos, Quaternion.LookRotation(normal));
        }

        /// <summary>
        /// The skins are loaded before the validation because the default-skin and start-skin
        /// checks read skinMap. Both checks use only the base map, so a skin that exists only in
        /// the extended map fails them.
        /// </summary>
        public void Init(WeaponsData weapons)
        {
            SkinsConfig = Resources.Load<SkinsConfig>("configs/SkinsConfig");
            skinMap = SkinsConfig.GetItemsDictionary();
            skinExtendedMap = SkinsConfig.GetExtendedItemsDictionary();
            foreach (var pair in skinMap)
            {
                Boot.PreSpawn(pair.Value.prefab);
            }
            foreach (var pair in skinExtendedMap)
            {
                Boot.PreSpawn(pair.Value.prefab);
            }

            EmodjiConfig = Resources.Load<EmodjiConfig>("configs/EmodjiConfig");
            emodjiMap = EmodjiConfig.GetItemsDictionary();
            emodjiExtendedMap = EmodjiConfig.GetExtendedItemsDictionary();

            if (!skinMap.ContainsKey(SkinsConfig.defaultSkin))
                throw new UnityException($"Default Skin \"{SkinsConfig.defaultSkin}\" Not Found");

            if (!skinMap.ContainsKey(startProfile.skin))
                throw new UnityException($"Start Data Skin \"{startProfile.skin}\" Not Found");

            if (startPlayer.maxHealth <= 0)
                throw new UnityException($"Start Player Health \"{startPlayer.maxHealth}\" Must Be Greater Than 0");

            // The start player needs exactly one slot per SlotType value below MaxType.
            if (startPlayer.slots.Count != (int)SlotType.MaxType)
                throw new UnityException($"Start Player Slots \"{startPlayer.slots.Count}\" Must Be Equal \"{(int)SlotType.MaxType}\"");

            // The slot at index i must have type (SlotType)i and a name equal to that enum name.
            // For example, slot 0 must be typed (SlotType)0 and named after it.
            for (int i = 0; i < startPlayer.slots.Count; i++)
            {
                var slot = startPlayer.slots[i];
                if (slot.name != slot.type.ToString())
                    throw new UnityException($"Invalid Start Player Slot Name \"{slot.name}\" Expected \"{slot.type}\"");
                if ((int)slot.type != i)
                    throw new UnityException($"Invalid Start Player Slot Type \"{slot.type}\" Expected \"{(SlotType)i}\"");
                // A slot's weapon must exist in the weapon data and must be meant for that same
                // slot type.
                if (slot.HasWeapon)
                {
                    if(!weapons.HasWeapon(slot.weapon))
                        throw new UnityException($"Start Slot Weapon \"{slot.weapon}\" For Not Found For Slot \"{slot.type}\"");

                    var weaponData = weapons.GetWeapon(slot.weapon);
                    if(weaponData.slot != slot.type)
                        throw new UnityException($"Invalid Start Weapon \"{weaponData.name}\" For Slot \"{slot.type}\"");
                }
            }

            // The collection initializer stores references to the serialized lists themselves, so
            // later edits to a step list show up through this dictionary.
            AchievementsData = new Dictionary<AchievementType, List<AchievementData>>
            {
                {AchievementType.Kills, killAchievementSteps},
                {AchievementType.Wins, winsAchievementSteps},
                {AchievementType.Rounds, roundsAchievementSteps}
            };

            // Pre-spawning every named effect ahead of time lets the Spawn methods request any of
            // them later.
            foreach (var fleshEffect in fleshEffects)
            {
                Boot.PreSpawn<BaseEffect>(fleshEffect);
            }

            foreach (var impactEffect in impactEffects)
            {
                Boot.PreSpawn<BaseEffect>(impactEffect);
            }

            foreach (var explosionEffect in explosionEffects)
            {
                Boot.PreSpawn<BaseEffect>(explosionEffect);
            }

            inited = true;
        }

        public string facebookUrl;
        public string vkUrl;
        private bool inited = false;
        
        /// <summary>
        /// Returns 1 when no coefficient array is set or the body part has no entry. With duplicate
        /// entries, the first match wins. Example: an entry with coefficient 2 for a body part
        /// doubles its multiplier.
        /// </summary>
        public float GetDamageCoefficient(BodyPartType bodyPart)
        {
            if (_bodyPartDamageCoefficients == null)
                return 1;

            var bodyPartDamageCoefficient =
                _bodyPartDamageCoefficients.FirstOrDefault(a => a.bodyPart == bodyPart);
            if (bodyPartDamageCoefficient == null)
                return 1;

            return bodyPartDamageCoefficient.damageCoefficient;
        }
    }
}
