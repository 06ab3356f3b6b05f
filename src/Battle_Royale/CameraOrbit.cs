/*
 * Third-person orbit camera that follows a target and turns with rotate input from the UI.
 * SetTarget loads a camera config and places the rig at once. Each FollowTarget step then adds the
 * rotate input to yaw and pitch, clamps them to the config's ranges, moves to the target unless
 * static, and eases the rotation. It also pulls the camera in along the pivot's back when a sphere
 * cast hits something.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CameraOrbit : PivotBasedCameraRig
    {
        [SerializeField] private GameObject pseudoFog;

        private ICameraConfig _config = NullCameraConfig.NullCamConfig;
        private float _horizontal;
        private float _vertical;
        private float _distance;
        private bool _static;

        public Transform CamSlot => m_Cam;
        public Vector3 Forward => m_Pivot.forward;
        public float Horizontal => _horizontal;
        public float Vertical => _vertical;

        protected override void Awake()
        {
            base.Awake();
            pseudoFog.SetActive(false);
        }

        public void SetTarget(Transform target, ICameraConfig config)
        {
            SetTarget(target);
            _config = config;
            // Horizontal starts from the target's yaw plus the config offset; for example, target
            // yaw 90 and StartHorizontal 30 give 120.
            _horizontal = (target != null ? target.rotation.eulerAngles.y : 0f) + config.StartHorizontal;
            _vertical = config.StartVertical;
            _distance = config.SlotOffset;
            m_Pivot.localPosition = new Vector3(0f, config.PivotHeight, 0f);
            if (target != null)
            {
                transform.position = target.position;
                // With deltaTime 0 the follow step snaps: the turn factor becomes 1 and the wall
                // distance is set without easing.
                FollowTarget(0f);
            }
        }

        public void SetStatic()
        {
            _static = true;
            transform.localPosition = Vector3.zero;
        }

        public void ResetStatic()
        {
            _static = false;
        }

        public void ActivatePseudoFog()
        {
            pseudoFog.SetActive(true);
        }

        public void DeactivatePseudoFog()
        {
            pseudoFog.SetActive(false);
        }

        protected override void FollowTarget(float deltaTime)
        {
            if (Boot.UIRoot != null && Boot.UIRoot.Rotate != null)
            {
                var look = Boot.UIRoot.Rotate.Rotate;
                _horizontal += look.x;
                _vertical += look.y;
            }

            var range = _config.RangeHorizontal;
            // A range whose x is not below its y turns clamping off for that axis; for example,
            // (0, 0) leaves the angle free.
            if (range.x < range.y)
            {
                _horizontal = Mathf.Clamp(_horizontal, range.x, range.y);
            }
            range = _config.RangeVertical;
            if (range.x < range.y)
            {
                _vertical = Mathf.Clamp(_vertical, range.x, range.y);
            }

            if (!_static)
            {
                // When static, the rig keeps its place; SetStatic has already zeroed its local
                // position.
                transform.position = m_Target.position;
            }

            var yaw = Quaternion.Euler(0f, _horizontal, 0f);
            // A negative x rotation tilts the view up, so a larger vertical value looks higher.
            var pitch = Quaternion.Euler(-_vertical, 0f, 0f);
            // Per-frame easing: SmoothTurning 10 at deltaTime 0.02 covers 0.2 of the remaining
            // turn. A SmoothTurning of zero snaps.
            float t = _config.SmoothTurning > 0f && deltaTime > 0f ? Mathf.Clamp01(_config.SmoothTurning * deltaTime) : 1f;
            transform.rotation = Quaternion.Slerp(transform.rotation, yaw, t);
            m_Pivot.localRotation = Quaternion.Slerp(m_Pivot.localRotation, pitch, t);

            // The camera sits at the slot position, moved back along the pivot's forward by the
            // current distance.
            m_Cam.localPosition = _config.SlotPosition - Vector3.forward * ProtectFromWallClip(deltaTime);
        }

        private float ProtectFromWallClip(float deltaTime)
        {
            float target = _config.SlotOffset;
            RaycastHit hit;
            // Casts backward from the pivot up to SlotOffset, skipping the ignore layers and
            // trigger colliders; a hit on the target's own rigidbody does not count.
            if (target > 0f && Physics.SphereCast(m_Pivot.position, _config.SphereCast, -m_Pivot.forward, out hit, target, ~_config.IgnoreLayers.value, QueryTriggerInteraction.Ignore)
                && (hit.rigidbody == null || hit.rigidbody.transform != m_Target))
            {
                // ClosestDistance is a floor: the camera never comes closer than that, even when
                // the wall is nearer.
                target = Mathf.Max(_config.ClosestDistance, hit.distance);
            }

            if (deltaTime <= 0f)
            {
                _distance = target;
            }
            else
            {
                float time = target < _distance ? _config.ClipMoveTime : _config.ReturnTime;
                // Pulling in uses ClipMoveTime and moving back out uses ReturnTime. For example,
                // distance 4, target 2, ClipMoveTime 0.1 and deltaTime 0.02 give a Lerp factor of
                // 0.2 and a distance of 3.6. A time of 0 snaps.
                _distance = time > 0f ? Mathf.Lerp(_distance, target, deltaTime / time) : target;
            }
            return _distance;
        }
    }
}
