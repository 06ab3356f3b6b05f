/*
 * Platform implementations of IVibrator. Only the Android class does anything: it calls the Java
 * system vibrator through JNI. The iOS and fallback classes have empty bodies.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class AndroidVibrator : IVibrator
    {
        /// <summary>
        /// These static initializers run once, in declaration order, and each needs the one before
        /// it: the UnityPlayer class gives the current activity, and the activity gives the
        /// vibrator service.
        /// </summary>
        public static AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        public static AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
        public static AndroidJavaObject vibrator = currentActivity.Call<AndroidJavaObject> ("getSystemService", "vibrator");

        public void Vibrate(long milliseconds)
        {
            vibrator.Call("vibrate", milliseconds);
        }

        public void Cancel()
        {
            vibrator.Call("cancel");
		}
    }
    
    public class IOSVibrator : IVibrator
    {
        public void Vibrate(long milliseconds)
        {
        }
    }

    public class OtherPlatformsVibrator : IVibrator
    {
        public void Vibrate(long milliseconds)
        {
        
        }
    }
}
