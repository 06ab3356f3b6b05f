/*
 * Runs one networked battle-royale combatant over Photon PUN: physics movement and ground
 * detection, helicopter boarding and parachute drop, vehicles, health and jacket, damage, death,
 * emotes and conversion into a zombie. Each character is driven by one of three authorities: the
 * local human (IsMine), a bot simulated on the master client (IsMasterBot), or a replica that only
 * mirrors remote state. Owners keep the real numbers in PlayerData and broadcast them through
 * RPCs, and replicas store the copies in the sync fields. Damage enters through NetTakeDamage,
 * reaches every client as RpcHit, and only the owner or the master bot changes health. Group IDs
 * decide who is an ally; the master client assigns them through a request loop that retries every
 * three seconds. Init must run after OnPhotonSpawn, because it uses the enemy bar created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Battle_Royale.Scripts.Battle;
using Assets.Battle_Royale.Scripts.Player;
using Assets.Battle_Royale.Scripts.UI.Battle;
using Extensions;
using UnityEngine;

namespace Battle_Royale
{
    /// <summary>
    /// Bots are excluded from both IsMine and NotMine, so a bot is neither; master-side bot logic
    /// is gated by IsMasterBot, and bot replicas on other clients by NotMasterBot.
    /// </summary>
    public class Character : PhotonObj, IPunObservable, ITarget, IAttacker, IMapItemSpawnPointUser
    {
        /// <summary>
        /// Group ID held before the master client answers; allies are found by equal group IDs, so
        /// two characters that both still hold -1 cannot damage each other.
        /// </summary>
        public const int DEFAULT_GROUP_ID = -1;

        /// <summary>
        /// Set by SetZombi and cleared at the end of Init; it picks the death handler in TakeDamage
        /// and which kill event is raised for the killer.
        /// </summary>
        bool isZombi = false;

        [SerializeField] private bool isBot;
        /// <summary>
        /// Exposed through LayersToShoot for weapon raycasts.
        /// </summary>
        [SerializeField] private LayerMask _layersToShoot;
        [SerializeField] private BodyPart _firstPersonCollider;
        [SerializeField] Collider contextCollider;
        [SerializeField] private float mass = 10f;
        [SerializeField] private float drag = 3f;
        [SerializeField] private float angularDrag = 20f;
        /// <summary>
        /// Multiplies every force tuning value below, e.g. walkForce 6 becomes WalkForce 60000
        /// before Update scales it by Time.deltaTime.
        /// </summary>
        [SerializeField] private float forceFactor = 10000f;
        [SerializeField] private float walkForce = 6f;
        [SerializeField] private float runForce = 20f;
        [SerializeField] private float jumpForce = 200f;
        [SerializeField] private float airGravity = 5f;
        /// <summary>
        /// Shrinks the ground-check sphere relative to the capsule: with radius 0.5 and offset 0.1,
        /// the cast radius is 0.45.
        /// </summary>
        [SerializeField] private float shellOffset = 0.1f;
        /// <summary>
        /// Added to the capsule height to give the ground-check sphere cast length in Update.
        /// </summary>
        [SerializeField] private float groundCheckDistance = 0.01f;
        [SerializeField] private float stickGroundDistance = 0.5f;
        /// <summary>
        /// Update projects velocity onto the surface below only when that surface is tilted less
        /// than this many degrees from up.
        /// </summary>
        [SerializeField] private float stickGroundAngle = 85f;

        /// <summary>
        /// Evaluated at the angle between ground normal and up: flat ground (0°) keeps full walking
        /// force, a vertical wall (90°) gives none, and angles between follow the curve.
        /// </summary>
        [SerializeField] private AnimationCurve slopeCurveModifier = new AnimationCurve(
            new Keyframe(-90f, 1f),
            new Keyframe(0f, 1f),
            new Keyframe(90f, 0f));

        [SerializeField] AudioClip jumpSound;
        [SerializeField] AudioClip groundSound;
        [SerializeField] List<AudioClip> stepSounds;

        [SerializeField] Player player;
        Rigidbody body;
        CapsuleCollider capsule;

        private CharSkin skin;
        private CharWeapon weapon;
        private CharPickup pickup;
        private UIEnemyEx _uiEnemy;

        /// <summary>
        /// Authoritative stats, present only on the owner and on the master for its bots; it is
        /// cloned from the config template so the shared template is never changed.
        /// </summary>
        PlayerData data;

        /// <summary>
        /// Stick input collected by FrameUpdateChar and consumed and cleared at the end of Update,
        /// together with doJump.
        /// </summary>
        Vector2 move;
        float moveVal;
        float speed;
        bool grounded;
        bool prevGrounded;
        Vector3 groundNormal;
        /// <summary>
        /// One-shot jump request: set in FrameUpdateChar when grounded, used and cleared in the
        /// next Update; it is also sent to replicas in the stream so their animation can show it.
        /// </summary>
        bool doJump;
        /// <summary>
        /// True from the jump impulse until the next landing; while set, Update does not snap
        /// velocity to the ground.
        /// </summary>
        bool jumping;

        /// <summary>
        /// Replica copies of the owner's numbers, written by RpcMaxHealth, RpcHealth, RpcMaxJacket
        /// and RpcAddJacket and read by UpdateUIEnemy and the Health/Jacket properties.
        /// </summary>
        int syncMaxHealth;
        int syncHealth;
        int syncMaxJacket;
        int syncJacket;

        bool boarded;
        bool dropped;
        bool landed;
        bool dead;
        bool inCar;
        bool inited;
        /// <summary>
        /// Ends the RequestGroupID retry loop once the master's answer for this view arrives.
        /// </summary>
        bool _isInitedID;
        /// <summary>
        /// Ends the ChangeGroupID retry loop once the master's answer arrives.
        /// </summary>
        bool changeGroupIDRequestInited;

        bool shoot;
        bool shootAvto;
        bool reload;

        private int _groupID = DEFAULT_GROUP_ID;
        float zoneTime;

        /// <summary>
        /// Vehicle currently occupied; null when on foot.
        /// </summary>
        private IVehicle _vehicle;
        /// <summary>
        /// Vehicles whose trigger the local human is standing in, each subscribed to
        /// Car_OnStateChanged until it leaves the trigger or ClearCars runs.
        /// </summary>
        private List<IVehicle> _vehicles = new List<IVehicle>();
        /// <summary>
        /// Used on the master client only: maps requester view ID to its group ID, so the repeated
        /// requests sent every three seconds all get the same ID. Init clears it.
        /// </summary>
        private Dictionary<int, int> _requestersGroup = new Dictionary<int, int>();
        Localization localization;
        bool fp = false;

        #region properties

        BotPlayer _cachedPlayerAsBot;
        public override int PreSpawn => 8;
        /// <summary>
        /// Scaled force values; Update multiplies walk force and air gravity by Time.deltaTime
        /// again, while JumpForce is applied once as a single frame of force.
        /// </summary>
        float WalkForce => walkForce * forceFactor;
        float RunForce => runForce * forceFactor;
        float JumpForce => jumpForce * forceFactor;
        float AirGravity => airGravity * forceFactor;
        public LayerMask LayersToShoot => _layersToShoot;
        /// <summary>
        /// Switches only the local UI into zombie mode when this is the player's own character; the
        /// group change comes separately through RpcResponseChangeGroupID.
        /// </summary>
        public void SetZombi()
        {
             isZombi = true;
            if(IsMine)
            {
                Boot.UIRoot.HideSniperAim(false, false);
                Boot.UIRoot.Equipment.Deactivate();
                Boot.UIRoot.Battle.SetZombiMode();
                Boot.UIRoot.Player.SetZombiMode();
            }
        }

        public AudioClip JumpSound => jumpSound;
        public AudioClip GroundSound => groundSound;
        public List<AudioClip> StepSounds => stepSounds;

        public Player Player => player;

        public CapsuleCollider Capsule => capsule;

        public CharSkin Skin => skin;

        public CharWeapon Weapon => weapon;

        public CharPickup Pickup => pickup;

        public PlayerData Data => data;

        public float Speed => speed;

        public bool Boarded => boarded;

        public void SetBoarded()
        {
            boarded = true;
        }

        public bool Dropped => dropped;

        public void SetDropped()
        {
            dropped = true;
        }

        public bool Landed => landed;

        public bool IsDead => dead;

        public bool NotDead => !dead;

        public bool IsZombi => isZombi;

        public bool IsBot => isBot;

        public bool NotBot => !isBot;

        public bool IsMasterBot => IsBot && IsMaster;

        /// <summary>
        /// True only for a bot on a client that is not master; it is not the negation of
        /// IsMasterBot, because human characters give false for both.
        /// </summary>
        public bool NotMasterBot => IsBot && !IsMaster;

        public override bool IsMine => base.IsMine && !IsBot;

        public override bool NotMine => base.NotMine && !IsBot;

        public bool InCar => inCar;

        public bool Inited => inited;

        public void SetShoot(bool shootBool)
        {
            shoot = shootBool;
        }

        public void SetShootAvto(bool shootAvtoBool)
        {
            shootAvto = shootAvtoBool;
        }

        public void SetReload(bool reloadBool)
        {
            reload = reloadBool;
        }

        public bool IsFP => fp; 

        public BotPlayer PlayerBot => player as BotPlayer;

        public bool CanTakeVehicle()
        {
            return !IsDead && !IsZombi;
        }

        public bool CanPickUp()
        {
            return !IsDead && !IsZombi;
        }

        /// <summary>
        /// The local human reads its PlayerData, and every other case, including the master's own
        /// bots, reads the value last received through RpcHealth.
        /// </summary>
        public int Health
        {
            get
            {
                if (IsMine) return data.Health;
                return syncHealth;
            }
        }

        public int MaxHealth
        {
            get
            {
                if (IsMine) return data.maxHealth;
                return syncMaxHealth;
            }
        }

        public int Jacket
        {
            get
            {
                if (IsMine) return data.Jacket;
                return syncJacket;
            }
        }

        /// <summary>
        /// Taken from game config, so it is the same for every character and needs no sync.
        /// </summary>
        public int MaxJacket => Boot.Data.Game.jacketMaxHP;

        /// <summary>
        /// Every assignment, including the reset to -1 in Init, is reported to the owning player as
        /// a ChangeGroupId event.
        /// </summary>
        public int GroupID
        {
            get => _groupID;
            set
            {
                _groupID = value;
                player.HandleEvent(BattleEvent.ChangeGroupId, _groupID);
            }
        }

        #endregion

        /// <summary>
        /// Dead characters and members of the attacker's group cannot be targeted.
        /// </summary>
        public bool CanBeAttacked(IAttacker attacker)
        {
            if (dead) return false;
            return GroupID != attacker.GroupID;
        }

        /// <summary>
        /// Emote start and cancel are wired through these events. Init and OnEndEmodji subscribe
        /// Emodji to StartEmodji. Emodji unsubscribes itself and puts Battle on EndEmodji, so the
        /// next EndEmodji raise sends the cancel once and removes itself. Movement, jumping, weapon
        /// changes, vehicles and death raise EndEmodji.
        /// </summary>
        public EventHandler StartEmodji;
        private EventHandler EndEmodji;

        /// <summary>
        /// Set by Update while the character has movement input, so an emote cannot start while
        /// walking.
        /// </summary>
        private bool _emodjiLock = false;

        /// <summary>
        /// Starting an emote: it leaves first person and remembers that view in _fpView, hides the
        /// battle UI and sniper scope and the weapon, then fires the animation trigger on all
        /// clients. The trigger is buffered, so clients that join later replay it.
        /// </summary>
        public void Emodji(object sender, EventArgs e)
        {
            if (_emodjiLock) return;

            _activeEmodji = true;

            StartEmodji -= Emodji;

            _fpView = fp;
            if (fp) ((PlayerSelf)player).SetThirdPerson();

            Boot.UIRoot.Battle.SetBattle(false);
            Boot.UIRoot.HideSniperAim(false, true);

            player.HandleEvent(BattleEvent.UseEmodji, null);

            photonView.RPC("RpcSetEmodji", PhotonTargets.AllBuffered);

            weapon.HideWeapon();

            EndEmodji += Battle;
        }

        /// <summary>
        /// Subscribed only while an emote is active; it broadcasts the cancel and unsubscribes
        /// itself, so repeated EndEmodji raises send one cancel.
        /// </summary>
        public void Battle(object sender, EventArgs e)
        {
            photonView.RPC("RpcSetBatlle", PhotonTargets.AllBuffered);
            EndEmodji -= Battle;
        }

        /// <summary>
        /// Restores the weapon, first person view and battle UI, then allows a new emote. The
        /// _activeEmodji guard makes repeated calls after the first do nothing.
        /// </summary>
        public void OnEndEmodji()
        {
            if (!_activeEmodji) return;
            _activeEmodji = false;
            weapon.ShowWeapon();
            if (_fpView) ((PlayerSelf)player).SetFirstPerson();
            Boot.UIRoot.Battle.SetBattle(Boot.UIRoot.GetGameState == UIRoot.GameState.Battle);
            StartEmodji += Emodji;
        }
        bool _activeEmodji = false;
        bool _fpView = false;

        /// <summary>
        /// Sets which emote clip the Emodji trigger plays; the owner sends it at Init and after
        /// leaving a car.
        /// </summary>
        [PunRPC]
        public void RpcSetEmodjiId(int id)
        {
            Skin.Animator.SetInteger("Emodji_Id", id);
        }

        [PunRPC]
        public void RpcSetEmodji()
        {
            Skin.Animator.SetTrigger("Emodji");
        }

        [PunRPC]
        public void RpcSetBatlle()
        {
            Skin.SetCancelEmodjiTrigger();
        }

        /// <summary>
        /// Streams animation state from owner to replicas. The read order must match the write
        /// order exactly (speed, grounded, doJump, then the three skin flags), or the casts pick up
        /// the wrong values. Offline bot games skip the stream entirely.
        /// </summary>
        public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            if (Boot.NetGame.IsOfflineBotGame) return;
            if (stream.isWriting)
            {
                stream.SendNext(speed);
                stream.SendNext(grounded);
                stream.SendNext(doJump);
                stream.SendNext(Skin.Shoot);
                stream.SendNext(Skin.AvtoShoot);
                stream.SendNext(Skin.Reload);
            }
            else
            {
                try
                {
                    speed = (float) stream.ReceiveNext();
                    grounded = (bool) stream.ReceiveNext();
                    doJump = (bool) stream.ReceiveNext();
                    Skin.SetShoot((bool)stream.ReceiveNext());
                    Skin.SetAvtoShoot((bool)stream.ReceiveNext());
                    Skin.SetReloadVal((bool)stream.ReceiveNext());

                    // Pushes the values just received into the replica's animator.
                    UpdateSkin();
                }
                catch (Exception ex)
                {
                    Debug.LogError("## " + ex.Message);
                }
            }
        }

        public PhotonPlayer GetPhotonPlayer()
        {
            return PhotonView.Find(ViewId).owner;
        }

        /// <summary>
        /// The enemy health bar is created once per pooled object and reused across respawns;
        /// inited stays false until Init completes.
        /// </summary>
        protected override void OnPhotonSpawn()
        {
            if (_uiEnemy == null)
                _uiEnemy = Boot.Spawn<UIEnemyEx>(transform);

            inited = false;
            Boot.NetGame.OnCharSpawned(this);
            localization = Boot.Localization;
        }

        /// <summary>
        /// Brings a spawned character to a fresh state for its player. It resets physics and flags,
        /// creates the skin, then sets up stats according to who controls it, starts the group ID
        /// request, and creates the weapon and pickup last, because both are given this character
        /// while data and skin already exist.
        /// </summary>
        public void Init(Player _player)
        {
            if(IsMine)
            {
                Boot.UIRoot.HideSniperAim(false, false);
                Boot.UIRoot.Battle.ResetZombiMode();
            }
            _isInitedID = false;
            player = _player;
            // Starts at -1 until RpcResponseGroupID gives this view its real group.
            GroupID = DEFAULT_GROUP_ID;

            body = GetComponent<Rigidbody>();
            capsule = GetComponent<CapsuleCollider>();

            if (!IsBot)
            {
                contextCollider.enabled = true;
            }
            _requestersGroup.Clear();

            capsule.enabled = true;
            capsule.isTrigger = false;
            body.mass = mass;
            body.drag = drag;
            body.angularDrag = angularDrag;
            body.useGravity = true;
            // NotMine is false for bots, so bot bodies are simulated on every client, while remote
            // human copies are moved only by the network.
            body.isKinematic = NotMine;
            body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ; //запрещает разворачивать персонажа рядо вокруг упавшего предмета (придмет толкает капсулу, и капсула закручивает персонсажа)

            move = Vector2.zero;
            doJump = false;
            grounded = true;
            prevGrounded = true;
            groundNormal = Vector3.up;

            dead = false;
            boarded = false;
            dropped = false;
            landed = false;
            inCar = false;
            _vehicle = null;
            _vehicles.Clear();

            _uiEnemy.Deactivate();

            skin = Boot.Spawn<CharSkin>(transform);
            skin.Init(this);

            if (_firstPersonCollider != null)
            {
                _firstPersonCollider.gameObject.SetActive(false);
            }

            if (IsBot)
            {
                if (IsMaster)
                {
                    // Master-side bot branch: stats come from the template with full health and no
                    // medkits, and the skin chosen for this bot is applied locally and then sent
                    // buffered so late joiners get it.
                    data = ObjectCopier.Clone(Boot.Data.Game.startPlayer);
                    data.SetHealth(data.maxHealth);
                    data.SetMedKits(0);
                    var id = PlayerBot.SpecialValues.Skin;
                    SetSkin(id);
                    
                    photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, id);
                    photonView.RPC("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);
                    photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.Health);
                    photonView.RPC("RpcMaxJacket", PhotonTargets.AllViaServer, MaxJacket);

                    // Locks every slot, then unlocks only the slots holding the bot's configured
                    // weapons; each weapon goes into the slot indexed by its slot type, with the
                    // ammo from the bot set.
                    data.slots.ForEach((slot) => slot.locked = true);
                    PlayerBot.SpecialValues.WeaponSet.Cells.ForEach((w =>
                    {
                        var data = Boot.Data.Weapons.GetWeapon(w.Name);
                        var slot = this.data.slots[(int)data.slot];
                        slot.locked = false;
                        slot.ammo = w.Ammo;
                        slot.weapon = w.Name;
                        slot.type = data.slot;
                    }));
                }
                else
                {
                    SetSkin(Boot.Data.Game.SkinsConfig.defaultSkin);
                }

                // Runs for master and non-master bots alike; placeholder values make the bar read
                // full (MaxValue/MaxValue = 1) with empty armor until the health RPCs arrive.
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                syncJacket = 0;
                syncMaxJacket = int.MaxValue;
                UpdateUIEnemy();
            }
            else if (IsMine)
            {
                // Local human branch: fresh stats, UI, broadcast of health values, and a slot
                // unlocked only when the profile owns that slot index.
                Boot.CommonCamera.ActivatePseudoFog();
                data = ObjectCopier.Clone(Boot.Data.Game.startPlayer);
                data.SetHealth(data.maxHealth);
                data.SetMedKits(0);

                Boot.UIRoot.Player.Init();
                UpdateUIPlayer();

                photonView.RPC("RpcMaxHealth", PhotonTargets.AllBufferedViaServer, data.maxHealth);
                photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.Health);
                photonView.RPC("RpcMaxJacket", PhotonTargets.AllViaServer, MaxJacket);

                data.slots.ForEachI((slot, i) => { slot.locked = !Boot.Data.Profile.HasSlot(i); });

                Boot.UIRoot.Equipment.Init();
                SetSkin(Boot.Data.Profile.skin);

                skin.UpdateJacket(false);

                // Skin and emote choice are buffered so clients that join later also see them.
                photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.skin);
                photonView.RPC("RpcSetEmodjiId", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.emodji);

                if (_firstPersonCollider != null)
                {
                    _firstPersonCollider.Init(this);
                }
            }
            else
            {
                // Remote human copy: default skin and placeholder bar until the owner's buffered
                // skin and health RPCs arrive.
                syncHealth = int.MaxValue;
                syncMaxHealth = int.MaxValue;
                syncJacket = 0;
                syncMaxJacket = int.MaxValue;
                UpdateUIEnemy();

                SetSkin(Boot.Data.Game.SkinsConfig.defaultSkin);
                skin.UpdateJacket(false);
            }

            // Runs for every copy, so each client asks the master for this character's group until
            // it gets the answer.
            StartCoroutine(RequestGroupID());

            weapon = Boot.Spawn<CharWeapon>(transform);
            weapon.Init(this);
            pickup = Boot.Spawn<CharPickup>(transform);
            pickup.Init(this);

            Skin.charAudio.Init(stepSounds, jumpSound, groundSound);

            // isZombi is cleared only here, after the weapon reset, so a respawned character
            // starts as a normal fighter.
            weapon.ResetWeapon();
            isZombi = false;
            inited = true;
            StartEmodji += Emodji;
        }

        /// <summary>
        /// Does nothing when data or slots are missing, because replicas never have PlayerData.
        /// </summary>
        public void LockAllWeapon()
        {
            if (data == null) return;
            if (data.slots == null) return;
            for (var i = 0; i < data.slots.Count; i++)
            {
                data.slots[i].locked = true;
            }
        }

        public void UnLockAllWeapon()
        {
            for (var i = 0; i < data.slots.Count; i++)
            {
                data.slots[i].locked = false;
            }
        }

        /// <summary>
        /// Cancels any emote first, then fills the slot indexed by type and switches to it. Without
        /// data, as on replicas, only the emote cancel happens.
        /// </summary>
        public void SetWeapon(SlotType type, int ammo, string name)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);
            if (data != null && data.slots != null)
            {
                PlayerSlot slot = data.slots[(int)type];
                slot.locked = false;
                slot.ammo = ammo;
                slot.weapon = name;
                slot.type = type;
                Weapon.StartSelectSlot(type, true);
            }
        }

        /// <summary>
        /// Only the authority broadcasts the skin: the master for bots, the owner for humans. Other
        /// copies just apply it locally.
        /// </summary>
        public void UpdateSkin(int skinId)
        {
            if(IsBot)
            {
                if(IsMaster)
                {
                    SetSkin(skinId);
                    photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, skinId);
                }
                else
                {
                    SetSkin(skinId);
                }
            }
            else
            {
                if(IsMine)
                {
                    SetSkin(skinId);
                    photonView.RPC("RpcSetSkin", PhotonTargets.AllBufferedViaServer, skinId);

                }
                else
                {
                    SetSkin(skinId);
                }
            }
        }

        internal bool IsValidView()
        {
            return photonView != null;
        }

        /// <summary>
        /// First request goes out immediately and then every three seconds until RpcResponseGroupID
        /// for this view sets _isInitedID; requests target the master client only.
        /// </summary>
        private IEnumerator RequestGroupID()
        {
            var wait = new WaitForSeconds(3f);
            while(!_isInitedID)
            {
                photonView.RPC("RpcRequestGroupID", PhotonTargets.MasterClient, ViewId);
                yield return wait;
            }
        }

        /// <summary>
        /// Only the master answers. A requester seen before gets its cached ID, and a new one gets
        /// a fresh ID from the ID creator. The answer is buffered to all, so late joiners learn
        /// every assignment.
        /// </summary>
        [PunRPC]
        private void RpcRequestGroupID(int requesterID)
        {
            if(IsMaster)
            {
                var groupID = -1;
                if(_requestersGroup.ContainsKey(requesterID))
                {
                    groupID = _requestersGroup[requesterID];
                }
                else
                {
                    groupID = Boot.IDCreator.GetID();
                    _requestersGroup[requesterID] = groupID;
                }
                photonView.RPC("RpcResponseGroupID", PhotonTargets.AllBufferedViaServer, requesterID, groupID);
            }
        }

        /// <summary>
        /// Retry loop for moving into a new group after being killed; it sends the current group
        /// and the killer's ID until RpcResponseChangeGroupID marks the request done.
        /// </summary>
        private IEnumerator ChangeGroupID(int attackerID)
        {
            changeGroupIDRequestInited = false;
            var wait = new WaitForSeconds(3f);
            while(!changeGroupIDRequestInited)
            {
                photonView.RPC("RpcChangeGroupID", PhotonTargets.MasterClient, ViewId,  GroupID, attackerID);
                yield return wait;
            }
        }

        /// <summary>
        /// Master side of the group change: the new ID comes from the ID creator given the current
        /// ID, and the killer's ID is passed back unchanged so every client can credit the kill.
        /// </summary>
        [PunRPC]
        private void RpcChangeGroupID(int requesterID, int currentID, int attackerID)
        {
            if (IsMaster)
            {
                var groupID = Boot.IDCreator.GetID(currentID);
                photonView.RPC("RpcResponseChangeGroupID", PhotonTargets.AllBufferedViaServer, requesterID, groupID, attackerID);
            }
        }

        /// <summary>
        /// Runs on every client: SetLastID keeps each client's ID creator in step with the master's
        /// latest value, then the requester's copy adopts the group and net game tables and skins
        /// are refreshed for everyone.
        /// </summary>
        [PunRPC]
        private void RpcResponseGroupID(int requester, int idGroup)
        {
            Boot.IDCreator.SetLastID(idGroup);
            if (requester == ViewId) //для отправителя
            {
                GroupID = idGroup; //устанавливаем groupId
                _isInitedID = true; //это сообщение его больше не будет ждать
            }

            Boot.NetGame.UpdateGroupID(requester, idGroup);
            Boot.NetGame.UpdateCharacterArray();
            Boot.GameModeHandler.UpdateSkin(this);
        }

        /// <summary>
        /// On the requester's copy this completes the conversion: new group, zombie skin update,
        /// first person again for the local player, all slots locked and only the "Zombi" melee
        /// weapon given, and the character revived. Every client then credits the killer and
        /// records the side switch.
        /// </summary>
        [PunRPC]
        private void RpcResponseChangeGroupID(int requester, int idGroup, int attackerID)
        {
            Boot.IDCreator.SetLastID(idGroup);
            if (requester == ViewId)
            {
                GroupID = idGroup;
                changeGroupIDRequestInited = true;
                Boot.GameModeHandler.UpdateSkin(this);
                if(IsMine)
                {
                    Boot.NetGame.SelfPlayer.SetFirstPerson();
                }

                LockAllWeapon();

                SetWeapon(SlotType.Melees, 0, "Zombi");
                dead = false;
            }

            if (attackerID >= 0)
            {
                Player attackedPlayer = Boot.NetGame.Get(attackerID);
                if(attackedPlayer != null)
                {
                    // isZombi here is the victim's flag, so killing an existing zombie raises the
                    // achievement variant.
                    attackedPlayer.HandleEvent(isZombi ? BattleEvent.SelfKill_Zombi_Achiv : BattleEvent.SelfKill_Zombi, null);
                    attackedPlayer.Character.TakeKill();
                }
            }

            Boot.NetGame.SwitchSide(requester, idGroup);
            Boot.NetGame.Reincarnation(this);
        }

        /// <summary>
        /// Allies of the local player get a blue bar that stays visible for remote allies but is
        /// hidden while they are in a car. Enemies get a red bar, hidden here and shown only for a
        /// moment by OnHit.
        /// </summary>
        public void UpdateGroup()
        {
            // Skips until the local character exists and this one is initialised, because the
            // comparison needs both group IDs.
            if (Boot.NetGame.SelfPlayer == null ||
                Boot.NetGame.SelfPlayer.Character == null ||
                !inited)
            {
                return;
            }
            else
            {
                if (GroupID == Boot.NetGame.SelfPlayer.Character.GroupID)
                {
                    _uiEnemy.SetProgressColor(Color.blue);
                    if (!IsMine) _uiEnemy.Activate();
                    if(inCar) _uiEnemy.Deactivate();
                }
                else
                {
                    _uiEnemy.SetProgressColor(Color.red);
                    _uiEnemy.Deactivate();
                }
            }
        }

        /// <summary>
        /// Returns the character to the pool: it leaves vehicles and hides the parachute, despawns
        /// weapon, pickup and skin, and drops every reference. Init has to be called again before
        /// use.
        /// </summary>
        protected override void OnPhotonDespawn()
        {
            _vehicle = null;
            if(IsMine)
            {
                Boot.UIRoot.HideSniperAim(false, false);
            }
            ClearCars();
            if (Skin?.parachute != null)
                Skin.parachute.SetActive(false);
            
            Boot.NetGame.OnCharDespawned(this);
            if (weapon != null)
            {
                weapon.ResetWeapon();
                weapon.Despawn();
            }

            if (pickup != null)
            {
                pickup.Despawn();
            }

            if (skin != null)
            {
                skin.Despawn();
            }

            weapon = null;
            pickup = null;
            skin = null;

            data = null;

            capsule = null;
            body = null;
            player = null;

            inited = false;
            inCar = false;
            StartEmodji -= Emodji;
        }

        /// <summary>
        /// Cancels any emote, then seats the character: it is parented to the seat with zero offset
        /// and its collider and physics are turned off. It returns early if the seat or components
        /// are missing, before any state changes.
        /// </summary>
        public void EnterHeli(Transform seat)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);
            if (seat == null) return;
            if (transform == null) return;
            if (capsule == null) return;
            if (body == null) return;

            _uiEnemy.Deactivate();
            transform.SetParent(seat, false);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            SetBoarded();
            capsule.enabled = false;
            body.isKinematic = true;
        }

        /// <summary>
        /// Owner side of the jump out: physics come back on, the character moves to the drop point
        /// under the root transform, the parachute starts, and replicas are told through RpcDrop.
        /// </summary>
        public void HeliDrop(Transform drop)
        {
            capsule.enabled = true;
            body.isKinematic = false;
            transform.SetParent(Boot.Transform, false);
            transform.SetPositionAndRotation(drop.position, drop.rotation);
            SetDropped();
            StartCoroutine(ParachuteHiddenProc());
            photonView.RPC("RpcDrop", PhotonTargets.Others);
            UpdateGroup();
        }

        /// <summary>
        /// Shows the parachute until the skin reports ground. It schedules KillMeIfIStuck at 10 s,
        /// waits 1 s so the drop point does not count as landing, then checks every 0.5 s.
        /// </summary>
        private IEnumerator ParachuteHiddenProc()
        {
            Skin.SetParachuting(true);
            
            if (Skin.parachute != null) Skin.parachute.SetActive(true);
            Invoke(nameof(KillMeIfIStuck), 10f);
            yield return new WaitForSeconds(1.0f);
            while (!Skin.IsGrounded())
            {
                yield return new WaitForSeconds(0.5f);
            }
            if (Skin.parachute != null) Skin.parachute.SetActive(false);
            Skin.SetParachuting(false);
        }

        /// <summary>
        /// Runs 10 s after the drop. If the character is still airborne or under an open parachute,
        /// a bot gets 9999 damage with no attacker, which skips the group check and the hit
        /// effects. Human characters are left alone.
        /// </summary>
        private void KillMeIfIStuck()
        {
            if (Skin == null) return;
            if (Skin.IsGrounded() && (Skin.parachute == null || !Skin.parachute.activeSelf)) return;
            if (IsBot)
            {

                TakeDamage(null, 9999);
                if(Skin.parachute != null)
                Skin.parachute.SetActive(false);
            }
        }

        /// <summary>
        /// Replicas run the parachute visuals but keep a kinematic body, since the owner's position
        /// is streamed.
        /// </summary>
        [PunRPC]
        public void RpcDrop()
        {
            if (IsMine) return;
            StartCoroutine(ParachuteHiddenProc());
            transform.SetParent(Boot.Transform, false);
            body.isKinematic = true;
            capsule.enabled = true;
        }

        /// <summary>
        /// The sender applied the skin before broadcasting, so only remote human copies and bot
        /// copies on non-master clients apply it here.
        /// </summary>
        [PunRPC]
        public void RpcSetSkin(int _skin)
        {
            if (NotMine || NotMasterBot)
            {
                SetSkin(_skin);
                skin.UpdateJacket(false);
            }
        }

        /// <summary>
        /// Sent to others only, buffered; the sender's own weapon is already set.
        /// </summary>
        public void NetSetWeapon(string _weaponName)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);
            photonView.RPC("RpcSetWeapon", PhotonTargets.OthersBuffered, _weaponName);
        }

        // PUN не видит наследование для сообщений
        [PunRPC]
        public void RpcSetWeapon(string _weaponName)
        {
            if (NotMine || NotMasterBot)
                weapon.SetWeaponName(_weaponName);
        }

        /// <summary>
        /// The owner ignores its own broadcast because it reads PlayerData directly.
        /// </summary>
        [PunRPC]
        public void RpcMaxHealth(int val)
        {
            if (IsMine) return;
            syncMaxHealth = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcMaxJacket(int val)
        {
            if (IsMine) return;
            syncMaxJacket = val;
            UpdateUIEnemy();
        }

        [PunRPC]
        public void RpcHealth(int val)
        {
            if (IsMine) return;
            syncHealth = val;
            UpdateUIEnemy();
        }

        /// <summary>
        /// Applied on every client. An airborne victim keeps physics with mass 50 so it falls, and
        /// GroundedDeath freezes it on landing; a grounded victim is frozen at once. A killer ID of
        /// 0 or above is the bot view ID or human owner ID chosen in HandleDead and gets kill
        /// credit; -1 means no attacker.
        /// </summary>
        [PunRPC]
        public void RpcDeath(int killer, bool isHeadshot)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);
            dead = true;

            if (_uiEnemy != null)
                _uiEnemy.Deactivate();

            if (capsule != null)
            {
                capsule.enabled = true;
                if (!grounded)
                {
                    if (body != null)
                    {
                        body.isKinematic = false;
                        body.useGravity = true;
                        body.mass = 50;
                    }
                    StartCoroutine(GroundedDeath());
                }
                else
                {
                    capsule.enabled = false;
                    body.isKinematic = true;
                }
            }

            if (contextCollider != null)
            {
                contextCollider.enabled = false;
            }

            if (skin != null)
            {
                skin.SetWeapon(AnimWeapon.NoWeapon);
                skin.SetDeath();
            }



            OnDeath(this, killer);
            if (killer >= 0)
            {
                Player attackedPlayer = Boot.NetGame.Get(killer);
                if(attackedPlayer != null)
                {
                    attackedPlayer.Character.TakeKill();
                    attackedPlayer.HandleEvent(isZombi ? BattleEvent.SelfKill_Zombi_Achiv : BattleEvent.SelfKill_Zombi, null);
                }

            }

            Boot.NetGame.OnCharDeath(this, killer, isHeadshot);
        }

        /// <summary>
        /// Calls done after time seconds when run as a coroutine.
        /// </summary>
        private IEnumerator Wait(float time, Action done)
        {
            yield return new WaitForSeconds(time);
            done?.Invoke();
        }

        /// <summary>
        /// Does nothing without medkits. The callback runs right after the RPC is sent, not after
        /// the heal is applied.
        /// </summary>
        public void Heal(Action callback)
        {
            if (data.MedKits <= 0) return;
            player.HandleEvent(BattleEvent.UseMedkit, null);

            photonView.RPC("RpcHeal", PhotonTargets.AllViaServer);

            callback();
        }

        /// <summary>
        /// Only the local human applies the heal. The reported heal is the missing amount, e.g. max
        /// 100 and health 35 reports 65. Health is broadcast as full, one medkit is used, and
        /// health is restored.
        /// </summary>
        [PunRPC]
        public void RpcHeal()
        {
            if (NotMine || IsBot) return;
            var healValue = data.maxHealth - Health;

            player.HandleEvent(BattleEvent.Heal, healValue);

            photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.maxHealth);

            RemoveMedKits(1);
            data.SetHealth(data.maxHealth);
            UpdateUIPlayer();
        }

        /// <summary>
        /// Replicas store the owner's absolute jacket value and show the armor mesh while it is
        /// above zero.
        /// </summary>
        [PunRPC]
        public void RpcAddJacket(int val)
        {
            if (IsMine) return;
            syncJacket = val;
            UpdateUIEnemy();
            skin.UpdateJacket(syncJacket > 0);
        }

        [PunRPC]
        public void RpcSendChatMessage(string message, string nick)
        {
        }

        public void SendChatMessage(string message)
        {
            photonView.RPC("RpcSendChatMessage", PhotonTargets.AllViaServer, message, Boot.Data.Profile.nick);
        }

        public void AddMedKits(int val)
        {
            data.SetMedKits(data.MedKits + val);
            Boot.UIRoot.Player.SetMedkits(data.MedKits);
        }

        /// <summary>
        /// Keeps armor in 0..MaxJacket, e.g. 30 armor with val -50 gives 0, and 90 with +20 and a
        /// maximum of 100 gives 100. The absolute value is broadcast so replicas do not build up
        /// rounding or missed deltas.
        /// </summary>
        public void AddJacket(int val)
        {
            var value = Mathf.Clamp(data.Jacket + val, 0, MaxJacket);

            data.SetJaket(value);

            var jacket = (float)data.Jacket / MaxJacket;

            Boot.UIRoot.Player.UpdateJacketIco(data.Jacket > 0);

            Debug.Log("ADD jacket " + jacket + " " + val);

            Boot.UIRoot.Player.SetJaket(jacket);
            skin.UpdateJacket(jacket > 0f);

            photonView.RPC("RpcAddJacket", PhotonTargets.AllViaServer, value);
        }

        /// <summary>
        /// Default removes one medkit, as RpcHeal does.
        /// </summary>
        public void RemoveMedKits(int val = 1)
        {
            data.SetMedKits(data.MedKits - val);
            Boot.UIRoot.Player.SetMedkits(data.MedKits);
        }

        /// <summary>
        /// Only the local human counts kills and updates achievements; on other copies the call
        /// does nothing.
        /// </summary>
        private void TakeKill()
        {
            if (NotMine || IsBot) return;
            PlayerSelf self = player as PlayerSelf;
            if (self != null)
            {
                self.IncreaseKills();
            }
            Boot.Achievements.SetAchievements(AchievementType.Kills);
        }

        /// <summary>
        /// Called on every client from RpcHit, or directly for zone and stuck damage with a null
        /// attacker. Hit effects, the damage direction arrow and damage numbers run wherever they
        /// apply, but stats change only on the local human or on the master's bot.
        /// </summary>
        public void TakeDamage(IAttacker attacker, int damage, bool isHeadshot = false)
        {
            if (IsDead) return;

            if (attacker != null)
            {
                // Damage from a member of the same group is ignored entirely, effects included.
                if (attacker.GroupID == GroupID)
                    return;

                //spawn flesh
                Boot.Data.Game.SpawnFlesh(transform.position + Vector3.up * capsule.height / 2, (attacker.Pos - Pos + Vector3.forward).normalized);
            }

            if (IsMine)
            {
                if (attacker != null)
                {
                    // Signed angle from facing to the attacker: Vector3.Angle gives 0..180, and
                    // the cross product's y sign marks which side, so the UI arrow can point left
                    // or right.
                    Vector3 hitToSelf = attacker.Pos - Pos;
                    float angle = Vector3.Angle(transform.forward, hitToSelf);
                    if (Vector3.Cross(hitToSelf, transform.forward).y < 0f)
                    {
                        angle = -angle;
                    }
                    Boot.UIRoot.DamageDirection.Damage(angle);
                }

                Boot.Vibrator.Vibrate(100);
            }
            else if (attacker != null && attacker.ViewId == Boot.NetGame.SelfPlayer.Character.ViewId)
            {
                if (damage > 0)
                {
                    ShowDamageNumber(damage, Jacket > 0, isHeadshot);
                    Boot.NetGame.SelfPlayer.HandleEvent(BattleEvent.DoneDamage, damage);
                }
            }

            // Past these two checks only the local human (bots are never NotMine) or the master's
            // bot (NotMasterBot is false on the master) remain.
            if (NotMine)
                return;

            if (NotMasterBot)
                return;

            // Armor absorbs first: with 30 armor and 50 damage, 20 reaches health and armor drops
            // to 0; with 80 armor it takes all 50 and keeps 30. AddJacket also updates the UI and
            // broadcasts the new value.
            if (data.Jacket > 0)
            {
                var d = Mathf.Max(0, damage - data.Jacket);
                AddJacket(-damage);
                damage = d;
            }

            var health = Mathf.Max(0, data.Health - damage);
            data.SetHealth(health);
            UpdateUIPlayer();

            player.OnTakeDamage(attacker);

            player.HandleEvent(BattleEvent.TakeDamage, damage);

            // At zero health, zombies get HandleDead as the first handler and others get
            // HandleReincarnation; both handlers are registered with the game mode handler, which
            // then handles the death with this data.
            if (health == 0)
            {
                var handlerFirst = isZombi ? new Action<IAttacker, PlayerData, bool>(HandleDead) : new Action<IAttacker, PlayerData, bool>(HandleReincarnation);

                Boot.GameModeHandler.Set(HandleDead, handlerFirst);
                Boot.GameModeHandler.HandleDeath(attacker, data, isHeadshot);
               
            }

            // Sent after any death handling, so replicas get the final health value.
            photonView.RPC("RpcHealth", PhotonTargets.AllViaServer, data.Health);
        }


        /// <summary>
        /// Armor takes precedence over headshot in the number style, so a headshot on an armored
        /// target shows as armor damage.
        /// </summary>
        private void ShowDamageNumber(int damage, bool haveArmor, bool isHeadshot)
        {
            DamageNumberType numberType = DamageNumberType.Unknown;

            if (haveArmor)
            {
                numberType = DamageNumberType.Armor;
            }
            else
            {
                numberType = isHeadshot ? DamageNumberType.Headshot : DamageNumberType.Damage;
            }
            
            Boot.UIRoot.DamageNumbers.ShowDamage(transform.position + Vector3.up, damage, numberType);

        }

        /// <summary>
        /// Permanent death: it builds the loot (medkits, armor, and each unlocked slot holding a
        /// weapon, with clip plus reserve ammo) and drops it unless the victim was a zombie. It
        /// announces the death with the killer ID (bot view ID or human owner ID, -1 for none) and
        /// removes the body 60 s later.
        /// </summary>
        private void HandleDead(IAttacker attacker, PlayerData data, bool isHeadshot)
        {
            dead = true;
            _uiEnemy.Deactivate();

            var dropList = new List<ItemData>();
            if (data.MedKits > 0)
            {
                dropList.Add(new ItemData()
                {
                    type = ItemType.Medkit,
                    amount = data.MedKits,
                    weapon = string.Empty,
                    name = "Medkits"
                });
            }

            if (data.Jacket > 0)
            {
                dropList.Add(new ItemData()
                {
                    type = ItemType.Jacket,
                    amount = data.Jacket,
                    weapon = string.Empty,
                    name = "Jacket"
                });
            }
            var dataSlots = this.Data.slots;
            var count = dataSlots.Count;
            for (var i = 0; i < count; i++)
            {
                var slot = dataSlots[i];
                if (slot.Locked == false && slot.LackWeapon == false)
                {
                    dropList.Add(new ItemData()
                    {
                        type = ItemType.Weapon,
                        amount = slot.Clip + slot.Ammo,
                        weapon = slot.weapon,
                        name = slot.weapon
                    });
                }
            }

            if(!isZombi)
            {

                NetPlayerDrop(dropList);
            }

            photonView.RPC("RpcDeath", PhotonTargets.AllViaServer, attacker != null ? (attacker.IsBot ? attacker.ViewId : attacker.OwnerId) : -1, isHeadshot);

            StartCoroutine(DelayedDropChar());
        }

        /// <summary>
        /// Turns a killed non-zombie into a zombie instead of removing it; with no attacker or an
        /// existing zombie it does nothing. Health is refilled, the local player's UI switches to
        /// zombie mode, and dead stays true until RpcResponseChangeGroupID clears it.
        /// </summary>
        private void HandleReincarnation(IAttacker attacker, PlayerData data, bool isHeadshot)
        {
            if(!isZombi && attacker != null)
            {
                dead = true;
                data.SetHealth(data.maxHealth);

                if(IsMine)
                {
                    Boot.NetGame.ResetSelfKills();
                    Boot.UIRoot.HideSniperAim(false, false);
                    Boot.UIRoot.Equipment.Deactivate();
                    Boot.UIRoot.Battle.SetZombiMode();
                    Boot.UIRoot.Player.SetZombiMode();
                    Boot.NetGame.SelfPlayer.SetThirdPerson();
                }

                UpdateUIPlayer();

                var attackerID = attacker.IsBot ? attacker.ViewId : attacker.OwnerId;
                StartCoroutine(ChangeGroupID(attackerID));
            }
        }

        /// <summary>
        /// The corpse stays in the world for 60 s before the net game removes it.
        /// </summary>
        private IEnumerator DelayedDropChar()
        {
            yield return new WaitForSeconds(60);

            Boot.NetGame.RemoveBody(this);
        }

        public void NetFire()
        {
            photonView.RPC("RpcFire", PhotonTargets.AllViaServer);
        }

        /// <summary>
        /// Shot sound and muzzle flash play only while the current slot has ammo in the clip.
        /// </summary>
        [PunRPC]
        public void RpcFire()
        {
            if (weapon.Slot != null && weapon.Slot.Clip != 0)
            {
                Skin.charAudio.PlayShotAudio();
                weapon.GunFlash.Show();
            }
        }

        public void HideAllSkinGraphics()
        {
            Skin.View.GetComponent<SwitchPersonView>().HideAll();
            Weapon.WeaponView.SetActive(false);
        }

        /// <summary>
        /// First person lifts the skin root to y 1.5 and lowers the view by 1.45, keeps the
        /// first-person body collider off, and shows the scope only for a sniper weapon.
        /// </summary>
        public void SetFirstPerson()
        {
            fp = true;
            if (Skin != null && Skin.Animator != null && Skin.View != null)
            {
                Debug.Log("character SetFirstPerson");
                Skin.Animator.SetBool("FP", true);
                Skin.View.GetComponent<SwitchPersonView>().FirstPerson();
                Skin.transform.rotation = Quaternion.identity;
                Skin.transform.localPosition = new Vector3(0f, 1.5f, 0f);
                Skin.View.transform.localPosition = new Vector3(0f, -1.45f, 0f);
                _firstPersonCollider?.gameObject.SetActive(false);
                if (weapon.CurrentWeapon?.View.hasSniperAim ?? false)
                    Boot.UIRoot.ShowSniperAim();
            }
        }

        /// <summary>
        /// Third person puts skin and view back at the origin and keeps only the skin's yaw,
        /// dropping any pitch that SetRotation gave it in first person.
        /// </summary>
        public void SetThirdPerson()
        {
            fp = false;
            if (Skin != null && Skin.Animator != null && Skin.View != null)
            {
                Debug.Log("character SetThirdPerson");
                Skin.Animator.SetBool("FP", false);
                Skin.View.GetComponent<SwitchPersonView>().ThirdPerson();
                Skin.transform.localPosition = Vector3.zero;
                Skin.transform.rotation = Quaternion.Euler(0f, Skin.transform.rotation.eulerAngles.y, 0f);
                Skin.View.transform.localPosition = Vector3.zero;
                _firstPersonCollider?.gameObject.SetActive(false);

                if (weapon.CurrentWeapon?.View.hasSniperAim ?? false)
                    Boot.UIRoot.HideSniperAim(false, false);
            }
        }

        [PunRPC]
        public void NetReload()
        {
            photonView.RPC("RpcReload", PhotonTargets.AllViaServer);
        }

        [PunRPC]
        public void RpcReload()
        {
            Skin.charAudio.PlayReloadAudio();
        }

        /// <summary>
        /// Buffered so a master that joins or takes over later still sees the ready signal; only
        /// the master reports it to the stager.
        /// </summary>
        public void SendReady()
        {
            photonView.RPC("RpcReady", PhotonTargets.AllBuffered);
        }

        [PunRPC]
        public void RpcReady()
        {
            if (PhotonNetwork.isMasterClient)
            {
                Boot.Stager.OnCharacterReady(this);
            }
        }

        /// <summary>
        /// Items are sent as a flat int array; only the master creates the shared scene object, so
        /// one drop appears however many clients receive the RPC.
        /// </summary>
        public void NetPlayerDrop(List<ItemData> data)
        {
            if (data == null) return;
            var dataRaw = data.ItemsDataToRaw();
            if (dataRaw == null) return;
            photonView.RPC("RpcPlayerDrop", PhotonTargets.AllBufferedViaServer, dataRaw);
        }

        [PunRPC]
        public void RpcPlayerDrop(int[] raw)
        {
            if (IsMaster == false) return;

            PlayerDrop drop = PhotonNetwork.InstantiateSceneObject("PlayerDrop", transform.position, transform.rotation, 0, null).GetComponent<PlayerDrop>();
            drop.NetWorldItemData(raw);
        }

        public void NetUpdateWorldItem(int viewId, List<ItemData> data)
        {
            if (data == null) return;
            var dataRaw = data.ItemsDataToRaw();
            if (dataRaw == null) return;
            photonView.RPC("RpcUpdateWorldItem", PhotonTargets.AllBufferedViaServer, viewId, dataRaw);
        }

        /// <summary>
        /// `this == null` uses Unity's destroyed-object check, so a buffered RPC arriving after
        /// destruction is ignored. Only the master updates the target item.
        /// </summary>
        [PunRPC]
        public void RpcUpdateWorldItem(int viewId, int[] raw)
        {
            if (this == null || PhotonNetwork.networkingPeer == null) return;
            if (IsMaster == false) return;

            var photonView = PhotonNetwork.networkingPeer.GetPhotonView(viewId);
            if (photonView == null) return;

            var drop = photonView.GetComponent<IWorldItem>();
            if (drop != null)
            {
                drop.NetWorldItemData(raw);
            }
        }

        /// <summary>
        /// Only the master spawns the crate, 10000 units above the caller with the configured radio
        /// loot, and hands it the caller's position as its landing target.
        /// </summary>
        public void NetRadioDrop()
        {
            player.HandleEvent(BattleEvent.UseRadio, null);

            photonView.RPC("RpcRadioDrop", PhotonTargets.AllBufferedViaServer);
        }

        [PunRPC]
        public void RpcRadioDrop()
        {
            if (IsMaster == false) return;

            var drop = PhotonNetwork.InstantiateSceneObject("RadioDrop", transform.position + Vector3.up * 10000f, transform.rotation, 0, null).GetComponent<RadioDrop>();
            drop.NetWorldItemData(Boot.Data.Game.radioDrop.Select(a => a.itemData).ToList().ItemsDataToRaw());
            drop.NetRadioDrop(transform.position);
        }

        // ================================
        private void UpdateUIEnemy()
        {
            if (IsMine) return;
            _uiEnemy.SetHealth((float)syncHealth / syncMaxHealth);
            var jacket = (float)syncJacket / syncMaxJacket;
            _uiEnemy.SetJacketHealth(jacket);

            if (player != null && player.Character != null)
            {
                string str = string.Empty;
                if (!string.IsNullOrEmpty(player.Character.Nickname))
                {
                    int index = player.Character.Nickname.IndexOf("##");
                    if (index > 0)
                        str = player.Character.Nickname.Substring(0, index);
                }

                _uiEnemy.SetName(str);
            }
        }

        /// <summary>
        /// Local human only: fills the HUD health and armor bars from PlayerData and shows the
        /// armor icon and mesh while armor is above zero.
        /// </summary>
        private void UpdateUIPlayer()
        {
            if (NotMine || IsBot) return;
            if (data == null) return;
            Boot.UIRoot.Player.SetHealth((float)data.Health / data.maxHealth);
            var jacket = (float)data.Jacket / MaxJacket;
            Boot.UIRoot.Player.SetJaket(jacket);

            var jacketExists = jacket > 0;
            Boot.UIRoot.Player.UpdateJacketIco(jacketExists);

            if (skin != null)
            {
                skin.UpdateJacket(jacketExists);
            }
        }

        private void SetSkin(int skinId)
        {
            skin.SetSkin(Boot.Data.Game.GetSkin(skinId));
        }

        /// <summary>
        /// Vehicles hide the skin, so animation updates stop while in a car.
        /// </summary>
        private void UpdateSkin()
        {
            if (inCar) return;
            skin.UpdateSkin(speed, grounded, doJump);
        }

        /// <summary>
        /// Zone damage after landing, roughly once per second: zoneTime counts down by deltaTime,
        /// and once below zero it resets to 1.0 and deals ZHealth damage if the position is outside
        /// the zone. Starting from 0, the first frame takes it negative and the next frame checks.
        /// </summary>
        private void UpdateZone()
        {
            if (!landed) return;
            if (zoneTime >= 0)
            {
                zoneTime = zoneTime - Time.deltaTime;
            }
            else
            {
                zoneTime = 1.0f;
                if (!Boot.Stager.IsInZone(transform.position))
                {
                    TakeDamage(null, Boot.Stager.ZHealth);
                }
            }
        }

        #region Player

        /// <summary>
        /// Per-frame input for a character controlled on this client. In a car only the weapon
        /// updates; on the helicopter before the drop nothing past the zone check runs; and the
        /// weapon stays idle until landing unless quick testing is on.
        /// </summary>
        public void FrameUpdateChar()
        {
            if (dead) return;

            if (inCar)
            {
                weapon.UpdateWeapon();
                return;
            }

            if (IsMine || IsMasterBot)
            {
                UpdateZone();
            }

            if (boarded) //на вертолете
            {
                if (!dropped)
                {
                    return;
                }

                SetRotation();
            }
            else
            {
                SetRotation();
            }

            // move is cleared by Update, so this is usually just the normalized stick direction;
            // its strength is kept separately in moveVal.
            move = (move + Boot.UIRoot.Stick.Input).normalized;
            moveVal = Boot.UIRoot.Stick.Val;

            // A jump is queued only when grounded and not already pending; Update performs it and
            // clears the request.
            if (grounded && !doJump && Boot.UIRoot.Battle.JumpPressed)
            {
                doJump = true;
            }

            speed = body.velocity.magnitude;
            UpdateSkin();

            if (!landed && !Boot.Starter.quickTesting)
            {
                return;
            }

            weapon.UpdateWeapon();
        }

        /// <summary>
        /// The body always turns to the camera's yaw; in first person the skin also takes the
        /// camera's pitch, negated.
        /// </summary>
        private void SetRotation()
        {
            if (fp)
            {
                transform.rotation = Quaternion.Euler(0f, Boot.CommonCamera.Horizontal, 0f);
                Skin.transform.rotation = Quaternion.Euler(-Boot.CommonCamera.Vertical, Boot.CommonCamera.Horizontal, 0f);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0f, Boot.CommonCamera.Horizontal, 0f);
            }
        }

        /// <summary>
        /// Bot equivalent of FrameUpdateChar, used only on the master: the AI supplies the speed,
        /// and player input and jumps are zeroed, so Update applies no walking force to bots.
        /// </summary>
        public void FrameUpdateBotChar(float botSpeed, bool updateWeapon)
        {
            if (NotMasterBot)
            {
                return;
            }

            UpdateZone();


            if (boarded)
            {
                if (!dropped)
                {
                    return;
                }
            }

            speed = botSpeed;
            move = Vector2.zero;
            doJump = false;

            UpdateSkin();

            if (updateWeapon)
            {
                weapon.UpdateWeapon();
            }
        }
        #endregion

        /// <summary>
        /// Runs the enemy bar timer, then physics for characters that are on foot and not seated:
        /// ground check, landing detection, walking force, jump, extra air gravity and ground
        /// snapping. The order matters, because ground state must be known before forces are
        /// chosen.
        /// </summary>
        public void Update()
        {
            if (_showUIEnemyTime > 0f)
            {
                _showUIEnemyTime -= Time.deltaTime;

                if (isBot == false)
                {
                    // A human's bar hides when the timer runs out only if it is an enemy of the
                    // local player; allies keep theirs, as set by UpdateGroup.
                    if (_showUIEnemyTime <= 0f && Boot.NetGame.SelfPlayer != null && GroupID != Boot.NetGame.SelfPlayer.Character.GroupID)
                    {
                        _uiEnemy.Deactivate();
                    }
                }
                else
                {
                    //в FrameUpdateBotChar не перезаписанается _showUIEnemyTime и пока оставлено как есть
                    if (_showUIEnemyTime <= 0f)
                    {
                        _uiEnemy.Deactivate();
                    }

                }
            }

            if (boarded)
            {
                if (!dropped)
                {
                    return;
                }
            }

            if (inCar) return;

            prevGrounded = grounded;
            grounded = false;
            groundNormal = Vector3.up;
            RaycastHit hitInfo;
            if (!boarded || dropped)
            {
                // The sphere starts capsule.height above the pivot and travels height plus
                // groundCheckDistance down, ignoring player layers and triggers. With height 2 its
                // centre moves from y+2 to y-0.01.
                if (Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z),
                    capsule.radius * (1f - shellOffset), Vector3.down, out hitInfo, capsule.height + groundCheckDistance, Boot.LayersAllButPlayer,
                    QueryTriggerInteraction.Ignore))
                {
                    // The first ground hit after the drop counts as landing: the local player gets
                    // the battle UI, aiming and first person, and the player is told once.
                    if (dropped && !landed)
                    {
                        landed = true;
                        if (IsMine)
                        {
                            Boot.UIRoot.SetBattle();
                            Boot.UIRoot.Rotate.StartAiming(this);
                            Boot.NetGame.SelfPlayer.SetFirstPerson();
                        }
                        player.OnLanded();
                    }

                    grounded = true;
                    groundNormal = hitInfo.normal;
                }
            }

            if (dead) return;

            if (!prevGrounded && grounded && jumping)
            {
                jumping = false;
            }

            if (Skin != null)
            {
                if (IsMine)
                {
                    // The local player animates from directional input; replicas and bots use the
                    // streamed or AI speed as forward motion only.
                    Skin.SetDirection(move.x * moveVal, move.y * moveVal);
                }
                else if (IsBot)
                {
                    Skin.SetDirection(0f, speed);
                }
                else
                {
                    Skin.SetDirection(0f, speed);
                }
            }

            Vector3 moveVector = (transform.forward * move.y + transform.right * move.x).normalized;
            // Any movement cancels an emote and blocks new ones until input stops.
            if(moveVector != Vector3.zero)
            {
                EndEmodji.SafeRaise(this, EventArgs.Empty);
                _emodjiLock = true;
            }
            else
            {
                _emodjiLock = false;
            }

            float directionalForce = WalkForce;

            var slopeAngle = slopeCurveModifier.Evaluate(Vector3.Angle(groundNormal, Vector3.up));
            if (body == null)
                return;

            // Force = direction × WalkForce × slope factor × stick strength × deltaTime × skin
            // speed factor. E.g. flat ground, full stick, 0.02 s frame and factor 1 gives 60000 ×
            // 0.02 = 1200 units of force.
            Vector3 force = moveVector * directionalForce * slopeAngle * moveVal * Time.deltaTime * skin.SpeedCoeff;

            body.AddForce(force, ForceMode.Force);

            if (grounded)
            {
                if (doJump)
                {
                    // Vertical velocity is cleared first so the jump impulse gives the same height
                    // whether the body was rising or falling.
                    body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z);
                    body.AddForce(Vector3.up * JumpForce, ForceMode.Force);
                    jumping = true;
                    EndEmodji.SafeRaise(this, EventArgs.Empty);
                }
            }
            else
            {
                body.AddForce(Vector3.down * AirGravity * Time.deltaTime, ForceMode.Force);

                // Ground snapping: just after leaving ground without jumping, for example walking
                // off a step or over a crest, velocity is projected onto the surface below if it
                // is flatter than stickGroundAngle, so the character stays on it instead of
                // launching.
                if (prevGrounded && !jumping &&
                    Physics.SphereCast(new Vector3(transform.position.x, transform.position.y + capsule.height, transform.position.z),
                     capsule.radius * (1f - shellOffset), Vector3.down, out hitInfo, capsule.height + groundCheckDistance, Boot.LayersAllButPlayer, QueryTriggerInteraction.Ignore) &&
                    Mathf.Abs(Vector3.Angle(hitInfo.normal, Vector3.up)) < stickGroundAngle)
                {
                    body.velocity = Vector3.ProjectOnPlane(body.velocity, hitInfo.normal);
                }
            }

            // Input is consumed each physics pass; FrameUpdateChar must set it again every frame.
            move = Vector2.zero;
            doJump = false;
        }

        /// <summary>
        /// Sent to all and ignored if already in a car: the character becomes a passenger with no
        /// physics, no colliders and a hidden skin.
        /// </summary>
        [PunRPC]
        private void RpcEnterCar()
        {
            if (inCar) return;
            inCar = true;

            body.isKinematic = true;
            capsule.enabled = false;
            contextCollider.enabled = false;
            skin.Deactivate();
            UpdateGroup();
        }

        /// <summary>
        /// Places the character at the exit point and restores physics and skin. Human copies
        /// reselect their weapon, and the owner resends its emote choice.
        /// </summary>
        [PunRPC]
        private void RpcLeaveCar(Vector3 position)
        {
            transform.position = position;
            inCar = false;

            // Re-enables whichever of body, capsule and context collider exist.
            ResetBody();
            skin.Activate();
            if(NotBot && weapon != null)
            {
                weapon.ReselectSlot();
            }
            UpdateGroup();
            if (IsMine)
                photonView.RPC("RpcSetEmodjiId", PhotonTargets.AllBufferedViaServer, Boot.Data.Profile.emodji);
        }

        private void ResetBody()
        {
            if (body != null)
                body.isKinematic = false;

            if (capsule != null)
                capsule.enabled = true;

            if (contextCollider != null)
                contextCollider.enabled = true;
        }

        public IVehicle ActiveVehicle => _vehicle;

        /// <summary>
        /// Local side of entering: the camera follows the vehicle, replicas are told through
        /// RpcEnterCar, and the reticle follows the vehicle's setting.
        /// </summary>
        public void OnGetInVehicle(IVehicle vehicle)
        {
            EndEmodji.SafeRaise(this, EventArgs.Empty);
            Debug.Log("ENTER CAR");
            Boot.CameraSetTarget(vehicle.Transform, vehicle.GetConfig());

            _vehicle = vehicle;
            photonView.RPC("RpcEnterCar", PhotonTargets.All);
            Boot.UIRoot.SetCar();
            if (vehicle.IsShowReticle)
                Boot.UIRoot.Battle.ShowReticle();
            else
                Boot.UIRoot.Battle.HideReticle();
        }

        /// <summary>
        /// Exceptions are logged rather than thrown, so a vehicle that is already gone does not
        /// stop the return to on-foot control.
        /// </summary>
        public void OnGetOutCar(IVehicle vehicle)
        {
            try
            {
                _vehicles.Remove(vehicle);
                Boot.UIRoot.SetBattle();
                UpdateUIPlayer();
                if (_vehicle != null)
                    photonView.RPC("RpcLeaveCar", PhotonTargets.All, _vehicle.GetOutPos.position);
                _vehicle = null;
                if (Boot.NetGame.SelfPlayer != null)
                {
                    Boot.NetGame.SelfPlayer.SetPersonController();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("## " + ex.Message);
            }
        }

        public void InputGetIn(IVehicle vehicle)
        {
            vehicle.GetIn();
        }

        /// <summary>
        /// Used on despawn: a seated character is taken out locally without a network message, the
        /// car is placed at the origin, and every tracked or occupied vehicle is reset and emptied
        /// with its state subscription removed.
        /// </summary>
        public void ClearCars()
        {
            if (_vehicle != null)
            {
                RpcLeaveCar(Vector3.zero);
            }
            else
                ResetBody();

            foreach (var v in _vehicles)
            {
                v.OnStateChanged -= Car_OnStateChanged;
                v.Reset();
                v.GetOut();
            }
            _vehicles.Clear();

            if (_vehicle != null)
            {
                _vehicle.Reset();
                _vehicle.GetOut();
            }
            _vehicle = null;
        }

        /// <summary>
        /// Expects an occupied vehicle in _vehicle.
        /// </summary>
        public void InputGetOut()
        {
            Debug.LogFormat("CHAR InputGetOut {0} {1} {2} {3}", photonView.owner.NickName, photonView.ownerId, photonView.viewID, IsMaster ? "master" : "client");
            _vehicle.GetOut();
        }

        /// <summary>
        /// Each nearby vehicle's get-in button is enabled only while it has no driver.
        /// </summary>
        private void UpdateCars()
        {
            for (var i = 0; i < _vehicles.Count; i++)
            {
                _vehicles[i].UIGetIn.SetEnabled(_vehicles[i].LackChar);
            }
        }

        private void Car_OnStateChanged(IVehicle vehicle)
        {
            UpdateCars();
        }

        /// <summary>
        /// Only the local human, alive and not a zombie, collects vehicles it walks near; each is
        /// added once and subscribed so its button updates when occupancy changes.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (NotMine || IsBot) return;

            if (!CanTakeVehicle()) return;
            if (other.attachedRigidbody == null) return;
            var vehicle = other.attachedRigidbody.GetComponent<BaseVehicle>();

            if (vehicle == null) return;
            if (_vehicles.Contains(vehicle)) return;

            vehicle.OnStateChanged += Car_OnStateChanged;
            _vehicles.Add(vehicle);
            UpdateCars();
        }

        /// <summary>
        /// Undoes OnTriggerEnter for a tracked vehicle, hiding its get-in button.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (NotMine || IsBot) return;

            if (other.attachedRigidbody == null) return;
            var vehicle = other.attachedRigidbody.GetComponent<BaseVehicle>();

            if (vehicle == null) return;

            if (!_vehicles.Contains(vehicle)) return;

            vehicle.OnStateChanged -= Car_OnStateChanged;
            vehicle.UIGetIn.SetEnabled(false);
            _vehicles.Remove(vehicle);

            UpdateCars();
            Boot.BrakeManager.ResetHack();
        }

        private float _showUIEnemyTime = 0f;

        /// <summary>
        /// Shows a remote character's bar for enemyBarTime seconds after a hit; Update counts the
        /// timer down and hides it.
        /// </summary>
        public void OnHit()
        {
            if (IsDead || IsMine) return;
            _uiEnemy.Activate();
            _showUIEnemyTime = Boot.Data.Game.enemyBarTime;
        }

        #region 
        public int OwnerId => photonView.ownerId;
        /// <summary>
        /// Bots add a configured offset to their view ID, and kill credit uses a bot's ViewId but a
        /// human's OwnerId, so the two kinds of ID are told apart.
        /// </summary>
        public int ViewId => IsBot ?  photonView.viewID + Boot.Data.Game.botSystem.botFakeViewIdOffset : photonView.viewID;
        public Vector3 Pos => transform.position;
        public bool IsHostile => true;
        public string Nickname
        {
            get 
            {
                // Falls back to an empty name when the view or owner is missing, which
                // UpdateUIEnemy then shows as a blank name.
                if (photonView != null && photonView.owner != null)
                    return photonView.owner.NickName;
                return string.Empty;
            }
        }
        public TargetType Type => TargetType.Character;
        /// <summary>
        /// Sent to all clients so every player sees the impact or explosion at the miss point.
        /// </summary>
        public void NetMiss(Vector3 point, Vector3 normal, bool isExplosion)
        {
            photonView.RPC("RpcMiss", PhotonTargets.All, point, normal, isExplosion);
        }

        [PunRPC]
        public void RpcMiss(Vector3 point, Vector3 normal, bool isExplosion)
        {
            if(isExplosion)
            {
                Boot.Data.Game.SpawnExplosion(point, normal);
            }
            else
            {
                Boot.Data.Game.SpawnImpact(point, normal);
            }
        }

        /// <summary>
        /// Damage is cast to int, which truncates, e.g. 12.9 becomes 12. The local bar shows at
        /// once and every client runs TakeDamage through RpcHit.
        /// </summary>
        public void NetTakeDamage(IAttacker attacker, float damage, bool isHeadshot)
        {
            OnHit();
            
            photonView.RPC("RpcHit", PhotonTargets.All, (int)damage, attacker.ViewId, isHeadshot);
        }

        [PunRPC]
        public void RpcHit(int damage, int attackerId, bool isHeadshot)
        {
            // Returns without damage when the attacker's view cannot be found or has no IAttacker.
            PhotonView attackerPhotonView = PhotonView.Find(attackerId);
            if (attackerPhotonView == null) return;
            IAttacker attacker = attackerPhotonView.GetComponent<IAttacker>();
            if (attacker != null)
            {
                TakeDamage(attacker, damage, isHeadshot);
            }
        }
        #endregion
        UnityEngine.Transform ITarget.transform => transform;
        UnityEngine.Transform IAttacker.transform => transform;
        /// <summary>
        /// Starts with an empty handler, so RpcDeath can raise it without a null check.
        /// </summary>
        public event CharHandler OnDeath = (a, b) => { };
        /// <summary>
        /// Polls every 0.5 s until the ground check in Update reports contact, then freezes the
        /// corpse and disables its collider.
        /// </summary>
        private IEnumerator GroundedDeath()
        {
            var w = new WaitForSeconds(0.5f);
            while (!grounded)
            {
                yield return w;
            }
            body.isKinematic = true;
            capsule.enabled = false;
        }

        public bool IsCanTriggerSpawnPoint()
        {
            return true;
        }
    }
}
