/*
 * Shows a short feed of kill messages, with at most maxMessages on screen. Each message is a
 * spawned FadeMessage that despawns itself when it fades. Before a new message is added, the list
 * drops those that have despawned, and the oldest is despawned when the feed is full.
 */
using System.Collections.Generic;
using Battle_Royale;
using UnityEngine;

namespace Assets.Battle_Royale.Scripts.UI.Battle
{
    using Player = global::Battle_Royale.Player;

    public class KillsPanel : MonoBehaviour
    {
        [SerializeField] private Transform content;
        [SerializeField] private int maxMessages = 4;
        [SerializeField] private float messageTime = 5f;

        private readonly List<FadeMessage> messages = new List<FadeMessage>();

        public void Reset()
        {
            foreach (var message in messages)
                if (message.Spawned)
                    message.Despawn();
            messages.Clear();
        }

        public void AddKillMessage(Player killer, Player victim, bool isHeadShot)
        {
            messages.RemoveAll(m => m.NotSpawned);
            if (messages.Count >= maxMessages)
            {
                messages[0].Despawn();
                messages.RemoveAt(0);
            }

            // A null killer or a self kill leaves the killer part empty, which gives " > Name".
            string text = (killer == null || killer == victim ? "" : Name(killer)) + " > " + Name(victim) + (isHeadShot ? " " + Boot.Localization.Get("headshot") : "");
            var fadeMessage = Boot.Spawn<FadeMessage>(content);
            fadeMessage.Show(text, messageTime);
            messages.Add(fadeMessage);
        }

        private static string Name(Player player)
        {
            if (player.IsSelf)
                return Boot.Localization.Get("you");

            string name = player.PlayerName ?? string.Empty;
            // Everything from the first ## onward is cut, so Ace##7 shows as Ace.
            int index = name.IndexOf("##");
            return index >= 0 ? name.Substring(0, index) : name;
        }
    }
}
