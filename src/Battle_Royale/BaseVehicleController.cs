/*
 * Drives a vehicle's rigidbody from the on-screen stick, on the client that owns the occupant. The
 * body is kinematic while empty and dynamic while occupied; BaseVehicle switches it on every
 * client, and getting out also stops movement. Move turns input into a forward speed that
 * approaches its target by m_Acceleration per second, and it steers only while moving.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
    public class BaseVehicleController : MonoBehaviour
    {
        [SerializeField]
        private float m_MaxSpeed = 15f;
        [SerializeField]
        private float m_ReverseSpeed = 5f;
        [SerializeField]
        private float m_Acceleration = 10f;
        [SerializeField]
        private float m_SteerSpeed = 60f;

        protected Rigidbody m_Rigidbody;
        private BaseVehicle _vehicle;
        private bool _moving;

        public virtual bool IsMove => _moving;

        private void Awake()
        {
            m_Rigidbody = GetComponent<Rigidbody>();
            _vehicle = GetComponent<BaseVehicle>();
        }

        protected virtual void Start()
        {
            _vehicle.InVehicle += OnInVehicle;
            _vehicle.OutVehicle += OnOutVehicle;
            // Starts kinematic until someone gets in.
            OutVehicleAll();
        }

        private void FixedUpdate()
        {
            if (_vehicle.HasChar && _vehicle.Character.IsMine && Boot.UIRoot != null)
            {
                // A dead occupant gives zero input, so the vehicle slows to a stop.
                var input = _vehicle.Character.IsDead ? Vector2.zero : Boot.UIRoot.Stick.Input;
                // Stick y feeds both throttle and brake: y 1 targets 15 forward, while y -0.5
                // gives footbrake 0.5 and targets -2.5, reversing at up to m_ReverseSpeed.
                Move(input.x, input.y, input.y, 0f);
            }
        }

        public virtual void InVehicleAll()
        {
            m_Rigidbody.isKinematic = false;
        }

        public virtual void OutVehicleAll()
        {
            m_Rigidbody.isKinematic = true;
        }

        protected virtual void OnInVehicle(object sender, EventArgs e)
        {
        }

        protected virtual void OnOutVehicle(object sender, EventArgs e)
        {
            _moving = false;
            m_Rigidbody.velocity = Vector3.zero;
        }

        public virtual void Move(float steering, float accel, float footbrake, float handbrake)
        {
            steering = Mathf.Clamp(steering, -1f, 1f);
            accel = Mathf.Clamp01(accel);
            footbrake = -Mathf.Clamp(footbrake, -1f, 0f);
            handbrake = Mathf.Clamp01(handbrake);

            float target = (accel * m_MaxSpeed - footbrake * m_ReverseSpeed) * (1f - handbrake);
            // Speed starts from the current forward velocity; with m_Acceleration 10 and a 0.02 s
            // step, it changes by at most 0.2 per step.
            float speed = Mathf.MoveTowards(Vector3.Dot(m_Rigidbody.velocity, transform.forward), target, m_Acceleration * Time.deltaTime);
            _moving = Mathf.Abs(speed) > 0.1f;

            if (_moving && steering != 0f)
            {
                // Sign(speed) flips the steering direction when reversing.
                var turn = Quaternion.Euler(0f, steering * m_SteerSpeed * Mathf.Sign(speed) * Time.deltaTime, 0f);
                m_Rigidbody.MoveRotation(m_Rigidbody.rotation * turn);
            }

            var velocity = transform.forward * speed;
            // Vertical velocity is kept so gravity and slopes still act.
            m_Rigidbody.velocity = new Vector3(velocity.x, m_Rigidbody.velocity.y, velocity.z);
        }
    }
}
