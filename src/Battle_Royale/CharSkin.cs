/*
 * Hosts a character's skin model and drives its animation. SetSkin disposes any current skin,
 * spawns the skin prefab under this transform, lays it out for first or third person, finds the
 * hand and jacket anchors, and spawns a hidden jacket; DisposeSkin undoes this on skin change or
 * despawn. Most parameters go to the skin's Animator (animatorView); speed also goes to this
 * object's own Animator, and FP goes only there. UpdateSkin forwards only values that changed
 * since its last call, tracked in the _last fields, and picks up shoot, auto and reload flags
 * stored by the plain setters. After SetDeath most setters are ignored until a new skin is set.
 */
using Assets.Battle_Royale.Scripts.Player;
using UnityEngine;

namespace Battle_Royale
{
	public class CharSkin : BaseObj
	{
		public override int PreSpawn
		{
			get { return 8; }
		}

		public CharAudio charAudio;

		/// <summary>
		/// Null when no skin is set; DisposeSkin and SpeedCoeff check it.
		/// </summary>
		private SkinData skin;
		private GameObject view;
		public GameObject View
		{
			get { return view; }
		}

		private Animator animatorView;
		public Animator Animator
		{
			get { return animatorView; }
		}

		private Transform leftHand;
		public Transform LeftHand
		{
			get { return leftHand; }
		}
		private Transform rightHand;
		public Transform RightHand
		{
			get { return rightHand; }
		}

		private bool shoot;
		public bool Shoot
		{
			get { return shoot; }
		}

		/// <summary>
		/// Stores the flag only; the animator gets it on the next UpdateSkin that sees it differ
		/// from _lastShoot.
		/// </summary>
		public void SetShoot(bool val)
		{
			this.shoot = val;
		}
		private bool avtoShoot;
		public bool AvtoShoot
		{
			get { return avtoShoot; }
		}

		public void SetAvtoShoot(bool val)
		{
			this.avtoShoot = val;
		}
		private bool reload;
		public bool Reload
		{
			get { return reload; }
		}

		/// <summary>
		/// Unlike SetReload, this touches no animator parameter and leaves that to UpdateSkin.
		/// </summary>
		public void SetReloadVal(bool val)
		{
			this.reload = val;
		}
		public float SpeedCoeff
		{
			get
			{
				// Falls back to 1 when no skin is set.
				return skin != null ? skin.speedBonus : 1;
			}
		}

		/// <summary>
		/// The last values sent to the animator, used to skip repeated writes; ResetStates clears
		/// them so the next UpdateSkin resends any value that is set.
		/// </summary>
		private bool _lastGrounded;
		private bool _lastJump;
		private float _lastSpeed;
		private bool _lastReload;
		private bool _lastAvtoShoot;
		private bool _lastShoot;
		/// <summary>
		/// Set by SetDeath and cleared only by SetSkin.
		/// </summary>
		private bool _dead;
		/// <summary>
		/// This object's own Animator, separate from animatorView on the spawned skin.
		/// </summary>
		private Animator animator;
		private Character _character;
		private SwitchPersonView _switchPersonView;

		protected override void OnDespawn()
		{
			DisposeSkin();
		}

		public void Init(Character character)
		{
            _character = character;
		}

	    private CharacterJacket _jacket;
	    private Transform _jacketParent;

        /// <summary>
        /// The jacket is despawned even without a skin; the rest runs only when a skin is set. The
        /// view's and this transform's local positions are zeroed to undo the first-person offsets.
        /// </summary>
        private void DisposeSkin()
		{
		    if (_jacket != null)
		    {
		        _jacket.Despawn();
		        _jacket = null;
		    }

			if (skin == null)
				return;

			rightHand = null;
			animator = null;

			Boot.Despawn(view);
            if (view != null)
            {
                view.transform.localPosition = Vector3.zero;
            }
			view = null;

			skin = null;

			shoot = false;
			avtoShoot = false;
			reload = false;

			ResetStates();

		    transform.localPosition = Vector3.zero;
		}

		private void ResetStates()
		{
			_lastGrounded = false;
			_lastJump = false;
			_lastSpeed = 0;
			_lastReload = false;
			_lastAvtoShoot = false;
			_lastShoot = false;
		}

