/*
 * Holds the serialized list of map settings and copies one map's helicopter and zone values into a
 * Boot.StartDesc. Initialize must run first: it indexes the maps by name and picks the default map
 * that FillDefaultMap reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class MapData
    {
        public bool isDefaultMap;
        public string name = string.Empty;
        public int zoneSpawn = 50;
        public int zoneRadius = 900;
        public int zoneUpSpeedRadius = 200;
        public int zoneUpSpeed = 6;
        public int zoneSpeed = 4;
        public int heliHeight = 100;
        public int heliSpeed = 100;
    }

    public class MapsConfig : ScriptableObject, IMapsConfig
    {
        private Dictionary<string, MapData> _data = new Dictionary<string, MapData>();

        [SerializeField]
        private MapData[] _maps;

        private MapData _defaultMap;

        public void FillDefaultMap(Boot.StartDesc desc) {
            FillDesc(desc, _defaultMap);
        }

        public void FillMap(Boot.StartDesc desc, int index)
        {
            FillDesc(desc, _maps[index]);
        }

        private void FillDesc(Boot.StartDesc desc,MapData map) {
            desc.heliHeight = map.heliHeight;
            desc.heliSpeed = map.heliSpeed;
            desc.mapBattleName = map.name;
            desc.zoneRadius = map.zoneRadius;
            desc.zoneSpawn = map.zoneSpawn;
            desc.zoneSpeed = map.zoneSpeed;
            desc.zoneUpSpeed = map.zoneUpSpeed;
            desc.zoneUpSpeedRadius = map.zoneUpSpeedRadius;   
        }

        /// <summary>
        /// Duplicate map names make Dictionary.Add throw, and so does a second call on the same
        /// instance. If several maps are flagged default, the last one wins; if none is,
        /// _defaultMap stays null.
        /// </summary>
        public void Initialize()
        {
            foreach(var map in _maps)
            {
                _data.Add(map.name,map);
                if (map.isDefaultMap)
                {
                    _defaultMap = map;
                }
            }
        }

    }
}
