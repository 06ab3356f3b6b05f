/*
 * Decides whether a bot's logic should run. The null object always answers no. BotUpdateCondition
 * answers yes only when the player has a character, its bot state is not Disabled, and this client
 * is the Photon master client.
 */
using UnityEngine;

namespace Battle_Royale
{
    public interface IBotUpdateCondition
    {
        bool IsUpdate();
    }

    public class NullBotUpdateCondition : IBotUpdateCondition
    {
        public static IBotUpdateCondition Instance = new NullBotUpdateCondition();

        public bool IsUpdate()
        {
            return false;
        }
    }

    public class BotUpdateCondition : IBotUpdateCondition
    {
        private Player _player;

        public BotUpdateCondition(Player player)
        {
            _player = player;
        }

        public bool IsUpdate()
        {
            if (!_player.HasCharacter)
                return false;

            if (_player.BotState == BotState.Disabled)
                return false;

            // Only the room's master client drives bots.
            if(!PhotonNetwork.isMasterClient)
                return false;

            return true;
        }
    }
}
