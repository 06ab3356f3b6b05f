/*
 * Fixed names and paths for the start scene, map naming, the network app name and the saved
 * profile, with two string tests. The static constructor derives the start scene name from its
 * path before any member is read.
 */
using System.IO;
using UnityEngine;

namespace Battle_Royale
{
    public static class Constants
    {
        public static readonly string StartSceneName;
        public const string StartScenePath = "Assets/Battle_Royale/Content/Maps/Start.unity";
        public const string NetAppName = "battle_royale";
        public const string MapPrefix = "Map_";
        
        private const string ResourcesDirName = "/Resources/";
        
        
        public const string ProfileFileExtension = ".save";
        public const string profileFilename = "profile";
        public static readonly string ProfileFilename = Path.Combine(Application.persistentDataPath, profileFilename + ProfileFileExtension);

        static Constants()
        {
            // Strips folder and extension, so the start scene name here is "Start".
            StartSceneName = Path.GetFileNameWithoutExtension(StartScenePath);
        }

        public static bool IsMapName(string name)
        {
            return name.StartsWith(MapPrefix);
        }

        public static bool IsResourceFilePath(string path)
        {
            // True only when the file sits directly under a Resources folder: "a/Resources/b.png"
            // passes, "a/Resources/x/b.png" does not.
            return path.EndsWith(ResourcesDirName + Path.GetFileName(path));
        }
    }
}
