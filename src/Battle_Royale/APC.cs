/*
 * An armored vehicle that the driving player aims with the camera, and that shares its turret
 * direction over Photon. On the client whose own character drives it, LateUpdate turns the turret
 * and the vehicle's forward to the camera's forward each frame. OnPhotonSerializeView writes that
 * turret direction after the base vehicle data, and other clients read it back in the same order.
 * Firing plays sound and a muzzle effect locally, then sends an RPC so that other clients play
 * only the effect.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class APC : BaseVehicle
    {
        public override bool IsShowReticle { get { return true; } }

        [SerializeField]
        private ParticleSystem _gunFire;

        [SerializeField]
        private Transform _turret;

        [SerializeField]
        private Transform _gun;

        [SerializeField]
        private AudioClip _clip;
        [SerializeField]
        private AudioSource _source;

        [SerializeField]
        private float _speedCoeff = 1f;

        public override ICameraConfig GetConfig()
        {
            return Boot.CameraTankConfig;
        }

        public override Vector3 GunPosition { get { return _gun.position; } }
        public override Vector3 GunForward { get { return _gun.forward; } }
        public override bool CanShot { get { return true; } }
        public override Vector3 TurretForward { get { return _turret.forward; } }

        private void LateUpdate()
        {
            // All five checks must hold: this character's active vehicle is this one, and the
            // local player's character is this character. Only the driver's own client aims the
            // turret from the camera.
            if (Character != null
                && Character.ActiveVehicle != null
                && Character.ActiveVehicle.ViewId == ViewId
                && Boot.NetGame.SelfPlayer != null
                && Boot.NetGame.SelfPlayer.Character == Character)
            {
                _turret.forward = Boot.CommonCamera.Forward;
                Forward = Boot.CommonCamera.Forward;
            }
        }

        public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (Character != null)
            {
                // PhotonStream reads values in the order they were written, so the turret vector
                // must stay after the base data on both sides. With no Character, nothing is
                // written or read.
                base.OnPhotonSerializeView(stream, info);

                if (stream.isWriting)
                {
                    stream.SendNext(_turret.forward);
                }
                else
                {
                    _turret.forward = (Vector3)stream.ReceiveNext();
                }
            }
        }

        public override void SetWeapon()
        {
            Character.Weapon.SetWeapon("APC");
        }

        public override void DoFire()
        {
            _source.PlayOneShot(_clip);
            _gunFire.Play();
            // Others excludes the sender, which already played the effect just above, so the
            // effect is not played twice.
            photonView.RPC("DoFireRPC", PhotonTargets.Others);
        }

        [PunRPC]
        private void DoFireRPC()
        {
            _gunFire.Play();
        }
    }
}
