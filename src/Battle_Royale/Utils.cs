/*
 * Static helpers for gameplay math and formatting: sorting raycast hits, rounding, UI drag
 * positions, random angles, circle points, distances on the horizontal XZ plane, target lookup
 * from colliders, weighted random picks, time formatting and path trimming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Battle_Royale
{
    public static class Utils
    {
        /// <summary>
        /// Orders raycast hits by ascending distance; because the interface is non-generic,
        /// Array.Sort boxes each hit.
        /// </summary>
        private class DistanceHitComparer : System.Collections.IComparer
        {
            public int Compare(System.Object x, System.Object y)
            {
                float distance = ((RaycastHit) x).distance;
                return distance.CompareTo(((RaycastHit) y).distance);
            }
        }

        /// <summary>
        /// Rounds to three decimals, e.g. 1.23456 becomes 1.235.
        /// </summary>
        public static float Drop3(float val)
       {
           return Mathf.Round(val * 1000f) / 1000f;
       }

        private static DistanceHitComparer distanceHitComparer = new DistanceHitComparer();

        /// <summary>
        /// Sorts only the first length entries, leaving anything after them untouched.
        /// </summary>
        public static void SortHitsByDistance(RaycastHit[] hits, int length)
        {
            Array.Sort(hits, 0, length, distanceHitComparer);
        }


        public static Vector3 GetDragWorldPos(RectTransform transform, PointerEventData eventData)
        {
            Vector3 worldPoint;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform, eventData.position, eventData.pressEventCamera,
                out worldPoint);
            return worldPoint;
        }

        public static float RandomAngle()
        {
            // Whole degrees from 0 to 359, because the int Range excludes its upper bound.
            return (float) Random.Range(0, 360);
        }


        /// <summary>
        /// The angle is in degrees, measured clockwise from +Y, since sine drives x and cosine
        /// drives y. E.g. angle 90 with radius 2 around the origin gives (2, 0).
        /// </summary>
        public static Vector2 CirclePoint(Vector2 center, float radius, float angle)
        {
            return new Vector2(center.x + radius * Mathf.Sin(angle * Mathf.Deg2Rad),
                               center.y + radius * Mathf.Cos(angle * Mathf.Deg2Rad));
        }


        /// <summary>
        /// Compares squared distances on the XZ plane to avoid a square root, and ignores y. The
        /// reversed z subtraction makes no difference once squared.
        /// </summary>
        public static bool PlaneDistCloser(Vector3 a, Vector3 b, float dist)
        {
            float dx = b.x - a.x;
            float dy = a.z - b.z;
            return dx * dx + dy * dy < (dist * dist);
        }

        public static float PlaneDistSquared(Vector3 a, Vector3 b)
        {
            float dx = b.x - a.x;
            float dy = a.z - b.z;
            return dx * dx + dy * dy;
        }

        
        
        
        /// <summary>
        /// Looks for a target on the collider, then on its grandparent, which covers colliders
        /// nested two levels below the target. A target whose ViewId equals ignoreViewId counts as
        /// none.
        /// </summary>
        public static ITarget FindTarget(int ignoreViewId, Collider collider)
        {
            var target = collider.GetComponent<ITarget>();

            if ((target == null) && (collider.transform.parent != null) &&
                (collider.transform.parent.parent != null))
            {
                target = collider.transform.parent.parent.GetComponent<ITarget>();
            }

            if ((target != null) && (ignoreViewId == target.ViewId))
            {
                target = null;
            }

            return target;
        }

        
        /// <summary>
        /// Same lookup, but ignores any target whose ViewId is in the list.
        /// </summary>
        public static ITarget FindTarget(List<int> ignoreViewId, Collider collider)
        {
            var target = collider.GetComponent<ITarget>();

            if ((target == null) && (collider.transform.parent != null) &&
                (collider.transform.parent.parent != null))
            {
                target = collider.transform.parent.parent.GetComponent<ITarget>();
            }

            if ((target != null) && (ignoreViewId.Contains(target.ViewId)))
            {
                target = null;
            }

            return target;
        }


        /// <summary>
        /// Picks an index with a chance proportional to its value by matching a random number below
        /// the total against running sums. For {1, 3}, a roll of 0 returns 0 and rolls 1 to 3
        /// return 1. Returns 0 when nothing matches, as with an empty or all-zero array.
        /// </summary>
        public static int GetWeighedValue(int[] values)
        {
            var weigth = values.Sum();
            var rnd = UnityEngine.Random.Range(0, weigth);
            var x = 0;
            for (int i = 0; i < values.Length; i++)
            {
                x += values[i];
                if (rnd < x) return i;
            }

            return 0;
        }

        /// <summary>
        /// Up to 60 seconds returns bare seconds, so 60 shows as "60". Under an hour gives m:ss,
        /// e.g. 125 becomes "2:05". Longer times give h:mm:ss from the TimeSpan parts, which drops
        /// whole days: 90000 becomes "1:00:00".
        /// </summary>
        public static string FormatSeconds(int sec)
        {
            TimeSpan t = TimeSpan.FromSeconds(sec);
            if (sec <= 60)
            {
                return sec.ToString();
            }

            if (sec < 3600)
            {
                return string.Format("{0:D0}:{1:D2}",
                    t.Minutes,
                    t.Seconds);
            }
            
           
            
            return string.Format("{0:D0}:{1:D2}:{2:D2}", 
                t.Hours,
                t.Minutes, 
                t.Seconds);

        }

        /// <summary>
        /// Returns the part of a slash-separated path after the first segment equal to
        /// rootDirectory, e.g. "Assets/Resources/Ui/Icon" with "Resources" gives "Ui/Icon". Logs an
        /// error and returns null when no segment matches; a root in the last segment gives an
        /// empty string. Only '/' counts as a separator.
        /// </summary>
        public static string FullPathToResourcePath(string path, string rootDirectory)
        {
            var pathElements = path.Split( '/');
            var id = new List<string>(pathElements).IndexOf(rootDirectory);
            if (id == -1)
            {
                Debug.LogError("RootDirectoryNotFound");
                return null;
            }

            var folderPath = "";
            for (int i = id + 1; i < pathElements.Length; i++)
            {
                if (i == id + 1)
                {
                    folderPath += pathElements[i];
                }
                else
                { 
                    folderPath += "/" + pathElements[i];
                }
            }

            return folderPath;

        }
    }
}
