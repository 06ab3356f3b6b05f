/*
 * Serializable record pairing a string id with an integer value.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class AchievementData
    {
        public string id;
        public int value;
    }
}
