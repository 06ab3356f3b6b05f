/*
 * Drives a computer-controlled player through a state machine whose per-frame work runs only on
 * the Photon master client. The bot wanders the lobby, rides and drops from the helicopter, roams
 * to map points and attacks. Each frame Update refreshes targets on a timer, turns the skin, runs
 * the handler for the current BotState, re-equips when ammo runs out, and passes movement and
 * combat flags to the character. SetState applies entry side effects such as new NavMeshAgent
 * destinations. StartFire and StopFire only toggle the FireTriggered flag, and HittingTarget rolls
 * accuracy, both for other code to read.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Weapon;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SocialPlatforms;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Battle_Royale
{
    public class BotPlayer : Player
    {
        /// <summary>
        /// Taken from the character in SetChar. It is switched on and off as the bot changes state,
        /// and it has to be on a NavMesh before any destination is set.
        /// </summary>
        private NavMeshAgent         _agent;
        /// <summary>
        /// Starts as the shared null condition until OnSpawn attaches a real one on the master
        /// client. UpdateTargetCoroutine is what reads it.
        /// </summary>
        private IBotUpdateCondition  _botUpdateCondition = NullBotUpdateCondition.Instance;
        private YieldInstruction     _waitInstruction    = new WaitForSeconds(1);
        private YieldInstruction     _waitOneInstruction = new WaitForSeconds(1);
        private Helicopter           _heli;
        private int                  _kills;
        [SerializeField, ShowOnly] private BotState      _state;
        /// <summary>
        /// What the agent steers toward: a lobby waypoint, a landing point, a map point, an
        /// attacker, or the enemy picked in UpdateTarget.
        /// </summary>
        [SerializeField, ShowOnly] private Transform     _target;
        /// <summary>
        /// The picked enemy as an ITarget; its Type chooses the stopping distance in
        /// UpdateAttackState. It is set together with _target and cleared to null when the bot goes
        /// back to roaming.
        /// </summary>
        [SerializeField, ShowOnly] private ITarget       _targetData;
        /// <summary>
        /// Makes UpdataHeliState schedule the drop once per ride; entering Heli resets it.
        /// </summary>
        [SerializeField, ShowOnly] private bool          _readyToLaunch;
        private BotSystemData.BotSpecialValues           _specialValues;
        private List<ITarget>          _visibleTargets;
        private Coroutine              _updateCoroutine;
        /// <summary>
        /// Written by EquipHighestAvailableSlot when it finds a usable slot while a weapon is
        /// already held; in that case the slot is recorded here rather than switched to.
        /// </summary>
        private SlotType               _selectedSlot = SlotType.Unknown;
        private bool                   _fire;
        /// <summary>
        /// Countdown in seconds. A target scan runs when it reaches zero, and the countdown then
        /// restarts at targetsRefreshRate.
        /// </summary>
        private float                  _targetsRefreshTimer;
        /// <summary>
        /// Countdown in seconds used by SetLobbyWaypointTarget between waypoint rolls.
        /// </summary>
        private float                  _lobbyChangeTartgetWait;

        public override bool IsSelf                    { get { return false; } }
        public          int  Kills                     { get { return _kills; } }
        public override BotState BotState              { get { return _state; } }
        public BotSystemData.BotSpecialValues SpecialValues { get { return _specialValues; } }

        private BotSystemData _config                       { get { return Boot.Data.Game.botSystem; } }
        public override string PlayerName                   { get { return _specialValues.Name; } }
        /// <summary>
        /// With no character the position reads as the origin and writes are dropped.
        /// </summary>
        private Vector3 _position
        {
            get
            {
                if (_character != null)
                    return _character.transform.position;
                return Vector3.zero;
            }
            set
            {
                if (_character != null)
                    _character.transform.position = value;
            }
        }
        private Quaternion _rotation
        {
            get
            {
                if (_character != null)
                    return _character.transform.rotation;
                return Quaternion.identity;
            }
            set
            {
                if (_character != null)
                    _character.transform.rotation = value;
            }
        }

        /// <summary>
        /// Requires a non-empty weapon name, not just a weapon object.
        /// </summary>
        public bool    HasWeapon     { get { return _character.Weapon != null && _character.Weapon.CurrentWeapon != null && !string.IsNullOrEmpty(_character.Weapon.CurrentWeapon.name); } }
        public bool    IsMelee       { get { return HasWeapon && _character.Weapon.CurrentWeapon.mode == WeaponMode.Melee; } }
        /// <summary>
        /// Indexes the slot list by the current weapon's slot cast to int, so HasWeapon must hold
        /// first, as CheckAmmo ensures.
        /// </summary>
        public PlayerSlot SlotInfo   { get { return _character.Data.slots[(int) _character.Weapon.CurrentWeapon.slot]; } }
        public bool FireTriggered    { get { return _fire; } }
        public SlotType SelectedSlot { get { return _selectedSlot; } }

        protected override void OnDespawn()
        {
            base.OnDespawn();
        }

        /// <summary>
        /// Only the master client resets kills, parks the bot in Disabled, rolls its special values
        /// and attaches the real update condition.
        /// </summary>
        protected override void OnSpawn()
        {
            if(!PhotonNetwork.isMasterClient)
                return;
            _kills                  = 0;
            _state                  = BotState.Disabled;
            _specialValues          = _config.GenerateSpecialValues();
            _botUpdateCondition     = new BotUpdateCondition(this);
        }

        /// <summary>
        /// Returns the bot to Disabled with its agent off and targets cleared. It dereferences
        /// _agent, so SetChar must have run first.
        /// </summary>
        protected override void OnDeinit()
        {
            _kills                  = 0;
            _state                  = BotState.Disabled;
            _agent.enabled          = false;
            _target                 = null;
            if (_visibleTargets != null)
                _visibleTargets.Clear();
        }

        /// <summary>
        /// Binding a character starts the bot in Lobby and rolls its special values again, so
        /// PlayerName can differ from the roll made in OnSpawn.
        /// </summary>
        public override void SetChar(Character character)
        {
            base.SetChar(character);

            _agent                  = character.GetComponent<NavMeshAgent>();
            SetState(BotState.Lobby);
            _visibleTargets         = new List<ITarget>();
            _specialValues          = _config.GenerateSpecialValues();
        }

        /// <summary>
        /// Order matters: UpdateTarget can switch the state before StatesUpdate runs that state's
        /// handler in the same frame. FrameUpdateBotChar receives speed 10 whenever the agent moves
        /// at all and 0 when it stands still.
        /// </summary>
        private void Update()
        {
            if (!hasChar)
                return;

            if(_state == BotState.Disabled)
                return;

            if(!PhotonNetwork.isMasterClient)
                return;

            UpdateTarget();
            UpdateSkinRot();
            StatesUpdate();
            CheckAmmo();
            _character.FrameUpdateBotChar(_agent.velocity == Vector3.zero ? 0 : 10, _state == BotState.Attack || _state == BotState.Defence || _state == BotState.GoToNode || _state == BotState.LookAround);

            // In ground states, an agent found above a height of 2 has its path dropped and is
            // warped to the landing point nearest its current spot.
            if (_agent.transform.position.y > 2f)
            {
                if(_state == BotState.Attack || _state == BotState.Defence || _state == BotState.GoToNode || _state == BotState.LookAround)
                {
                    _agent.ResetPath();
                    _agent.Warp(Boot.MapBattle.GetBotLandingPoint(_agent.transform.position).position);
                }

            }
        }

        /// <summary>
        /// Polls the update condition and calls UpdateTarget when it allows. Both wait instructions
        /// last one second, so the polling interval is the same on either branch.
        /// </summary>
        private IEnumerator UpdateTargetCoroutine()
        {
            while (gameObject.activeSelf)
            {
                if (_botUpdateCondition.IsUpdate())
                {
                    UpdateTarget();
                    yield return _waitInstruction;
                }
                else
                    yield return _waitOneInstruction;
            }
        }

        /// <summary>
        /// Stores the state and applies its entry effects. Entering GoToNode again picks a fresh
        /// destination, which is how UpdateGoToNodeState and UpdatMove ask for a new point.
        /// </summary>
        public void SetState(BotState state)
        {
            _state                  = state;
            switch (state)
            {
                case BotState.Heli:
                    _readyToLaunch  = false;
                    _agent.enabled  = false;
                    break;
                // Heads for the landing point nearest the current position. The agent speed set
                // here (7 for zombies, 5 otherwise) takes effect once the agent is enabled after
                // landing.
                case BotState.HeliDropped:
                    _target         = Boot.MapBattle.GetBotLandingPoint(_position);
                    _agent.speed    = Character.IsZombi ? 7 : 5;
                    break;
                // With a weapon and a living local player, the bot heads for the map point closest
                // in XZ to that player, or to the camera while the player is in a car. Otherwise
                // it takes a random point from PointsInZone. The _target check skips the move when
                // no point was found.
                case BotState.GoToNode:
                    StopFire();
                    if (HasWeapon && Boot.NetGame.SelfPlayer.Character != null && !Boot.NetGame.SelfPlayer.Character.IsDead)
                    {
                        if(Boot.NetGame.SelfPlayer.Character.InCar)
                        {
                            _target = Boot.MapBattle.XZClosestPoint(Boot.CommonCamera.transform.position);
                        }
                        else
                        {
                            _target = Boot.MapBattle.XZClosestPoint(Boot.NetGame.SelfPlayer.Character.transform.position);
                        }
                       
                    }
                    else
                    {
                        _target = IListEx.RandomElement<Transform>(Boot.MapBattle.PointsInZone(Boot.Data.Game.botSystem.newTargetToZoneMinDist));
                    }
                    if (_target)
                    {
                        _agent.SetDestination(_target.position);
                        _agent.isStopped = false;
                    }
                    break;
                // Needs _target set beforehand; UpdateTarget assigns it before switching here.
                case BotState.Attack:
                    _agent.SetDestination(_target.position);
                    break;
                case BotState.Defence:
                    StopFire();
                    break;
                case BotState.Dead:
                    StopFire();
                    break;
            }
        }

        /// <summary>
        /// Defence, LookAround, Dead and Disabled have no per-frame handler.
        /// </summary>
        private void StatesUpdate()
        {
            if (_state == BotState.Lobby)   UpdateLobbyState();     else
            if (_state == BotState.Heli)    UpdataHeliState();      else
            if (_state == BotState.HeliDropped){ UpdateHeliDroppedState();} else
            if (_state == BotState.GoToNode)    UpdateGoToNodeState(); else
            if (_state == BotState.Attack)      UpdateAttackState();
        }

        /// <summary>
        /// In Attack the skin turns in world space toward the target's horizontal direction with a
        /// slerp factor of 12·deltaTime (0.2 at 60 fps). Otherwise its local rotation eases back to
        /// identity.
        /// </summary>
        private void UpdateSkinRot()
        {
            if(_state == BotState.Attack)
                _character.Skin.transform.rotation = Quaternion.Slerp(_character.Skin.transform.rotation, LookAtTargetRot(), 12f * Time.deltaTime);
            else
                _character.Skin.transform.localRotation = Quaternion.Slerp(_character.Skin.transform.localRotation, Quaternion.identity, 12f*Time.deltaTime);
        }

        /// <summary>
        /// With the agent on and a target set, a new waypoint is tried once the bot is within 2
        /// units of the target on the plane, and an agent that left the NavMesh is switched off.
        /// Without an agent or a target, the agent is switched on; if it is not on a NavMesh it is
        /// switched off again, and the next frame retries.
        /// </summary>
        private void UpdateLobbyState()
        {
            if (_agent.enabled && _target != null)
            {
                if (_agent.isOnNavMesh)
                {
                    if (Utils.PlaneDistCloser(_character.transform.position, _target.position, 2f))
                    {
                        SetLobbyWaypointTarget();
                    }
                }
                else
                {
                    _agent.isStopped = true;
                    _agent.enabled = false;
                }
            }
            else
            {
                _agent.enabled = true;
                if (_agent.isOnNavMesh)
                {
                    SetLobbyWaypointTarget();
                }
                else
                {
                    _agent.enabled = false;
                }
            }
        }

        /// <summary>
        /// Once the helicopter allows parachuting in the Battle stage, HeliDrop is scheduled after
        /// a random delay between 3 s and AutoDropTime. Zombies use the int overload of Range,
        /// which excludes its maximum, so their delay is a whole 3 to 9 seconds.
        /// </summary>
        private void UpdataHeliState()
        {
            _heli = Boot.Stager.Heli;
            if (_heli != null && _heli.CanParachute && !_readyToLaunch && Boot.Stager.Stage == BattleStage.Battle)
            {
                _readyToLaunch = true;

                float delay = Random.Range(3f, _heli.AutoDropTime);
                if (Character.IsZombi)
                {
                    delay = Random.Range(3, 10);
                }
                // Invoke resolves the method by name, so this string has to match HeliDrop
                // exactly.
                Invoke("HeliDrop", delay);
            }

        }
  
        /// <summary>
        /// The agent is off while falling, so the transform slides straight toward the landing
        /// point in XZ at 12 units per second (0.2 per frame at 60 fps) and keeps its height.
        /// </summary>
        private void UpdateHeliDroppedState()
        {
            var distXZ = Vector2.MoveTowards(Vector3Ex.GetXZ(_position), Vector3Ex.GetXZ(_target.position), 12f * Time.deltaTime);
            _position  = new Vector3(distXZ.x, _position.y, distXZ.y);
        }

        /// <summary>
        /// Within 1 unit of the point, or with no point at all, re-entering GoToNode picks the next
        /// one.
        /// </summary>
        private void UpdateGoToNodeState()
        {
            if (_target == null || Utils.PlaneDistCloser(_character.transform.position, _target.position,1))
            {
                SetState(BotState.GoToNode);
            }
            _agent.isStopped = false;
        }

        /// <summary>
        /// Chases the target every frame and stops short of it. Against characters it stops at 1.5
        /// for melee or shootingCharMinDistance for ranged. Against cars it stops at 2.2 for melee
        /// or shootingCarMinDistance. _targetData is read here, which relies on UpdateTarget
        /// setting it alongside _target.
        /// </summary>
        private void UpdateAttackState()
        {
            if (_target == null)
            {
                SetState(BotState.GoToNode);
                return;
            }
            
            _agent.SetDestination(_target.position);
            
            if(_targetData.Type == TargetType.Character)
            {
                _agent.stoppingDistance = IsMelee ? 1.5f : _config.shootingCharMinDistance;
            }
            else
            {
                _agent.stoppingDistance = IsMelee ? 2.2f : _config.shootingCarMinDistance;
            }

            if (ShouldFire)
                StartFire();
            else
                StopFire();
        }

        /// <summary>
        /// Called by name from UpdataHeliState and skipped if the bot was disabled meanwhile. It
        /// uses the _heli cached when the drop was scheduled, and the agent stays off until
        /// OnLanded.
        /// </summary>
        private void HeliDrop()
        {
            if(_state == BotState.Disabled)
                return;

            _agent.enabled = false;
            SetState(BotState.HeliDropped);
            _character.HeliDrop(_heli.CharSlot);
        }

        /// <summary>
        /// Waits a random time between the configured minimum and maximum (1 s for zombies), then
        /// equips only if the bot is still roaming or attacking.
        /// </summary>
        private IEnumerator WaitToEquipPermission()
        {
            float delay = Random.Range(_config.minTimeToEquip, _config.maxTimeToEquip);
            if (Character.IsZombi)
            {
                delay = 1;
            }
            yield return new WaitForSeconds(delay);
            if (_state == BotState.GoToNode || _state == BotState.Attack)
                EquipHighestAvailableSlot();
        }

        /// <summary>
        /// The countdown only ticks while calls arrive, and it only stops a roll when there is no
        /// target yet. Otherwise every call rolls: a value above 0.15 (about 85%) restarts the
        /// countdown at 0.5 to 2 s, and the rest move to a random lobby waypoint.
        /// </summary>
        private void SetLobbyWaypointTarget()
        {
            if (_lobbyChangeTartgetWait > 0f)
            {
                _lobbyChangeTartgetWait -= Time.deltaTime;
                if (_target == null)
                {
                    return;
                }
            }
            if (Random.value > 0.15f)
            {
                _lobbyChangeTartgetWait = Random.Range(0.5f, 2f);
                return;
            }

            _target = Boot.MapBattle.RandomLobbyWaypoint();

            _agent.SetDestination(_target.position);
            _agent.isStopped = false;
        }

        /// <summary>
        /// The timer restarts even when the scan is then skipped for lacking a weapon or being in a
        /// state other than GoToNode or Attack. With visible targets, the one picked by
        /// TargetByPriority becomes the target and the bot enters Attack. With none, UpdatMove
        /// decides whether to roam on.
        /// </summary>
        private void UpdateTarget()
        {
            if(_targetsRefreshTimer > 0f)
            {
                _targetsRefreshTimer -= Time.deltaTime;
                return;
            }

            _targetsRefreshTimer = _config.targetsRefreshRate;

            if (!HasWeapon)
                return;

            if(!(_state == BotState.GoToNode || _state == BotState.Attack))
                return;

            CalculateVisibleTargets();

            if (_state == BotState.Attack)
            {
                if (_visibleTargets.Count > 0)
                {
                    _targetData = _config.TargetByPriority(_visibleTargets, _character);
                    _target     = _targetData.transform;
                }
                else
                    UpdatMove();
            }
            else
            {
                if (_visibleTargets.Count > 0)
                {
                    _targetData = _config.TargetByPriority(_visibleTargets, _character);
                    _target     = _targetData.transform;
                    SetState(BotState.Attack);
                }
                else
                    UpdatMove();
            }
        }

        /// <summary>
        /// Leaving Attack drops the enemy and starts roaming. While already roaming, a new point is
        /// chosen once the agent has arrived (no pending path, remaining distance within stopping
        /// distance) and either has no path or stands still.
        /// </summary>
        private void UpdatMove()
        {
            if (_state != BotState.GoToNode)
            {
                _targetData = null;
                SetState(BotState.GoToNode);
            }
            else if (!_agent.pathPending && _agent.remainingDistance <= _agent.stoppingDistance)
            {
                if (!_agent.hasPath || _agent.velocity.sqrMagnitude == 0f)
                {
                    _targetData = null;
                    SetState(BotState.GoToNode);
                }
            }
        }
        
        /// <summary>
        /// Nothing counts as visible when the local player is absent, dead, or more than 100 units
        /// away on the plane (squared 10000). A target inside its awareness distance is seen
        /// regardless of facing. Beyond that it needs the field-of-view and raycast check within
        /// the view distance. Characters and cars use separate distances.
        /// </summary>
        private void CalculateVisibleTargets()
        {
            _visibleTargets.Clear();
            if (Boot.NetGame.SelfPlayer.Character == null || Boot.NetGame.SelfPlayer.Character.IsDead || SquaredDistToRealPlayer() > 10000)
                return;

            for (int i = 0; i < Boot.NetGame.Players.Count; i++)
            {
                var p = Boot.NetGame.Players[i];

                // Skips this bot, empty entries, characters in cars or dead, same-group members,
                // and anyone who cannot be attacked by this bot.
                if (p == this || p == null || p.Character == null || p.Character.InCar || p.Character.IsDead || p.Character.GroupID == Character.GroupID || !p.Character.CanBeAttacked(Character))
                    continue;

                if (Utils.PlaneDistCloser(_position, p.Character.transform.position, _config.botAwarenessDistance))
                    _visibleTargets.Add(p.Character);
                else if (CheckTargetVisibility(p.Character.transform,_config.botViewDistance))
                    _visibleTargets.Add(p.Character);
            }
          
            for (int i = 0; i < Boot.MapBattle.Cars.Count; i++)
            {
                var p = Boot.MapBattle.Cars[i];

                if (p == null || p.IsDead || !((IDamageable) p).CanBeDamaged(Character))
                    continue;

                if (Utils.PlaneDistCloser(_position, p.transform.position, _config.botCarAwarenessDistance))
                    _visibleTargets.Add(p);
                else if (CheckTargetVisibility(p.transform, _config.botCarViewDistane))
                    _visibleTargets.Add(p);
            }
        }

        /// <summary>
        /// Measures to the vehicle while the local player drives one. The squared distance avoids a
        /// square root.
        /// </summary>
        private float SquaredDistToRealPlayer()
        {
            if (Boot.NetGame.SelfPlayer.Character.InCar && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
                return Utils.PlaneDistSquared(_character.transform.position, Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform.position);
            return Utils.PlaneDistSquared(_character.transform.position, Boot.NetGame.SelfPlayer.Character.transform.position);
        }

        /// <summary>
        /// The target must lie within half of botFov of the body's forward. The ray starts one unit
        /// ahead of the bot and one unit up, and a hit only counts when the collider's name equals
        /// the target transform's name.
        /// </summary>
        private bool CheckTargetVisibility(Transform enemy,float viewDist)
        {
            var target = enemy.position - _position;
            if (Vector3.Angle(target, _character.transform.forward) > _config.botFov * 0.5f)
                return false;
            
            if (Physics.Raycast(_position + _character.transform.forward + Vector3.up, target + Vector3.up, out RaycastHit hit, viewDist, (int) _config.layersToShoot))
                if (hit.collider.name == enemy.name)
                    return true;

            return false;
        }

        private float AngleToTarget(Transform target)
        {
            return Vector3.Angle(target.position - _position, _character.Skin.transform.forward);
        }

        /// <summary>
        /// Zeroing y keeps the rotation upright so the skin only turns about the vertical axis.
        /// </summary>
        private Quaternion LookAtTargetRot()
        {
            var dir = _target.position - _position;
            dir.y = 0f;
            return Quaternion.LookRotation(dir, Vector3.up);
        }

        /// <summary>
        /// Returns zero with no target; the vector is not flattened.
        /// </summary>
        public Vector3 TargetDir()
        {
            if (_target == null)
                return Vector3.zero;
            return _target.position - _position;
        }

        /// <summary>
        /// Zombies get the Zombi melee weapon with the rest locked, which needs at least one slot
        /// for the loop to run. Other bots scan from the last slot down and take the first one that
        /// is unlocked, holds a weapon, and has ammo plus clip above zero or is a melee slot. A bot
        /// already holding a weapon only records the slot in _selectedSlot; otherwise selection
        /// starts.
        /// </summary>
        private void EquipHighestAvailableSlot()
        {
            for (int i = _character.Data.slots.Count - 1; i >= 0; i--)
            {
                if (Character.IsZombi)
                {
                    _character.LockAllWeapon();
                    _character.SetWeapon(SlotType.Melees,0,"Zombi");
                    return;
                }
                       
                
                    if (_character.Data.slots[i].Unlocked && _character.Data.slots[i].HasWeapon && (_character.Data.slots[i].Ammo + _character.Data.slots[i].Clip > 0 || _character.Data.slots[i].type == SlotType.Melees))
                    {
                        if (HasWeapon)
                        {
                            _selectedSlot = _character.Data.slots[i].type;
                            return;
                        }
                        _character.Weapon.StartSelectSlot(_character.Data.slots[i].type, true);
                        return;
                    }
            }
        }

        /// <summary>
        /// A weapon is held here, so for non-zombies the re-equip only records a slot in
        /// _selectedSlot.
        /// </summary>
        private void CheckAmmo()
        {
            if(!HasWeapon)
                return;

            if(!IsMelee && SlotInfo.ammo + SlotInfo.Clip <= 0)
                EquipHighestAvailableSlot();
        }
        
        /// <summary>
        /// Angles come from the skin's forward. Melee needs the target within 50°. Ranged also
        /// needs it inside the weapon's maxRange on the plane and within 30°.
        /// </summary>
        private bool ShouldFire
        {
            get
            {
                if(IsMelee)
                    return Mathf.Abs(AngleToTarget(_target)) < 50f;

                return Utils.PlaneDistCloser(_position, _target.position, _character.Weapon.CurrentWeapon.maxRange) && Mathf.Abs(AngleToTarget(_target)) < 30f;
            }
        }

        public void StartFire()
        {
            _fire = true;
        }

        public void StopFire()
        {
            _fire = false;
        }

        /// <summary>
        /// True with probability botAccurancy; with 0.7, Random.value is at most 0.7 about 70% of
        /// the time.
        /// </summary>
        public bool HittingTarget()
        {
            return !(Random.value > _config.botAccurancy);
        }

        /// <summary>
        /// Sets the state directly rather than through SetState.
        /// </summary>
        protected override void OnDeath(int killer)
        {
            _state = BotState.Dead;
            _agent.enabled = false;
            StopFire();
        }

        public override void OnHeliLaunched()
        {
            SetState(BotState.Heli);
            
        }

        /// <summary>
        /// On the master client the agent is switched on. If it cannot reach a NavMesh, the bot is
        /// parked in Disabled and WakeUp retries; otherwise it starts roaming with a delayed equip.
        /// </summary>
        public override void OnLanded()
        {
            if(!PhotonNetwork.isMasterClient)
                return;
            
            _agent.enabled = true;

            if (!_agent.isOnNavMesh)
            {
                SetState(BotState.Disabled);
                StartCoroutine(WakeUp());
                return;
            }

            SetState(BotState.GoToNode);
            StartCoroutine(WaitToEquipPermission());
        }

        /// <summary>
        /// Each cycle enables the agent and waits 1 s; if it is still off the NavMesh, it disables
        /// it and waits another 1 s. The loop ends if the character is gone or other code changed
        /// the state, and only a bot still Disabled resumes GoToNode.
        /// </summary>
        private IEnumerator WakeUp()
        {
            while (hasChar && _state == BotState.Disabled && !_agent.isOnNavMesh)
            {
                _agent.enabled = true;
                yield return new WaitForSeconds(1f);
                if (!_agent.isOnNavMesh)
                {
                    _agent.enabled = false;
                    yield return new WaitForSeconds(1f);
                }
            }
            if (!hasChar || _state != BotState.Disabled)
                yield break;
            SetState(BotState.GoToNode);
            StartCoroutine(WaitToEquipPermission());
        }

        /// <summary>
        /// Only while roaming or looking around does the bot head for its attacker. The state is
        /// set directly, so GoToNode's entry logic does not replace the attacker with a new point.
        /// UpdateGoToNodeState moves on once the bot comes within 1 unit.
        /// </summary>
        public override void OnTakeDamage(IAttacker attacker)
        {
            if(attacker == null)
                return;

            if(_state == BotState.GoToNode || _state == BotState.LookAround)
            {
                _target = attacker.transform;
                _state  = BotState.GoToNode;
                _agent.SetDestination(_target.position);
            }
        }
    }
}
