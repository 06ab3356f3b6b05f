/*
 * Tank vehicle built on the shared vehicle base. It turns its turret toward the camera for the
 * local driver and sends the turret direction over the Photon stream after the base state. It lets
 * rammed bosses take a hit only once their timeout has passed. Firing is shown on every client
 * through an RPC. It also supplies the tank camera config and a weapon key.
 */
using Battle_Royale.Interfaces;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Танк
    /// </summary>
    public class Tank : BaseVehicle
    {
        [SerializeField]
        private float _speedCoeff = 1f;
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

        public override bool IsShowReticle => true;
        public override ICameraConfig GetConfig()
        {
            return Boot.CameraTankConfig;
        }

        public override Vector3 GunPosition => _gun.position;

        public override Vector3 GunForward => _gun.forward;

        public override bool CanShot => true;

        public override Vector3 TurretForward => _turret.forward;

        /// <summary>
        /// The turret follows the camera only when this vehicle is the character's active vehicle
        /// and that character belongs to the local player; remote copies get their turret direction
        /// from the stream.
        /// </summary>
        private void LateUpdate()
        {
            if (Character != null &&
                Character.ActiveVehicle != null &&
                Character.ActiveVehicle.ViewId == ViewId &&
                Boot.NetGame.SelfPlayer != null &&
                Boot.NetGame.SelfPlayer.Character == Character)
            {
                _turret.forward = Boot.CommonCamera.Forward;
                Forward = Boot.CommonCamera.Forward;
            }
        }

        /// <summary>
        /// The turret direction is written and read right after the base data, so both sides must
        /// keep this order. Nothing is sent or read while no character is assigned.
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
        /// "Tank" is the key the character's weapon component uses to pick its configuration.
        /// </summary>
        public override void SetWeapon()
        {
            Character.Weapon.SetWeapon("Tank");
        }

        /// <summary>
        /// A ram counts only while the controller reports the tank as moving and the collider
        /// belongs to a boss target. The tank's own character ViewId, or -1 when there is no
        /// character, is passed to FindTarget. The per-target timeout comes from the `timeouts`
        /// map; an absent entry leaves it at 0, so a first hit always gets through. A hit is sent
        /// only once PhotonNetwork.time has passed the stored value.
        /// </summary>
        protected override void OnCollisionEnter(Collision collision)
        {
            if (controller == null)
            {
                return;
            }

            if (!controller.IsMove)
            {
                return;
            }

            ITarget target = Utils.FindTarget(LackChar ? -1 : Character.ViewId, collision.collider);

            if (target == null)
            {
                return;
            }

            if (target.Type != TargetType.Boss)
            {
                return;
            }

            double maxTimeout = 0d;
            timeouts.TryGetValue(target.ViewId, out maxTimeout);
            if (maxTimeout > PhotonNetwork.time)
            {
                return;
            }

            NetCarHit(target);
        }

        /// <summary>
        /// The RPC goes to All, the sender included, so the local shot sound and muzzle flash also
        /// play through DoFireRPC.
        /// </summary>
        public override void DoFire()
        {
            photonView.RPC(nameof(DoFireRPC), PhotonTargets.All);
        }

        [PunRPC]
        private void DoFireRPC()
        {
            _source.PlayOneShot(_clip);
            _gunFire.Play();
        }
    }
}
