/*
 * Quality settings: a view distance, and a resolution divider that defaults to 1.
 */
using System;

namespace Battle_Royale
{
    [Serializable]
    public class QualityParams
    {
        public float ViewDistance;
        public int ResolutionDivider = 1;
    }
}
