/*
 * Serializable pair of a prefab and how many copies of it to spawn.
 */
using System;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.MapItemSpawn
{
    [Serializable]
    public class MapItemSpawnData
    {
        public GameObject prefab;
        public int amountToSpawn;
    }
}
