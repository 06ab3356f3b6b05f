/*
 * Holds a three-part build number and formats it as major.minor.revnum with no padding, so 1, 4
 * and 27 give "1.4.27".
 */
namespace Battle_Royale
{
	using Object = UnityEngine.Object;
    using Ui     = UnityEngine.UI;
    using Debug  = UnityEngine.Debug;

    using UnityEngine;
    
    using System;

    // ReSharper disable once InconsistentNaming
    public struct BuildVersion
    {
        public int    major;
        public int    minor;
        public int    revnum;
        
        public override string ToString()
        {
            return string.Format("{0}.{1}.{2}",major,minor,revnum);
        }
    }
}
