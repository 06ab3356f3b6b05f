/*
 * Runs the match phases on a networked object. The master client counts down and fills bots while
 * waiting. It starts the helicopter phase once enough players are present and ready, then launches
 * the helicopter. During battle it drops a random radio and shrinks the zone. Once per second, and
 * on each stage change, the master broadcasts stage, timer, zone center and radius by RPC; each
 * client applies them and refreshes the match text. Each client rolls its own zone center in
 * Awake, but the master's broadcast overwrites it. After a local SetEnd, updates and stage RPCs
 * are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle_Royale
{
    public class StageController : MonoBehaviour
    {
        [SerializeField] private Transform outlineCenter;
        [SerializeField] private float heliDistance = 540f;
        [SerializeField] private float zoneDelay = 20f;
        [SerializeField] private int zoneHealth = 2;
        [SerializeField] private RandomRadioDropPlaceFinder dropFinder;

        private BattleStage stage;
        private float timer;
        private float tick;
        private Helicopter heli;
        private Vector2 zCenter;
        private float zRadius;
        private readonly List<int> ready = new List<int>();
        private Localization localization;
        private PhotonView photonView;

        public BattleStage Stage { get { return stage; } }
        public Helicopter Heli { get { return heli; } }
        public Transform OutlineCenter { get { return outlineCenter; } }
        public Vector2 ZCenter { get { return zCenter; } }
        public float ZRadius { get { return zRadius; } }
        /// <summary>
        /// ZHealth doubles once the zone has shrunk to zoneUpSpeedRadius or below; for example,
        /// zoneHealth 2 becomes 4.
        /// </summary>
        public int ZHealth { get { return zRadius > Boot.Starter.zoneUpSpeedRadius ? zoneHealth : zoneHealth * 2; } }

        private void Awake()
        {
            var starter = Boot.Starter;
            // Offsets the outline center by a random point within zoneSpawn. Only the master's
            // roll reaches other clients, through RpcStage.
            zCenter = new Vector2(outlineCenter.position.x, outlineCenter.position.z) + Random.insideUnitCircle * starter.zoneSpawn;
            zRadius = starter.zoneRadius;
            stage = BattleStage.Wait;
            timer = starter.wait;
            photonView = GetComponent<PhotonView>();
            Boot.SetStager(this);
        }

        /// <summary>
        /// Must run before UpdateStage, which reads localization in the wait, helicopter and battle
        /// stages.
        /// </summary>
        public void InitLocalization()
        {
            localization = Boot.Localization;
        }

        public bool IsInZone(Vector3 position)
        {
            return Vector2.Distance(new Vector2(position.x, position.z), zCenter) <= zRadius;
        }

        public void OnCharacterReady(Character character)
        {
            // Stores view ids without duplicates, so the count equals the number of distinct ready
            // characters.
            if (!ready.Contains(character.ViewId))
                ready.Add(character.ViewId);
        }

        public void SetEnd()
        {
            // End is terminal: Update and RpcStage both stop acting once it is set.
            stage = BattleStage.End;
            UpdateStage();
        }

        private void Update()
        {
            // Only the master client advances the timer and stage; other clients change state only
            // through the RPCs.
            if (!PhotonNetwork.isMasterClient || stage == BattleStage.End)
                return;

            var starter = Boot.Starter;
            timer -= Time.deltaTime;

            switch (stage)
            {
                case BattleStage.Wait:
                    // Passes the elapsed fraction of the wait, for example 0.6 for a 30 s wait
                    // with 12 s left. A zero wait passes 1.
                    Boot.NetGame.FillBots(starter.wait > 0 ? 1f - timer / starter.wait : 1f);
                    int count = Boot.NetGame.PlayersCount;
                    // Starts once the wait has expired with at least minPlayers, or as soon as
                    // maxPlayers are present. In both cases, the ready count must also reach the
                    // Photon room's player count.
                    if ((timer <= 0f && count >= starter.minPlayers || count >= starter.maxPlayers) && ready.Count >= PhotonNetwork.room.PlayerCount)
                    {
                        stage = BattleStage.Heli;
                        timer = starter.countdown;
                        NetStage();
                    }
                    break;

                case BattleStage.Heli:
                    if (timer <= 0f)
                        LaunchHeli();
                    break;

                case BattleStage.Battle:
                    // True only on the frame the timer crosses zero, so the radio is spawned at
                    // that moment rather than on every later frame.
                    if (timer <= 0f && timer + Time.deltaTime > 0f)
                        DropRandomRadio();
                    if (timer <= 0f && zRadius > 0f)
                        zRadius = Mathf.Max(0f, zRadius - (zRadius > starter.zoneUpSpeedRadius ? starter.zoneSpeed : starter.zoneUpSpeed) * Time.deltaTime);
                    break;
            }

            // This runs in every stage but End, so clients get the master's timer and zone at
            // least once a second.
            tick -= Time.deltaTime;
            if (tick <= 0f)
            {
                tick = 1f;
                NetStage();
            }
        }

        private void NetStage()
        {
            photonView.RPC("RpcStage", PhotonTargets.All, (int)stage, timer, zCenter, zRadius);
        }

        [PunRPC]
        public void RpcStage(int netStage, float netTimer, Vector2 center, float radius)
        {
            // Ignores broadcasts after a local SetEnd, so a late update cannot pull this client
            // back to an earlier stage.
            if (stage == BattleStage.End)
                return;

            stage = (BattleStage)netStage;
            timer = netTimer;
            zCenter = center;
            zRadius = radius;
            UpdateStage();
        }

        private void LaunchHeli()
        {
            var dir = Random.insideUnitCircle.normalized;
            // A zero vector from insideUnitCircle normalizes to zero, which would give the
            // helicopter no direction, so up is used instead.
            if (dir == Vector2.zero)
                dir = Vector2.up;

            // Sent to all clients, so each one spawns its own helicopter with the same direction.
            photonView.RPC("RpcLaunchHeli", PhotonTargets.All, dir);
        }

        [PunRPC]
        public void RpcLaunchHeli(Vector2 dir)
        {
            // Every client switches to Battle and sets the zone delay here, without waiting for
            // the next RpcStage.
            stage = BattleStage.Battle;
            timer = zoneDelay;

            var starter = Boot.Starter;
            var center = outlineCenter.position;
            // Starts heliDistance back from the center, opposite dir and heliHeight above it, so
            // the flight passes over the center. For example, dir (1, 0) and distance 540 places
            // it 540 units along -x.
            var position = new Vector3(center.x - dir.x * heliDistance, center.y + starter.heliHeight, center.z - dir.y * heliDistance);
            // Time to reach the center. For example, 540 units at speed 60 gives 9 s, which makes
            // the last Launch argument 23.
            float dropTime = heliDistance / starter.heliSpeed;

            heli = Boot.Spawn<Helicopter>();
            Boot.NetGame.OnBattleStarted();
            heli.Launch(position, dir, starter.heliSpeed, dropTime, dropTime * 2f + 5f);
            UpdateStage();
        }

        private void DropRandomRadio()
        {
            // Created as a scene object high above the map, then placed by NetRadioDrop at the
            // point dropFinder returns for the current zone.
            var drop = PhotonNetwork.InstantiateSceneObject("RandomRadioDrop", Vector3.up * 10000f, Quaternion.identity, 0, null).GetComponent<RandomRadioDrop>();
            // The drop's contents come from the game data's radioDrop list, converted to raw item
            // data.
            drop.NetWorldItemData(Boot.Data.Game.radioDrop.Select(a => a.itemData).ToList().ItemsDataToRaw());
            drop.NetRadioDrop(dropFinder.FindFreePlaceByCircle(zRadius, zCenter));
        }

        public void UpdateStage()
        {
            var match = Boot.UIRoot.Match;
            // Rounds the countdown up to whole seconds, so 4.2 s shows as 5; a negative timer
            // counts as 0.
            int seconds = Mathf.CeilToInt(Mathf.Max(0f, timer));

            switch (stage)
            {
                case BattleStage.Wait:
                    match.SetMatch(localization.Get("waitPlayers") + " " + Boot.NetGame.PlayersCount + "/" + Boot.Starter.maxPlayers);
                    // Once the wait time has run out, the time text is blank.
                    match.SetTime(seconds > 0 ? Utils.FormatSeconds(seconds) : string.Empty);
                    break;

                case BattleStage.Heli:
                    match.SetMatch(localization.Get("battleStarts"));
                    match.SetTime(Utils.FormatSeconds(seconds));
                    break;

                case BattleStage.Battle:
                    // After the zone delay ends, both lines are blank while the zone keeps
                    // shrinking.
                    match.SetMatch(seconds > 0 ? localization.Get("zoneShrinks") : string.Empty);
                    match.SetTime(seconds > 0 ? Utils.FormatSeconds(seconds) : string.Empty);
                    break;

                default:
                    match.SetMatch(string.Empty);
                    match.SetTime(string.Empty);
                    break;
            }
        }
    }
}
