/*
 * Serializable pairing of a URL with its button sprite.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    [Serializable]
    public class AdsData
    {
        public string url;
        public Sprite buttonIcon;
    }
}