	    public GameObject parachute;

        public void SetSkin(SkinData _skin)
		{
			// Needs a non-null skin, since its prefab is read right away.
			DisposeSkin();

			skin = _skin;
			view = Boot.Spawn(transform, skin.prefab);
		    transform.localRotation = Quaternion.identity;
            view.transform.localRotation = Quaternion.identity;

		    _switchPersonView = view.GetComponent<SwitchPersonView>();

            if (_switchPersonView != null)
            {
                // A missing character counts as third person. First person raises this transform
                // by 1.5 and lowers the view by 1.45, so the model ends 0.05 above the parent.
                if (_character?.IsFP ?? false)
                {
                    _switchPersonView.FirstPerson();
                    transform.localPosition = new Vector3(0, 1.5f, 0);
                    view.transform.localPosition = new Vector3(0, -1.45f, 0);
                }
                else
                {
                    _switchPersonView.ThirdPerson();
                    transform.localPosition = Vector3.zero;
                    view.transform.localPosition = Vector3.zero;
                }

                if (_character != null)
                    _switchPersonView.GetComponent<ModelController>().Init(_character);
            }

            animatorView = view.GetComponent<Animator>();
            animator = GetComponent<Animator>();

		    // Root motion is turned off on the skin's animator.
		    animatorView.applyRootMotion = false;

		    // Each anchor comes from SwitchPersonView first, then from a fixed bone path.
		    leftHand = _switchPersonView?.LeftHand;
            if (leftHand == null)
		    {
		        leftHand = view.transform.Find("group1/Root/Hips/Spine_01/Spine_02/Spine_03/Clavicle_L/Shoulder_L/Elbow_L/Hand_L");
		    }

            rightHand = _switchPersonView?.RightHand;
 		    if (rightHand == null)
		    {
		        rightHand = view.transform.Find("group1/Root/Hips/Spine_01/Spine_02/Spine_03/Clavicle_R/Shoulder_R/Elbow_R/Hand_R");
		    }

		    _jacketParent = _switchPersonView?.JacketParent;
            if (_jacketParent == null)
		    {
		        _jacketParent = view.transform.Find("group1/Root/Hips");
		    }

		    parachute = _switchPersonView?.Parachute;

            // If the right hand is still missing, all three anchors are replaced by proxy lookups,
            // even ones already found.
            if (rightHand == null)
            {
                leftHand = view.transform.Find("Hand_L/proxy");
                rightHand = view.transform.Find("Hand_R/proxy");
                _jacketParent = view.transform.Find("Hips/proxy");
            }

		    // The jacket starts inactive; UpdateJacket shows or hides it.
		    _jacket = Boot.Spawn<CharacterJacket>(_jacketParent);
		    _jacket.Deactivate();

			// A new skin starts alive with its caches cleared.
			ResetStates();
			_dead = false;
		}

		public void SetEmodji(EmodjiData _emodji)
		{
			animatorView.SetInteger("Emodji_Id", _emodji.identifier.id);
		}

        public void SetEmodjiId(int id)
        {
            animatorView.SetInteger("Emodji_Id", id);
        }

        /// <summary>
        /// The cancel trigger is set before the new id and trigger.
        /// </summary>
        public void SetAndPlayEmodji(EmodjiData _emodji)
		{
			SetCancelEmodjiTrigger();
			animatorView.SetInteger("Emodji_Id", _emodji.identifier.id);
			animatorView.SetTrigger("Emodji");
		}

		public void SetCancelEmodjiTrigger()
		{
			animatorView.SetTrigger("Cancel_Emodji");
		}

		public void SetDirection(float x, float y)
		{
			if (_dead) return;
			// Damped toward the target over a damp time of 1, stepped by ten times the frame time.
			animatorView.SetFloat("Direct_x_f", x, 1, Time.deltaTime * 10);
			animatorView.SetFloat("Direct_y_f", y, 1, Time.deltaTime * 10);
		}

		public void SetSpeed(float val)
		{
            if (_dead) return;
            animatorView.SetFloat(AnimHash.Speed_f, val);
            animator.SetFloat(AnimHash.Speed_f, val);
        }

