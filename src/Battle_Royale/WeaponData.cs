/*
 * Weapon stats read from JSON with Newtonsoft. Enum fields are stored as their names. The scene
 * view is attached later through SetView and kept out of JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace Battle_Royale
{
    [System.Serializable]
    public class WeaponData 
    {
        public string name;
        [JsonIgnore]
        public WeaponView View => view;
        private WeaponView view;
        
        [JsonConverter(typeof(StringEnumConverter))]
        public SlotType slot;
        [JsonConverter(typeof(StringEnumConverter))]
        public WeaponMode mode;
        public float meleeAngle;
        public float damage;
        public int maxAmmo;
        public int clip;
        public float reloadTime;
        public float shotTime;
        public float shotDelay;
        public int shotNum;
        public float dispersion;
        public float effectiveRange;
        public float maxRange;
        public bool isExplosion;
        public int weaponID;
        /// <summary>
        /// Initialized to true, so JSON that omits hasFlush leaves it true.
        /// </summary>
        public bool hasFlush = true;
        
        public void SetView(WeaponView _view)
        {
            view = _view;
        }
    }
}
