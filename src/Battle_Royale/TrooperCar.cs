/*
 * Armed jeep vehicle on the shared vehicle base. The owner's camera aims its turret, and the
 * turret direction is synced through the Photon stream after the base state. When firing, sound
 * and muzzle flash play locally at once, while other clients get only the flash through an RPC.
 */
using Battle_Royale.Interfaces;
using UnityEngine;

namespace Battle_Royale
{
    public class TrooperCar : BaseVehicle
    {
        [SerializeField]
        private Transform _turret;
        [SerializeField]
        private Transform _gun;
        [SerializeField]
        private ParticleSystem _gunFire;
        [SerializeField]
        private AudioClip _clip;
        [SerializeField]
        private AudioSource _source;

        public override bool IsShowReticle => true;
        public override ICameraConfig GetConfig()
        {
            return Boot.CameraTrooperCarConfig;
        }

        public override Vector3 GunPosition => _gun.position;

        public override Vector3 GunForward => _gun.forward;

        public override bool CanShot => true;

        public override void SetWeapon()
        {
            // "JeepMachineGun" is the key the character's weapon component uses to pick its
            // configuration.
            Character.Weapon.SetWeapon("JeepMachineGun");
        }

        /// <summary>
        /// Unlike the tank, this checks only that the character is locally owned, not that this is
        /// the character's active vehicle.
        /// </summary>
        private void LateUpdate()
        {
            if (Character != null && Character.IsMine)
            {
                _turret.forward = Boot.CommonCamera.Forward;
                Forward = Boot.CommonCamera.Forward;
            }
        }

        /// <summary>
        /// The turret direction goes straight after the base data, and the reader takes it in that
        /// same order; both skip it while no character is assigned.
        /// </summary>
        public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (Character != null)
            {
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

        /// <summary>
        /// The shooter plays the effects directly and sends the RPC to Others only, so the shot
        /// isn't played twice on the firing client.
        /// </summary>
        public override void DoFire()
        {
            _source.PlayOneShot(_clip);
            _gunFire.Play();
            photonView.RPC(nameof(DoFireRPC), PhotonTargets.Others);
        }

        /// <summary>
        /// Remote clients play only the muzzle flash here; the shot sound is not played on their
        /// side.
        /// </summary>
        [PunRPC]
        private void DoFireRPC()
        {
            _gunFire.Play();
        }
    }
}
