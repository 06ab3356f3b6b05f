/*
 * Local player. It reads its name from the saved profile and resets kills when a game starts. It
 * also starts a battle statistics record at that point. Each frame it forwards input to the
 * battle, equipment and match UI before updating its character. It switches the camera between the
 * helicopter, first-person and third-person setups.
 */
using System.Collections;
using Assets.Battle_Royale.Scripts.Battle;
using Assets.Battle_Royale.Scripts.Player;
using UnityEngine;

namespace Battle_Royale
{
    public class PlayerSelf : Player
    {
        public override bool IsSelf { get { return true; } }
        public override string PlayerName { get { return Boot.Data.Profile.nick; } }
        public int Kills { get; set; }
        public PlayerBattleStatistic Statistic { get; private set; }

        protected override void GameStarted()
        {
            Kills = 0;
            // The room name is empty when there is no Photon room. The statistic also becomes
            // playerBattleEventsDispatcher.
            Statistic = new PlayerBattleStatistic(PhotonNetwork.room != null ? PhotonNetwork.room.Name : string.Empty, Boot.Starter.mapBattleName, Boot.GameModeHandler.GameMode);
            playerBattleEventsDispatcher = Statistic;
        }

        protected override IEnumerator OnSetChar()
        {
            // Waits one frame before checking hasChar, then switches to third person and reports
            // the character as ready.
            yield return null;

            if (!hasChar)
                yield break;

            SetThirdPerson();
            _character.SendReady();
        }

        protected override void OnFrameUpdate()
        {
            Boot.UIRoot.Battle.UpdateInput();
            Boot.UIRoot.Equipment.UpdateInput();
            Boot.UIRoot.Match.UpdateInput();

            _character.FrameUpdateChar();
        }

        public void IncreaseKills()
        {
            Kills++;
            // In zombie mode a kill by a non-zombie counts as KilledZombie. In every other case,
            // including a kill by a zombie, it counts as KilledEnemy.
            bool zombie = Boot.GameModeHandler.GameMode == GameMode.Zombies && !_character.IsZombi;
            HandleEvent(zombie ? BattleEvent.KilledZombie : BattleEvent.KilledEnemy, null);
            Boot.NetGame.UpdateCharacterArray();
        }

        public void EnterHeli(Transform heli, Transform seat)
        {
            if (!hasChar)
                return;

            _character.EnterHeli(seat);
            Boot.CameraSetTarget(heli, Boot.CameraHeliConfig);
            Boot.UIRoot.SetChopper();
        }

        public void HeliDrop(Transform drop)
        {
            // Drops only a character that boarded and has not dropped yet, so repeated calls do
            // nothing.
            if (!hasChar || !_character.Boarded || _character.Dropped)
                return;

            _character.HeliDrop(drop);
            Boot.UIRoot.SetDrop();
            SetThirdPerson();
        }

        public void SetFirstPerson()
        {
            if (!hasChar)
                return;

            _character.SetFirstPerson();
            Boot.CameraSetTarget(_character.transform, Boot.CameraFPConfig);
        }

        public void SetThirdPerson()
        {
            if (!hasChar)
                return;

            _character.SetThirdPerson();
            Boot.CameraSetTarget(_character.transform, Boot.CameraCharConfig);
        }

        public void SetPersonController()
        {
            // Picks the camera that matches the character's current view. Without a character it
            // falls through to SetThirdPerson, which then returns without effect.
            if (hasChar && _character.IsFP)
                SetFirstPerson();
            else
                SetThirdPerson();
        }

        public void ShowSkinGraphics()
        {
            // Returns when there is no character, skin or view. A missing SwitchPersonView still
            // lets the weapon view be shown.
            if (!hasChar || _character.Skin == null || _character.Skin.View == null)
                return;

            var view = _character.Skin.View.GetComponent<SwitchPersonView>();
            if (view != null)
            {
                if (_character.IsFP)
                    view.FirstPerson();
                else
                    view.ThirdPerson();
            }

            if (_character.Weapon != null && _character.Weapon.WeaponView != null)
                _character.Weapon.WeaponView.SetActive(true);
        }
    }
}
