/*
 * Serializable bundle of a weapon's presentation assets and placement values, editable in the
 * Unity inspector; WeaponsData hands each one to a WeaponData by index.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class WeaponView
    {
        public Sprite icon;
        public AnimWeapon animation;
        public AnimMelee meleeAnimation;
        public AudioClip shotSound;
        public AudioClip reloadSound;
        public AudioClip switchSound;
        public AudioClip noAmmoSound;
        public GameObject prefab;
        public Vector3 offset;
        public Vector3 rotation;
        public bool hasSniperAim;
    }
}
