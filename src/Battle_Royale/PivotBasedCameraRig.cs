namespace Battle_Royale {
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Photon;
using Battle_Royale;


public abstract class PivotBasedCameraRig : AbstractTargetFollower {
    protected Transform m_Cam;                  // The transform of the camera
    protected Transform m_Pivot;                            // The point at which the camera pivots around
    protected Vector3 m_LastTargetPosition;


    /// <summary>
    /// Requires a Camera among the children; the pivot is the camera's direct parent transform.
    /// </summary>
    protected virtual void Awake() {
        m_Cam = GetComponentInChildren<Camera>().transform;
        m_Pivot = m_Cam.parent;
    }
}
}
