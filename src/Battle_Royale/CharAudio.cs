/*
 * Plays a character's weapon sounds through one audio source. InitWeapon stores the clips, and
 * each play uses PlayOneShot, so a sound can overlap one already playing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class CharAudio : MonoBehaviour
    {
        [SerializeField] private AudioSource source;

        private AudioClip shotSound;
        private AudioClip reloadSound;
        private AudioClip switchSound;

        public void Init(List<AudioClip> steps, AudioClip jump, AudioClip ground)
        {
        }

        public void InitWeapon(AudioClip shot, AudioClip reload, AudioClip switchClip, AudioClip noAmmo)
        {
            shotSound = shot;
            reloadSound = reload;
            switchSound = switchClip;
        }

        public void PlaySwitchWeaponAudio()
        {
            Play(switchSound);
        }

        public void PlayShotAudio()
        {
            Play(shotSound);
        }

        public void PlayReloadAudio()
        {
            Play(reloadSound);
        }

        private void Play(AudioClip clip)
        {
            // Calls made before InitWeapon, or with the source missing or disabled, play nothing
            // instead of failing.
            if (clip != null && source != null && source.isActiveAndEnabled)
                source.PlayOneShot(clip);
        }
    }
}
