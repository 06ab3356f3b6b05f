/*
 * Read-only camera settings: pivot height and slot placement, starting angles with their allowed
 * ranges, smoothing and timing values, sphere cast and closest distance, ignored layers, and
 * offsets.
 */
using UnityEngine;

namespace Battle_Royale
{
    public interface ICameraConfig
    {
        float PivotHeight { get; }
        float SlotOffset { get; }
        float StartHorizontal { get; }
        float StartVertical { get; }
        Vector2 RangeVertical { get; }
        Vector2 RangeHorizontal { get; }
        float SmoothTurning { get; }
        float ClipMoveTime { get; }
        float ReturnTime { get; }
        float SphereCast { get; }
        float ClosestDistance { get; }
        bool AttachToFollow { get; }
        LayerMask IgnoreLayers { get; }
        Vector3 CameraOffset { get; }
        Vector3 SlotPosition { get; }
    }
}
