/*
 * Projects a 3D vector onto the horizontal plane, putting z into the 2D y component.
 */
using UnityEngine;

namespace Battle_Royale
{
    public static class Vector3Ex
    {
        public static Vector2 GetXZ(this Vector3 source)
        {
            return new Vector2(x: source.x, y: source.z);
        }
    }
}
