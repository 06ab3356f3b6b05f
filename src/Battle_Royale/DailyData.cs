/*
 * Serializable pair of a day index and a time kept as text.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class DailyData
    {
        [SerializeField]
        public int day;
        [SerializeField]
        public string time;
    }
}
