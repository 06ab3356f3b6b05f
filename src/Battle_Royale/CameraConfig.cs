/*
 * A ScriptableObject asset that serves camera tuning values through ICameraConfig as read-only
 * properties backed by serialized fields. Values are edited on the asset and only read at runtime.
 * The field initializers are the defaults a new asset starts with.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CameraConfig : ScriptableObject, ICameraConfig
    {
        /// <summary>
        /// Each [SerializeField] sits at the end of a property's line but applies to the field on
        /// the line below.
        /// </summary>
        public float PivotHeight     { get { return _pivotHeight; }} [SerializeField]
        private float _pivotHeight = 4f;
        public float SlotOffset      { get { return slotOffset; }} [SerializeField]
        private float slotOffset = 7f;
        public float StartHorizontal { get { return startHorizontal; }} [SerializeField]
        private float startHorizontal;
        public float StartVertical   { get { return startVertical; }} [SerializeField]
        private float startVertical = -20f;
        public Vector2 RangeVertical { get { return rangeVertical; }} [SerializeField]
        private Vector2 rangeVertical = new Vector2(-70f, 30f);
        public Vector2 RangeHorizontal { get { return _rangeHorizontal; }} [SerializeField]
        private Vector2 _rangeHorizontal = new Vector2(0f, 0f);
        public float SmoothTurning   { get { return smoothTurning; }} [SerializeField]
        private float smoothTurning = 10f;
        public float ClipMoveTime     { get { return clipMoveTime; }} [SerializeField]
        private float clipMoveTime = 0.05f;
        public float ReturnTime      { get { return returnTime; }} [SerializeField]
        private float returnTime = 0.2f;
        public float SphereCast      { get { return sphereCast; }} [SerializeField]
        private float sphereCast = 0.1f;
        public float ClosestDistance { get { return closestDistance; }} [SerializeField]
        private float closestDistance = 0.5f;
        public bool    AttachToFollow{ get { return attachToFollow; }} [SerializeField]
        private bool attachToFollow ;
        public LayerMask IgnoreLayers{ get { return ignoreLayers; }} [SerializeField]
        private LayerMask ignoreLayers;
        public Vector3 CameraOffset  { get { return cameraOffset; }} [SerializeField]
        private Vector3 cameraOffset = Vector3.zero;
        public Vector3 SlotPosition  { get { return slotPosition; }} [SerializeField]
        private Vector3 slotPosition = Vector3.zero;
    }
}
