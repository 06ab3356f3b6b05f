/*
 * Serializable pair of an integer index and a float value.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class PerksStats
    {
        public int index;
        public float per;
    }
}
