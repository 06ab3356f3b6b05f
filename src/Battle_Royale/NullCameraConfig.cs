/*
 * Null-object ICameraConfig that returns zero, false, an empty mask or zero vectors for every
 * setting, so callers can hold a config without null checks.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Battle_Royale
{
    public class NullCameraConfig : ICameraConfig
    {
        /// <summary>
        /// Holds no state, so one shared instance serves every caller.
        /// </summary>
        [UsedImplicitly, NotNull]
        public static ICameraConfig NullCamConfig = new NullCameraConfig();
        
        public float PivotHeight         { get { return 0f; } }
        public float SlotOffset          { get { return 0f; } }
        public float StartHorizontal     { get { return 0f; } }
        public float StartVertical       { get { return 0f; } }
        public Vector2 RangeVertical     { get { return Vector2.zero; } }
        public Vector2 RangeHorizontal   { get { return Vector2.zero; } }
        public float SmoothTurning       { get { return 0f; } }
        public float ClipMoveTime         { get { return 0f; } }
        public float ReturnTime          { get { return 0f; } }
        public float SphereCast          { get { return 0f; } }
        public float ClosestDistance     { get { return 0f; } }
        public bool    AttachToFollow    { get { return false; } }
        /// <summary>
        /// The int 0 converts to a LayerMask with no layers set.
        /// </summary>
        public LayerMask IgnoreLayers    { get { return 0; } }
        public Vector3 CameraOffset      { get { return Vector3.zero; } }
        public Vector3 SlotPosition      { get { return Vector3.zero; } }
    }
}
