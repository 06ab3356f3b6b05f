/*
 * Inspector-serialized tuning for bots, plus helpers that roll a bot's identity and choose its
 * target. GenerateSpecialValues draws one random entry from names and one from weaponSets, and
 * takes a random skin id from game data. TargetByPriority ranks characters above every other
 * target type and then prefers the nearest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class BotSystemData
    {
        [Serializable]
        public class WeaponCell
        {
            public string Name;
            public int Ammo;
        }

        [Serializable]
        public class WeaponSet
        {
            public List<WeaponCell> Cells;
        }

        public class BotSpecialValues
        {
            public string Name;
            public int Skin;
            public WeaponSet WeaponSet;
        }

        public int botFakeViewIdOffset;
        public float targetsRefreshRate;
        public float botFov;
        public float botAccurancy;
        public float botViewDistance;
        public float botAwarenessDistance;
        public float botCarViewDistane;
        public float botCarAwarenessDistance;
        public float shootingCharMinDistance;
        public float shootingCarMinDistance;
        public float newTargetToZoneMinDist;
        public float minTimeToEquip;
        public float maxTimeToEquip;
        public LayerMask layersToShoot;
        public List<string> names;
        public List<WeaponSet> weaponSets;

        public BotSpecialValues GenerateSpecialValues()
        {
            return new BotSpecialValues
            {
                Name = names.RandomElement(),
                Skin = Boot.Data.Game.GetRandomExtendedSkinId(),
                WeaponSet = weaponSets.RandomElement()
            };
        }

        public ITarget TargetByPriority(List<ITarget> targets, Character character)
        {
            var position = character.transform.position;
            // Ordering by the bool puts characters first, because false sorts before true. Ties
            // are broken by ascending Utils.PlaneDistSquared from the character, so a character 10
            // units away still beats a vehicle 2 units away. First throws on an empty list, so at
            // least one target must be passed.
            return targets.OrderBy(t => t.Type != TargetType.Character)
                .ThenBy(t => Utils.PlaneDistSquared(position, t.transform.position))
                .First();
        }
    }
}
