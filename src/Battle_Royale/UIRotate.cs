/*
 * Turns drags on a UI panel into a rotation vector each frame, scaled by the sensitivity setting,
 * and adds a pull toward a target found by raycasting from the main camera. StartAiming starts a
 * coroutine that raycasts every frame and updates _target and _isAutoAiming, and LateUpdate reads
 * that state. targetStatusChanged reports when a target is gained or lost, and UpdateSens listens
 * to it to lower sensitivity while a target is under the crosshair. The pull applies only during a
 * drag, because the drag handlers switch canAutoAim.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Battle_Royale.Scripts.Weapon;
using Battle_Royale;

namespace Battle_Royale
{
	public class UIRotate : BaseUI, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField]
		private LayerMask _layersToAim;

		[SerializeField]
		private float maxSens = 1f; //max sens on screen
		/// <summary>
		/// Sensitivity is multiplied by this while a target is held, e.g. setting 0.5 × 0.7 = 0.35.
		/// </summary>
		[SerializeField]
		private float _sensMultiplierWhenHaveAimTarget = 0.7f;
		/// <summary>
		/// Screen-space pull added to rotate per second of frame time while auto-aiming.
		/// </summary>
		[SerializeField]
		private float _autoAimAttraction = 6f;

		private RectTransform rectTransform;
		private Vector3 prev;

		private Vector2 drag;
		private Vector2 rotate;
		private Vector2 addDrag;
		private SettingVar sensVar;

		private IDamageable _target;
		private Vector3 lastTargetHitPointDirection;
		private bool canAutoAim;

		private Coroutine _aimCoroutine;
		private RaycastHit _hit;
		private IAttacker _attacker;
		private RaycastHit[] _hits = new RaycastHit[8];

		private Vector3 targetPrev = Vector3.zero;
		private Vector3 characterPosition = Vector3.zero;
		private bool _isAutoAiming;
		private float _currentSens;
		private UnityCamera _mainCamera;
		private Vector3 _screenCenter;

		/// <summary>
		/// Raised with true only when going from no target to a target, and with false only when a
		/// held target is cleared.
		/// </summary>
		public Action<bool> targetStatusChanged;
		private bool _isInABattle;
		private Vector3 _screenPointTarget;
		private Vector3 _dir;
		private Vector3 _pos = Vector3.zero;

		public Vector2 Rotate => rotate;

		/// <summary>
		/// Adds up extra input until the next LateUpdate, which uses it once and then zeroes it.
		/// </summary>
		public void AddDrag(Vector2 val)
	    {
	        addDrag += val;
	    }

		public bool HaveATarget => _target != null;

		/// <summary>
		/// _currentSens stays 0 until UpdateSens runs, so rotate is zero before this setup.
		/// </summary>
		protected override void OnSpawn()
		{
			rectTransform = transform as RectTransform;
			sensVar = Settings.Inst.Sensitivity;
			sensVar.OnChanged += () =>
			{
				UpdateSens(HaveATarget);
			};
			targetStatusChanged += UpdateSens;

			UpdateSens(false);
		}

		/// <summary>
		/// Unity stops coroutines when an object is disabled, so the aim loop restarts here with
		/// the last attacker.
		/// </summary>
		private void OnEnable()
		{
			if(_attacker != null)
			{
				StartAiming(_attacker);
			}
		}

		public void StartAiming(IAttacker attacker)
		{
			// Stopping the old coroutine keeps only one raycast loop running.
			if (_aimCoroutine != null)
			{
				StopCoroutine(_aimCoroutine);
			}

			_attacker = attacker;

			_mainCamera = Boot.CamMain;
			// Screen center is cached once per call and is not updated on later resolution
			// changes.
			_screenCenter = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

			_aimCoroutine = StartCoroutine(AimCoroutine());
		}

		public void StopAiming()
		{
			if (_aimCoroutine != null)
			{
				StopCoroutine(_aimCoroutine);
				_attacker = null;
			}
			ResetTargets();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			canAutoAim = true;
			drag = Vector2.zero;

		}

		public void OnDrag(PointerEventData eventData)
		{
	        canAutoAim = true;
	        // Only the latest delta is kept, and LateUpdate zeroes it, so a frame with no drag
	        // event adds nothing.
	        drag = eventData.delta;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			canAutoAim = false;
			drag = Vector2.zero;
		}

		public void LateUpdate()
		{
			// Example: delta (10,0), maxSens 1, sensitivity 0.5 gives (5,0); Clamp01 keeps
			// sensitivity within 0..1.
			rotate = (drag + addDrag) * maxSens * Mathf.Clamp01(_currentSens);
			addDrag = Vector2.zero;
			drag = Vector2.zero;

			_dir = Vector3.zero;
			if (_isAutoAiming)
			{
				_screenPointTarget = _mainCamera.Cam.WorldToScreenPoint(_target.AimPoint);
				// Unit direction from screen center to the target's projected aim point; e.g. a
				// target to the right gives (1,0), adding 0.016 × 6 = 0.096 to x at 60 fps.
				_dir = (_screenPointTarget - _screenCenter).normalized;

				rotate = new Vector2(rotate.x + _dir.x * Time.deltaTime * _autoAimAttraction, rotate.y + _dir.y * Time.deltaTime * _autoAimAttraction);
			}
		}

		public void ResetTargets()
		{
			if (_target != null)
			{
				targetStatusChanged.Invoke(false);
			}
			_target = null;
			_isAutoAiming = false;
		}

		private IEnumerator AimCoroutine()
		{
			while(true)
			{
				FindTarget();

				yield return null;
			}
		}

		private void FindTarget()
		{
			// Ray starts one unit in front of the camera, reaches 10000 units and includes
			// triggers.
			if (Physics.Raycast(_mainCamera.transform.position + _mainCamera.transform.forward, _mainCamera.transform.forward, out _hit, 10000, _layersToAim, QueryTriggerInteraction.Collide))
			{
				if(_hit.collider == null)
				{
					ResetTargets();
	                return;
				}
				var newTarget = _hit.collider.GetComponent<IDamageable>();
				// A hit counts only if it has an IDamageable that accepts this attacker.
				if (newTarget == null || !newTarget.CanBeDamaged(_attacker))
				{
					ResetTargets();
					return;
				}

				// Switching straight from one target to another raises no event.
				if (_target == null)
				{
					targetStatusChanged.Invoke(true);
				}
				_target = newTarget;

				// Outside a drag the target is kept for sensitivity, but there is no pull.
				if (canAutoAim == false)
				{
					_isAutoAiming = false;
					return;
				}
				_isAutoAiming = true;
			}
			else
			{
				ResetTargets();
			}
		}

		private void UpdateSens(bool haveTarget)
		{
			if (haveTarget)
			{
				_currentSens = sensVar.Float * _sensMultiplierWhenHaveAimTarget;
			}
			else
			{
				_currentSens = sensVar.Float;
			}
		}
	}
}
