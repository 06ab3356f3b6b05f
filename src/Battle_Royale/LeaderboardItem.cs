/*
 * Fills one leaderboard row with a player's name, rate and position, and clears it again. SetData
 * writes the values from a LeaderboardData object into three UI Text fields, and Reset blanks
 * those same three fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class LeaderboardItem : MonoBehaviour
    {
        [SerializeField]
        private Text playerName;
        [SerializeField]
        private Text delimeter;
        [SerializeField]
        private Text playerRate;
        [SerializeField]
        private Text playerPosition;

        /// <summary>
        /// A null argument returns at once and leaves the row's current text as it was. An empty or
        /// null name is replaced with "Name" on the passed object itself, so the caller's data is
        /// changed too.
        /// </summary>
        public void SetData(LeaderboardData data)
        {
            if (data == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(data.name))
            {
                data.name = "Name";
            }

            playerName.text = data.name;
            playerRate.text = data.rate;
            playerPosition.text = data.position;
        }

        /// <summary>
        /// Only the name, rate and position texts are cleared; the delimiter text is left alone.
        /// </summary>
        public void Reset()
        {
            playerName.text = string.Empty;
            playerRate.text = string.Empty;
            playerPosition.text = string.Empty;
        }
    }
}
