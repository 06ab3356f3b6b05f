/*
 * Drives a tank body and its engine sound. It switches the rigidbody between kinematic and
 * physical, and turns the wheel colliders on or off, as a driver gets in or out. The public Move
 * override tracks whether the tank is idling or driving from the acceleration input and swaps
 * between the idle and driving clips only on a change. The private Move and Turn helpers move the
 * rigidbody straight from stored input values, keep it on the ground plane and undo steps that
 * tilt it too far.
 */
using Battle_Royale;
using UnityEngine;

namespace Battle_Royale
{
    public class TankController : BaseVehicleController
    {
        public int m_PlayerNumber = 1;         
        public float m_Speed = 12f;
        public float m_TurnSpeed = 180f;
        public AudioSource m_MovementAudio;
        public AudioClip m_EngineIdling;
        public AudioClip m_EngineDriving;
        public float m_PitchRange = 0.2f;
        public bool canRotateInIdle;

        private Vector3 _lastPosition = Vector3.zero;
        private string m_MovementAxisName;
        private string m_TurnAxisName;
        private float m_MovementInputValue;
        private float m_TurnInputValue;
        private float m_OriginalPitch;
        private ParticleSystem[] m_particleSystems;
        [SerializeField]
        private GameObject wheelCollidersParent;
        /// <summary>
        /// isStay and isMove are always set together as opposites, so each audio swap happens once
        /// per change of state.
        /// </summary>
        private bool isStay = true;
        private bool isMove;
        public override bool IsMove => isMove;

        /// <summary>
        /// Enabling the wheels and turning off kinematic mode hands the body over to physics while
        /// someone drives.
        /// </summary>
        public override void InVehicleAll()
        {
            wheelCollidersParent.SetActive(true);
            m_Rigidbody.isKinematic = false;
        }
        public override void OutVehicleAll()
        {
            m_Rigidbody.isKinematic = true;
            wheelCollidersParent.SetActive(false);
        }

        /// <summary>
        /// Starts the idle loop on entry; the driving clip replaces it only after Move sees
        /// non-zero acceleration.
        /// </summary>
        protected override void OnInVehicle(object sender, System.EventArgs e)
        {
            if (m_MovementAudio != null)
            {
                m_MovementAudio.clip = m_EngineIdling;
                m_MovementAudio.Play();
            }
        }

        /// <summary>
        /// Along with stopping the sound, this resets the idle state and clears velocities, so an
        /// empty tank doesn't keep rolling or spinning.
        /// </summary>
        protected override void OnOutVehicle(object sender, System.EventArgs e)
        {
            if (m_MovementAudio != null)
            {
                m_MovementAudio.Stop();
            }

            isStay = true;
            isMove = false;
            m_TurnInputValue = 0f;
            m_Rigidbody.velocity = Vector3.zero;
            m_Rigidbody.angularVelocity = Vector3.zero;
        }

        /// <summary>
        /// Only changes of state touch the audio. Accel 0 after driving switches to the idle clip;
        /// any non-zero accel after idling switches to the driving clip. Holding either input keeps
        /// the current clip playing. The base controller still gets every call.
        /// </summary>
        public override void Move(float steering, float accel, float footbrake, float handbrake)
        {
            if (accel == 0 && !isStay)
            {
                if (m_MovementAudio != null)
                {
                    m_MovementAudio.clip = m_EngineIdling;
                    m_MovementAudio.Play();
                }
                isStay = true;
                isMove = false;
            }
            else if (accel != 0 && !isMove)
            {
                if (m_MovementAudio != null)
                {
                    m_MovementAudio.clip = m_EngineDriving;
                    m_MovementAudio.Play();
                }
                isMove = true;
                isStay = false;
            }
            base.Move(steering, accel, footbrake, handbrake);
        }

        /// <summary>
        /// Wheel colliders stay off until a driver enters through InVehicleAll.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            wheelCollidersParent.SetActive(false);
        }
        /// <summary>
        /// Every enable starts kinematic with both stored inputs at zero, so a re-enabled tank
        /// doesn't move on stale input.
        /// </summary>
        private void OnEnable()
        {
            m_Rigidbody.isKinematic = true;

            m_MovementInputValue = 0f;
            m_TurnInputValue = 0f;
        }


        private void OnDisable()
        {
            m_Rigidbody.isKinematic = true;

            wheelCollidersParent.SetActive(false);
        }

        /// <summary>
        /// Velocities are cleared, and the body is then moved by speed times input times frame time
        /// along its forward axis. For example, 12 × 1 × 0.02 gives a 0.24-unit step. Height is
        /// forced to 0. If the body tilts more than 10° from upright, it is put back at the last
        /// upright position; otherwise that position is recorded.
        /// </summary>
        private void Move()
        {
            if(m_MovementInputValue != 0)
            {
                m_Rigidbody.velocity = Vector3.zero;
                m_Rigidbody.angularVelocity = Vector3.zero;
                var movement = transform.forward * m_MovementInputValue * m_Speed * Time.deltaTime;
                Vector3 pos = m_Rigidbody.position + movement;
                pos.y = 0;
                m_Rigidbody.MovePosition(pos);
                m_Rigidbody.AddForce(0, -9.8f, 0);
                if (!isMove)
                {
                    if (m_MovementAudio != null)
                    {
                        m_MovementAudio.clip = m_EngineDriving;
                        m_MovementAudio.Play();
                    }
                    isMove = true;
                    isStay = false;
                }
                if (Vector3.Angle(transform.up, Vector3.up) > 10f)
                {
                    m_Rigidbody.MovePosition(_lastPosition);
                }
                else
                {
                    _lastPosition = m_Rigidbody.position;
                }
            }
        }

        /// <summary>
        /// Turning is blocked while idle unless canRotateInIdle is set. Each turn damps both
        /// velocities by 10% and rotates by input × turn speed × frame time, for example 180 × 0.02
        /// = 3.6° at full input. The input is then cleared, so one stored value applies only once.
        /// </summary>
        private void Turn()
        {
            if(!canRotateInIdle && !isMove)
            {
                return;
            }
            if (m_TurnInputValue != 0)
            {
                m_Rigidbody.velocity = m_Rigidbody.velocity * 0.9f;
                m_Rigidbody.angularVelocity = m_Rigidbody.angularVelocity * 0.9f;
                float turn = m_TurnInputValue * m_TurnSpeed * Time.deltaTime;
                Quaternion turnRotation = Quaternion.Euler(0f, turn, 0f);
                m_Rigidbody.MoveRotation(m_Rigidbody.rotation * turnRotation);
                m_TurnInputValue = 0;
            }
        }
    }
}
