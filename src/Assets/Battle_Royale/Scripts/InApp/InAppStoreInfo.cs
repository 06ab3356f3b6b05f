/*
 * Holds one product's ids for the Google Play and iTunes stores.
 */
using System;

namespace Assets.Battle_Royale.Scripts.InApp
{
    [Serializable]
    public class InAppStoreInfo
    {
        public string googleplayId;

        public string itunesId;
    }
}
