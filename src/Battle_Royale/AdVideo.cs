/*
 * Serializable video entry that exposes a clip, a URL and a skip time through read-only properties
 * over private serialized fields.
 */
using System;
using UnityEngine;
using UnityEngine.Video;

namespace Battle_Royale
{
    [Serializable]
    public class AdVideo
    {
        public VideoClip Clip => clip;
        public string Url => url;
        public float SkipTime => skipTime;

        [SerializeField]
        private VideoClip clip;
        [SerializeField]
        private string url;
        [SerializeField]
        private float skipTime = 5f;
    }
}
