/*
 * Networked vehicle that holds at most one character. Getting in and out is done by RPCs sent to
 * all clients, so every client sets the occupant and switches the BaseVehicleController physics.
 * Only the occupant's owner sets up its own character, weapon and battle event. Damage aimed at
 * the vehicle goes to its occupant, and collisions while moving ram targets with a cooldown for
 * each target. Position and rotation are synced through the Photon stream. Start spawns a UIGetIn
 * panel, and OnDestroy releases it.
 */
using System;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Battle;
using Assets.Battle_Royale.Scripts.Weapon;
using Extensions;
using UnityEngine;

namespace Battle_Royale
{
    public abstract class BaseVehicle : PhotonObj, IVehicle, ITarget, IDamageable, IPunObservable
    {
        [SerializeField]
        private VehicleType _vehicleType;
        [SerializeField]
        private Transform _getOutPos;
        [SerializeField]
        private Transform _uiPos;
        [SerializeField]
        private int _hitDamage = 50;
        [SerializeField]
        private float _hitTimeout = 1f;

        protected BaseVehicleController controller;
        /// <summary>
        /// Maps each target view id to the network time before which further ram hits on that
        /// target are ignored.
        /// </summary>
        protected Dictionary<int, double> timeouts = new Dictionary<int, double>();
        private UIGetIn _uiGetIn;

        public event Action<IVehicle> OnStateChanged;
        public event EventHandler InVehicle;
        public event EventHandler OutVehicle;

        public Character Character { get; private set; }
        public Vector3 Forward { get; protected set; }

        public VehicleType VehicleType => _vehicleType;
        public int ViewId => photonView.viewID;
        public Transform Transform => transform;
        public Transform GetOutPos => _getOutPos;
        public Transform UIPos => _uiPos;
        public UIGetIn UIGetIn => _uiGetIn;
        public bool HasChar => Character != null;
        public bool LackChar => Character == null;
        public TargetType Type => TargetType.Boss;
        /// <summary>
        /// An empty vehicle counts as dead.
        /// </summary>
        public bool IsDead => LackChar || Character.IsDead;
        public Vector3 AimPoint => transform.position + Vector3.up;

        public virtual bool IsShowReticle => false;
        public virtual bool CanShot => false;
        public virtual Vector3 GunPosition => transform.position;
        public virtual Vector3 GunForward => transform.forward;
        public virtual Vector3 TurretForward => transform.forward;

        public virtual ICameraConfig GetConfig()
        {
            return Boot.CameraCarConfig;
        }

        public virtual void SetWeapon()
        {
        }

        public virtual void DoFire()
        {
        }

        private void Awake()
        {
            photonView = GetComponent<PhotonView>();
            // The controller sits on the same object and is switched on every get-in and get-out.
            controller = GetComponent<BaseVehicleController>();
        }

        private void Start()
        {
            _uiGetIn = Boot.Spawn<UIGetIn>(Boot.UIRoot.transform);
            _uiGetIn.SetVehicle(this);
        }

        private void OnDestroy()
        {
            if (_uiGetIn != null)
            {
                _uiGetIn.SetVehicle(null);
                _uiGetIn.Despawn();
            }
        }

        private void FixedUpdate()
        {
            if (HasChar && Character.IsMine)
            {
                // Keeps the owner's character at the vehicle's position each physics step so it
                // travels along; rotation is not copied.
                Character.transform.position = transform.position;
            }
        }

        public void GetIn()
        {
            var self = Boot.NetGame.SelfPlayer;
            // Only the local player's living character can ask for a seat, and only in an empty
            // vehicle.
            if (HasChar || self == null || self.Character == null || self.Character.IsDead)
            {
                return;
            }
            photonView.RPC(nameof(RpcGetIn), PhotonTargets.All, self.Character.ViewId);
        }

        public void GetOut()
        {
            if (LackChar)
            {
                return;
            }
            photonView.RPC(nameof(RpcGetOut), PhotonTargets.All);
        }

        public void Reset()
        {
            if (_uiGetIn != null)
            {
                _uiGetIn.SetEnabled(false);
            }
        }

