/*
 * Weapon model component. Setup applies the inspector's offset, scale and Euler rotation to the
 * local transform, relative to the parent.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class WeaponPrefab : BaseObj
    {
        [SerializeField]
        private int weaponID;
        public ParticleSystem gunFlash;
        public Vector3 scale = Vector3.one;
        public Vector3 positionOffset;
        public Vector3 rotation;
        public void Setup()
        {
            transform.localPosition = positionOffset;
            transform.localScale = scale;
            transform.localRotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        }
    }
}
