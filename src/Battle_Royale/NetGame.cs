/*
 * Runs a match from the lobby to the result as a state machine: Idle, Scene, Connecting, Loading,
 * Match, Finished, and back to Idle through Leave. StartGame plays a lobby scene, then Connect and
 * the Photon callbacks join or create a room. The battle map then loads and the local Character is
 * instantiated. Spawn, despawn and death reports keep the player lists and the UI counters
 * current. Each step checks the state first, so late or repeated callbacks do nothing, and a death
 * or victory ends in ShowResult, which pays the reward and records stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Battle_Royale.Scripts.Battle;
using Assets.Battle_Royale.Scripts.Battle.BattleEventListeners;
using UnityEngine;

namespace Battle_Royale
{
    public class NetGame : BaseObj, INetGame
    {
        private enum State
        {
            Idle,
            Scene,
            Connecting,
            Loading,
            Match,
            Finished
        }

        /// <summary>
        /// Every transition checks this value first; only Fail and Leave return to Idle.
        /// </summary>
        private State state;
        private PlayerSelf selfPlayer;
        private readonly List<Player> players = new List<Player>();
        /// <summary>
        /// The same entries as players minus the local player; target and ally counts look only
        /// here.
        /// </summary>
        private readonly List<Player> otherPlayers = new List<Player>();
        private int botsTarget;
        /// <summary>
        /// Counted where FillBots runs, on the master client, and used by PlayersCount.
        /// </summary>
        private int botsSpawned;
        private bool resultSent;

        public event EventHandler Disconnected;

        public PlayerSelf SelfPlayer { get { return selfPlayer; } }
        public List<Player> Players { get { return players; } }
        public List<Player> OtherPlayers { get { return otherPlayers; } }
        /// <summary>
        /// True when there is no room or the local player is alone in it.
        /// </summary>
        public bool IsOfflineBotGame { get { return PhotonNetwork.room == null || PhotonNetwork.room.PlayerCount <= 1; } }
        public int Targets { get { return Count(false); } }
        public int AlliesCount { get { return Count(true); } }
        public int PlayersCount { get { return (PhotonNetwork.room != null ? PhotonNetwork.room.PlayerCount : 1) + botsSpawned; } }

        protected override void OnSpawn()
        {
            selfPlayer = Boot.Get<PlayerSelf>();
        }

        // Start: the lobby scene plays (Skip calls again), then the room

        public void StartGame()
        {
            // A call while the scene plays skips it and connects at once; the later scene callback
            // then finds the state changed and does nothing. Calls in other states are ignored.
            if (state == State.Scene)
            {
                Connect();
                return;
            }

            if (state != State.Idle)
                return;

            state = State.Scene;
            if (Boot.IDCreator == null)
                Boot.CreateGameMode(Boot.Starter.GameMode);

            var lobby = Boot.MapMenu as MapLobby;
            if (lobby == null)
            {
                Connect();
                return;
            }

            // Connect runs when the lobby scene finishes; without a lobby map there is no scene,
            // and it connects at once.
            lobby.StartRandomScene(Connect);
        }

        private void Connect()
        {
            if (state != State.Scene)
                return;

            state = State.Connecting;
            Boot.UIRoot.SetBlack(true);
            // The network name joins the nickname and the PlayFab id with "##".
            PhotonNetwork.playerName = Boot.Data.Profile.nick + "##" + Boot.PlayFabClient.PlayFabClientId;

            // If a connection is already under way, OnConnectedToMaster calls JoinRoom when it
            // completes.
            if (PhotonNetwork.connectedAndReady)
                JoinRoom();
            else if (!PhotonNetwork.connecting)
                PhotonNetwork.ConnectUsingSettings(Application.version);
        }

        private void JoinRoom()
        {
            if (state == State.Connecting && !PhotonNetwork.inRoom)
                PhotonNetwork.JoinRandomRoom();
        }

        /// <summary>
        /// PUN calls these methods by name. Both lead to JoinRoom, which acts only while connecting
        /// and outside a room.
        /// </summary>
        private void OnConnectedToMaster()
        {
            JoinRoom();
        }

        private void OnJoinedLobby()
        {
            JoinRoom();
        }

        private void OnPhotonRandomJoinFailed(object[] codeAndMsg)
        {
            // No room with space was found, so a new one is opened with the configured player
            // limit; a null name lets the server choose one.
            if (state == State.Connecting)
                PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = Boot.Starter.maxPlayers }, null);
        }

        private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
        {
            Fail();
        }

        private void OnFailedToConnectToPhoton(object cause)
        {
            Fail();
        }

        private void Fail()
        {
            // Only failures while connecting or loading count; later ones are ignored.
            if (state != State.Connecting && state != State.Loading)
                return;

            state = State.Idle;
            Boot.Game.FailConnection();
        }

        private void OnJoinedRoom()
        {
            if (state != State.Connecting)
                return;

            state = State.Loading;
            // OnMapBattleLoaded receives the map once loading completes.
            Boot.LoadMapBattle(OnMapBattleLoaded);
        }

        private void OnMapBattleLoaded(BaseMap map)
        {
            if (state != State.Loading)
                return;

            state = State.Match;
            resultSent = false;
            Boot.UIRoot.BlackHideHints();
            players.Clear();
            otherPlayers.Clear();
            botsSpawned = 0;
            // Random.Range with ints excludes the upper bound, hence the +1; for example, minBots
            // 2 and maxBots 5 give 2 to 5 bots.
            botsTarget = Boot.Starter.addBots ? UnityEngine.Random.Range(Boot.Starter.minBots, Boot.Starter.maxBots + 1) : 0;

            var spawn = Boot.MapBattle.PlayerSpawns.RandomElement().transform;
            // Only the local character is created here; bots come later from FillBots.
            PhotonNetwork.Instantiate("Character", spawn.position, spawn.rotation, 0);
        }

        private void OnDisconnectedFromPhoton()
        {
            // Listeners hear every disconnect, whatever the state.
            Disconnected?.Invoke(this, EventArgs.Empty);

            if (state == State.Connecting || state == State.Loading)
            {
                Fail();
                return;
            }

            if (state != State.Match && state != State.Finished)
                return;

            // A disconnect during a match counts as a loss at place Targets + 1. In Finished, the
            // resultSent check in OnBattleFinished keeps an earlier result.
            OnBattleFinished(BattleFinishParams.BattleFinishReason.Disconnect, 0, Targets + 1);
            Boot.UIRoot.LeaveGame();
        }

        // Wait stage: bots come in as the wait goes by (part 0..1), at its end as many as the match needs

        public void FillBots(float part)
        {
            // Only the master client adds bots, and only during a match.
            if (state != State.Match || !PhotonNetwork.isMasterClient)
                return;

            var starter = Boot.Starter;
            int humans = PhotonNetwork.room.PlayerCount;
            // need grows with the wait: botsTarget 7 at part 0.5 gives ceil(3.5) = 4. At the end
            // the count rises to fill minPlayers, then free slots cap it. For example, minPlayers
            // 10 with 2 humans asks for 8, and maxPlayers 8 cuts that to 6.
            int need = Mathf.CeilToInt(botsTarget * Mathf.Clamp01(part));
            if (part >= 1f && starter.addBots)
                need = Mathf.Max(need, starter.minPlayers - humans);
            need = Mathf.Min(need, starter.maxPlayers - humans);

            // Only the difference from bots already spawned is created, so repeated calls with
            // rising part add bots step by step and never remove any.
            while (botsSpawned < need)
            {
                botsSpawned++;
                var point = Boot.MapBattle.RandomLobbyWaypoint();
                var offset = UnityEngine.Random.insideUnitCircle * 2f;
                // Each bot appears within 2 units of a random lobby waypoint, facing a random
                // direction.
                PhotonNetwork.Instantiate("BotCharacter", point.position + new Vector3(offset.x, 0f, offset.y), Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f), 0);
            }
        }

        public void OnBattleStarted()
        {
            foreach (var player in players)
                player.OnHeliLaunched();

            if (selfPlayer.HasCharacter)
            {
                selfPlayer.HandleEvent(BattleEvent.Start, null);
                // The local player gets the start event and the bot count only if it has a
                // character.
                selfPlayer.HandleEvent(BattleEvent.BotAmountChanges, botsSpawned);
            }

            Boot.Analytics.BattleStart();
            Boot.UIRoot.Match.ActiveBtnMap(true);
            UpdateCharacterArray();
        }

        // Characters

        public void OnCharSpawned(Character character)
        {
            Player player;
            // A bot gets a BotPlayer on the master client and a plain Player elsewhere. The local
            // character reuses selfPlayer, and every other character gets a new Player.
            if (character.IsBot)
                player = PhotonNetwork.isMasterClient ? Boot.Spawn<BotPlayer>() : Boot.Spawn<Player>();
            else if (character.IsMine)
                player = selfPlayer;
            else
                player = Boot.Spawn<Player>();

            players.Add(player);
            // selfPlayer stays out of otherPlayers, so counts never include it.
            if (player != selfPlayer)
                otherPlayers.Add(player);

            player.SetChar(character);
            Boot.GameModeHandler.AddUser(character);

            if (player == selfPlayer)
                Boot.UIRoot.SetWait();

            UpdateCharacterArray();
        }

        public void OnCharDespawned(Character character)
        {
            var player = players.Find(p => p.Character == character);
            if (player == null)
                return;

            players.Remove(player);
            otherPlayers.Remove(player);

            // selfPlayer is kept for later matches, so it is reset and reparented instead of
            // despawned.
            if (player == selfPlayer)
            {
                selfPlayer.Deinit();
                selfPlayer.transform.SetParent(Boot.Transform, false);
            }
            else
            {
                player.Despawn();
            }

            UpdateCharacterArray();
            CheckVictory();
        }

        public void OnCharDeath(Character character, int killer, bool isHeadshot)
        {
            if (state != State.Match && state != State.Finished)
                return;

            var victim = players.Find(p => p.Character == character);
            // Killer ids match bots by view id and humans by owner id, as Get does; a negative id
            // means no killer.
            var killerPlayer = killer >= 0 ? Get(killer) : null;
            if (victim != null)
                Boot.UIRoot.Match.AddKillMessage(killerPlayer, victim, isHeadshot);

            UpdateCharacterArray();

            if (character.IsMine)
            {
                Boot.UIRoot.SetObserver();
                // The camera follows the killer when one is known; otherwise it stays as it was.
                if (killerPlayer != null && killerPlayer.Character != null)
                    Boot.CameraSetTarget(killerPlayer.Character.transform, Boot.CameraCharConfig);
                Finish(false);
            }
            else
            {
                // Another character's death may leave no targets, which wins the match for the
                // local player.
                CheckVictory();
            }
        }

        public void RemoveBody(Character character)
        {
            // Only the owner, or the master client for its bots, destroys the body, since
            // PhotonNetwork.Destroy acts for the owner or the master.
            if (character != null && character.PhotonSpawned && character.IsDead && (character.IsMine || character.IsMasterBot))
                PhotonNetwork.Destroy(character.gameObject);
        }

        public Player Get(int id)
        {
            foreach (var player in players)
            {
                var character = player.Character;
                // Bots are instantiated by the master client and so share its owner id; they are
                // told apart by view id instead.
                if (character != null && (character.IsBot ? character.ViewId : character.OwnerId) == id)
                    return player;
            }
            return null;
        }

        // Groups

        public void UpdateGroupID(int requester, int groupId)
        {
            // Any group change refreshes every character's group display.
            UpdateAlianceUI();
        }

        public void UpdateAlianceUI()
        {
            foreach (var player in players)
                if (player.Character != null)
                    player.Character.UpdateGroup();
        }

        public void UpdateCharacterArray()
        {
            var match = Boot.UIRoot.Match;
            // Solo mode shows targets and own kills. Group modes show targets and the group size,
            // which counts the local player only while alive.
            if (Boot.GameModeHandler.GameMode == GameMode.PlayAlone)
            {
                match.SetTargets(Targets);
                match.SetVictims(selfPlayer.Kills);
                return;
            }

            var self = selfPlayer.Character;
            match.SetGroup(Targets, AlliesCount + (self != null && self.NotDead ? 1 : 0));
        }

        public void SwitchSide(int requester, int groupId)
        {
            UpdateAlianceUI();
            UpdateCharacterArray();
        }

        public void Reincarnation(Character character)
        {
            if (!character.IsZombi)
                character.SetZombi();

            UpdateCharacterArray();
            CheckVictory();
        }

        public void ResetSelfKills()
        {
            selfPlayer.Kills = 0;
            UpdateCharacterArray();
        }

        private int Count(bool allies)
        {
            var self = selfPlayer.Character;
            // Characters in the default group are skipped below, so with no local character
            // nothing counts as an ally.
            int group = self != null ? self.GroupID : Character.DEFAULT_GROUP_ID;
            int count = 0;
            foreach (var player in otherPlayers)
            {
                var character = player.Character;
                if (character == null || character.IsDead || character.GroupID == Character.DEFAULT_GROUP_ID)
                    continue;
                // A character in the local character's group is an ally, and one in any other
                // group is a target. For example, with local group 3, another living character in
                // group 3 is an ally and one in group 5 is a target.
                if ((character.GroupID == group) == allies)
                    count++;
            }
            return count;
        }

        // End of the match

        private void CheckVictory()
        {
            var self = selfPlayer.Character;
            // Victory needs the local character alive, the battle stage active, and no targets
            // left.
            if (state == State.Match && self != null && self.NotDead && Boot.Stager != null && Boot.Stager.Stage == BattleStage.Battle && Targets == 0)
                Finish(true);
        }

        private void Finish(bool victory)
        {
            if (state != State.Match)
                return;

            state = State.Finished;
            Boot.Stager.SetEnd();
            // A loss passes the current target count, placing the player at Targets + 1; a victory
            // passes 0, which is first place.
            StartCoroutine(ShowResult(victory, victory ? 0 : Targets));
        }

        // Kills made in the same moment arrive later by RPC: the result waits for them
        private IEnumerator ShowResult(bool victory, int targets)
        {
            // Leave stops this coroutine, so leaving during the wait skips the reward.
            yield return new WaitForSeconds(2f);

            int kills = selfPlayer.Kills;
            // The group size passed counts the allies plus the local player.
            int reward = Boot.GameModeHandler.GetReward(targets, AlliesCount + 1, kills);
            int place = targets + 1;

            Boot.Data.AddMoney(reward);
            Boot.Analytics.MoneyChanged(Analytics.ItemChangeType.Reward, "battle", victory ? "victory" : "defeat", reward, Boot.UIRoot.GetMenuState.ToString());

            var profile = Boot.Data.Profile;
            profile.battles++;
            profile.SaveRequest();
            Boot.Analytics.UpdateBattleNumber(profile.battles);
            Boot.Achievements.SetAchievements(AchievementType.Rounds);
            if (kills > 0)
                Boot.LeaderboardManager.UpdatePlayerStatistics(kills, LeaderboardManager.StatisticsNameKills);
            if (victory)
            {
                Boot.Achievements.SetAchievements(AchievementType.Wins);
                Boot.LeaderboardManager.UpdatePlayerStatistics(1, LeaderboardManager.StatisticsNameWinners);
            }

            // Runs after the reward is paid, so the finish event carries the paid amount.
            OnBattleFinished(BattleFinishParams.BattleFinishReason.Normal, reward, place);

            Boot.UIRoot.SetObserver();
            if (victory)
                Boot.UIRoot.Victory.Show(reward, kills, 1);
            else
                Boot.UIRoot.Defeat.Show(reward, kills, place);
        }

        public void OnBattleFinished(string reason, int reward, int place)
        {
            if (state == State.Match)
            {
                state = State.Finished;
                if (Boot.Stager != null)
                    Boot.Stager.SetEnd();
            }

            // resultSent lets only the first finish call send, and nothing is sent before the
            // local player has statistics.
            if (resultSent || selfPlayer.Statistic == null)
                return;

            resultSent = true;
            selfPlayer.HandleEvent(BattleEvent.End, new BattleFinishParams { finishReason = reason, battleReward = reward });
            Boot.Analytics.PlayerBattleFinish(place, selfPlayer.Statistic.GetStatsForAnalytics());
        }

        // Back to the lobby

        public void Leave()
        {
            // Stopping coroutines first keeps a pending ShowResult from paying out after leaving.
            StopAllCoroutines();
            state = State.Idle;

            Boot.UIRoot.Victory.Deactivate();
            Boot.UIRoot.Defeat.Deactivate();
            Boot.CameraSetTarget(null, NullCameraConfig.NullCamConfig);

            // Iterating from the end keeps the loop valid if players shrinks while it runs. Only
            // the local player's own characters and the master client's bots are destroyed here.
            for (int i = players.Count - 1; i >= 0; i--)
            {
                var character = players[i].Character;
                if (character != null && (character.IsMine || character.IsMasterBot))
                    PhotonNetwork.Destroy(character.gameObject);
            }

            var heli = Boot.Stager != null ? Boot.Stager.Heli : null;
            if (heli != null && heli.Launched)
                heli.Despawn();

            if (PhotonNetwork.inRoom)
                PhotonNetwork.LeaveRoom();

            Boot.Get<PeriodicAdShower>().CheckShow(Analytics.AdsPlacement.BattleResult);
            // The menu map loads, and the main menu is shown after it.
            Boot.LoadMapMenu(map => Boot.UIRoot.SetMenuMain());
        }
    }
}