        [PunRPC]
        private void RpcGetIn(int characterViewId)
        {
            var view = PhotonView.Find(characterViewId);
            // Checked again on receipt: when two get-in requests cross, on each client the first
            // to arrive takes the seat and later ones are dropped.
            if (HasChar || view == null)
            {
                return;
            }

            Character = view.GetComponent<Character>();
            // Runs on every client, so each one makes the vehicle's rigidbody non-kinematic.
            controller.InVehicleAll();
            // Only the character's owner takes control, gets the vehicle weapon and raises
            // UseVehicle, the event that VehicleUseListener counts.
            if (Character.IsMine)
            {
                Character.OnGetInVehicle(this);
                SetWeapon();
                Character.Player.HandleEvent(BattleEvent.UseVehicle);
            }
            InVehicle.SafeRaise(this);
            OnStateChanged?.Invoke(this);
        }

        [PunRPC]
        private void RpcGetOut()
        {
            if (LackChar)
            {
                return;
            }

            var character = Character;
            // Cleared before the callbacks so they already see an empty vehicle.
            Character = null;
            // The owner leaves only if its character still has this vehicle as active; a vehicle
            // that can shoot removes its weapon from the slot first.
            if (character.IsMine && character.InCar && character.ActiveVehicle == (IVehicle)this)
            {
                if (CanShot)
                {
                    character.Weapon.RemoveWeaponFromSlot();
                }
                character.OnGetOutCar(this);
            }
            controller.OutVehicleAll();
            OutVehicle.SafeRaise(this);
            OnStateChanged?.Invoke(this);
        }

        public bool CanBeDamaged(IAttacker attacker)
        {
            return HasChar && attacker != null && attacker.ViewId != Character.ViewId && Character.CanBeAttacked(attacker);
        }

        public void TakeDamage(IAttacker attacker, int damage)
        {
            // Same as BodyPart: bots apply damage directly, and others go through the network
            // call, never as a headshot.
            if (attacker.IsBot)
                Character.TakeDamage(attacker, damage);
            else
                Character.NetTakeDamage(attacker, damage, false);
        }

        protected virtual void OnCollisionEnter(Collision collision)
        {
            if (controller == null || !controller.IsMove)
            {
                return;
            }

            // Excludes the occupant's own view id, or uses -1 when the vehicle is empty.
            ITarget target = Utils.FindTarget(LackChar ? -1 : Character.ViewId, collision.collider);
            if (target == null)
            {
                return;
            }

            double maxTimeout;
            // A target not yet in the map gives 0, so the first hit on it is not blocked.
            timeouts.TryGetValue(target.ViewId, out maxTimeout);
            if (maxTimeout > PhotonNetwork.time)
            {
                return;
            }

            NetCarHit(target);
        }

        protected void NetCarHit(ITarget target)
        {
            // Recorded on every client before the ownership check, so each client blocks repeat
            // hits: with a 1 second timeout, a hit at time 100 blocks that target until 101.
            timeouts[target.ViewId] = PhotonNetwork.time + _hitTimeout;
            // Only the occupant's owner deals damage; an empty vehicle or a dead target only sets
            // the cooldown.
            if (LackChar || !Character.IsMine || target.IsDead)
            {
                return;
            }

            var character = target as Character;
            var damageable = target as IDamageable;
            // Characters take network damage after their own attack check; other damageable
            // targets are damaged directly.
            if (character != null)
            {
                if (character.CanBeAttacked(Character))
                    character.NetTakeDamage(Character, _hitDamage, false);
            }
            else if (damageable != null && damageable.CanBeDamaged(Character))
            {
                damageable.TakeDamage(Character, _hitDamage);
            }
        }

        public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            // Reads must follow the write order: position, then rotation.
            if (stream.isWriting)
            {
                stream.SendNext(transform.position);
                stream.SendNext(transform.rotation);
            }
            else
            {
                transform.position = (Vector3)stream.ReceiveNext();
                transform.rotation = (Quaternion)stream.ReceiveNext();
            }
        }
    }
}