		public void SetFP(bool val)
		{
		    if (_dead) return;
            animator.SetBool("FP", val);
        }

	    public void SetJump(bool val)
		{
			if (_dead) return;
			animatorView.SetBool(AnimHash.Jump_b, val);
		}

		public void SetGrounded(bool val)
		{
			if (_dead) return;
			animatorView.SetBool(AnimHash.Grounded, val);
		}

		public void SetWeapon(AnimWeapon val)
		{
			if (_dead) return;
			animatorView.SetInteger(AnimHash.WeaponType_int, (int) val);
		}

		public void SetMelee(AnimMelee val)
		{
			if (_dead) return;
			animatorView.SetInteger(AnimHash.MeleeType_int, (int) val);
		}

		public void SetReload(bool val)
		{
			if (_dead) return;
			animatorView.SetBool(AnimHash.Reload_b, val);
			this.reload = val;
		}

		public void SetBodyHorizontal(float val)
		{
			if (_dead) return;
			animatorView.SetFloat(AnimHash.Body_Horizontal_f, val);
		}

		public void SetBodyVertical(float val)
		{
			if (_dead) return;
			animatorView.SetFloat(AnimHash.Body_Vertical_f, val);
		}

		public void SetHeadHorizontal(float val)
		{
			if (_dead) return;
			animatorView.SetFloat(AnimHash.Head_Horizontal_f, val);
		}

		public void SetHeadVertical(float val)
		{
			if (_dead) return;
			animatorView.SetFloat(AnimHash.Head_Vertical_f, val);
		}

		public void SetParachuting(bool val)
		{
			if (_dead) return;
			animatorView.SetBool(AnimHash.IsParachuting, val);
		}

		/// <summary>
		/// Not blocked after death. The trigger fires only on true, and both flags are stored.
		/// </summary>
		public void SetFire(bool val, bool auto)
		{
			if (val)
			{
				animatorView.SetTrigger(AnimHash.Shoot_t);
			}

			this.shoot = val;
			this.avtoShoot = auto;
		}

		public void ChangeWeapon()
		{
			animatorView.SetTrigger("Change_Weapon");
		}

		public void SetDeath()
		{
			_dead = true;
			// Integer Random.Range excludes the upper bound, so the death type is 1 or 2.
			animatorView.SetInteger(AnimHash.DeathType_int, Random.Range(1, 3));
			animatorView.SetBool(AnimHash.Death_b, true);
			shoot = false;
			avtoShoot = false;
			reload = false;
			// Stores the cleared flags without firing, then ResetStates clears the caches.
			SetFire(shoot, avtoShoot);
			ResetStates();
		}

		/// <summary>
		/// Speed is compared only while alive. The other values still update their caches after
		/// death, but their setters return early.
		/// </summary>
		public void UpdateSkin(float speed, bool grounded, bool doJump)
		{
			if (!_dead && _lastSpeed != speed)
			{
				this._lastSpeed = speed;
				SetSpeed(speed);
			}

			if (_lastGrounded != grounded)
			{
				this._lastGrounded = grounded;
				SetGrounded(grounded);
			}

			if (_lastJump != doJump)
			{
				this._lastJump = doJump;
				SetJump(doJump);
			}

		    // A change of either flag calls SetFire, which fires Shoot_t again whenever Shoot is
		    // true.
		    if (Shoot != _lastShoot || _lastAvtoShoot != AvtoShoot)
			{
			    this._lastShoot = Shoot;
			    this._lastAvtoShoot = AvtoShoot;
				SetFire(Shoot, AvtoShoot);
			}

		    if (_lastReload != Reload)
			{
				this._lastReload = Reload;
				SetReload(Reload);
			}

		}

		public bool IsGrounded()
		{
			return animatorView.GetBool(AnimHash.Grounded);
		}

	    public void UpdateJacket(bool enabledJacket)
	    {
	        // Unity's object test is false for a missing or destroyed jacket.
	        if (_jacket)
	        {
	            _jacket.gameObject.SetActive(enabledJacket);
	        }
	    }
	}
}
