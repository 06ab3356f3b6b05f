/*
 * Drives a muzzle-flash particle system. Show starts it and Hide stops it, while Lock blocks new
 * playback. _fire records the requested state even when playback is blocked.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class GunFlash
    {
        private ParticleSystem _flash;
        private UIBattle _battle;
        private bool _lock;
        private bool _fire;

        public void Init()
        {
            _battle = Boot.Get<UIBattle>();
        }

        public void SetFlash(ParticleSystem flash)
        {
            _flash = flash;
        }

        public void Show()
        {
            // Set before the early return, so the fire request is recorded even with no flash
            // assigned or while locked.
            _fire = true;
            if (_flash == null
                || _lock)
                return;

            _flash.Play();
        }

        public void Hide()
        {
            _fire = false;
            if (_flash != null)
            {
                _flash.Stop();
            }
        }

        public void Lock(bool val)
        {
            Debug.Log("Lock : " + val.ToString());
            _lock = val;
        }
    }
}
