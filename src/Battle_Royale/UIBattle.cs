/*
 * Runs the in-battle touch controls: it decides which buttons show and gathers presses and drags
 * into per-poll input flags. UpdateState rebuilds all button visibility from the show flags, the
 * radio count, the controller setting, zombie and sniper modes, and whether the player's active
 * vehicle can shoot. Settings changes and radio changes call it automatically, and each Set method
 * calls it after changing its flag. Button presses set private latches that UpdateInput copies to
 * the public properties and then clears, so a tap is seen by exactly one poll. A drag that starts
 * while fire is held turns the drag deltas into aim rotation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Extensions;
using System;

namespace Battle_Royale
{
	public class UIBattle : BaseUI, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[SerializeField] private Image iconNoRadio;
		[SerializeField] private ButtonAdvanced btnRadio;
		[SerializeField] private Text textRadio;

		[SerializeField] private ButtonAdvanced btnJump;
		[SerializeField] private ButtonAdvanced btnReload;
		[SerializeField] private ButtonAdvanced btnParachute;
		[SerializeField] private ButtonAdvanced btnJumpBig;
		[SerializeField] private ButtonAdvanced btnFire;
		[SerializeField] private ButtonAdvanced btnEmodji;

		[SerializeField] private ReticleScale _rectileScale;

		[SerializeField] private Toggle btnZoom;
		[SerializeField] private Image reticle;
		[SerializeField] private  RectTransform movingAnchor;
		/// <summary>
		/// Vertical shift of `movingAnchor` applied while the controller setting is in auto mode.
		/// </summary>
		[SerializeField] private float autoModeOffset = -70f;

		[SerializeField] private ButtonAdvanced btnGetOut;
		[SerializeField] private GameObject noAmmo;

		/// <summary>
		/// Latches set by button OnDown handlers and cleared only by UpdateInput, so a press
		/// between polls is not lost.
		/// </summary>
		private bool jump;
		private bool reload;
		private bool showBattle;
		private bool showParachute;
		private bool showEmodji;
		private bool showCar;

		private SettingVar controllerVar;
		private RectTransform rectTransform;
		/// <summary>
		/// World-space drag position from the previous drag event, used to turn each event into a
		/// delta.
		/// </summary>
		private Vector3 prevDrag;
		/// <summary>
		/// True only if fire was already held when the drag began, and then until the drag ends.
		/// </summary>
		private bool dragFire;
		private Profile profile;

		public event EventHandler OnFireDown;
		public event EventHandler OnFireUp;

		bool _isSniperMode = false;

		private bool _zombiMode = false;
        #region BaseUI
		/// <summary>
		/// Clears zombie mode without calling UpdateState, so the buttons keep their current
		/// visibility until the next update.
		/// </summary>
		public override void Deactivate()
		{
			_zombiMode = false;
			base.Deactivate();
		}
		#endregion

		internal void SetReticleColor(bool isRed)
		{
			_rectileScale.SetColor(isRed);
		}

		#region Properies	
		public ButtonAdvanced BtnRadio { get { return btnRadio; } }
		public ButtonAdvanced BtnParachute { get { return btnParachute; } }
		public ButtonAdvanced BtnEmodji { get { return btnEmodji; } }
		public Toggle BtnZoom { get { return btnZoom; } }

		public bool SprintDown { get; private set; }
		public bool JumpPressed { get; private set; }
		public bool ReloadPressed { get; private set; }
		public bool FireDown { get; private set; }

		/// <summary>
		/// Controller setting value 0 means classic; any other value counts as auto mode.
		/// </summary>
		public bool IsInAutoMode
		{
			get { return controllerVar.Int != 0; }
		}

		public bool IsInClassicMode
		{
			get { return controllerVar.Int == 0; }
		}
		#endregion

		/// <summary>
		/// `showCar` is not set here and so starts false. The handlers below are added on each
		/// spawn.
		/// </summary>
		protected override void OnSpawn()
		{
			rectTransform = transform as RectTransform;

			btnJump.OnDown += (ButtonAdvanced) => {jump = true;};
			btnReload.OnDown += (ButtonAdvanced) => {reload = true;};
			btnJumpBig.OnDown += (ButtonAdvanced) => {jump = true;};
			btnGetOut.OnDown += (ButtonAdvanced) => {Boot.NetGame.SelfPlayer.Character.InputGetOut();};
			btnFire.OnDown += (ButtonAdvanced) => {OnFireDown.SafeRaise(this);};
			btnFire.OnUp += (ButtonAdvanced) => {OnFireUp.SafeRaise(this);};
			btnEmodji.OnClick += (ButtonAdvanced) => Emodji();

			controllerVar = Settings.Inst.Controller;
			controllerVar.OnChanged += () => UpdateState();

			showBattle = false;
			showParachute = false;
			showEmodji = true;

			profile = Boot.Data.Profile;
			Boot.Data.OnRadiosChanged += UpdateState;
			// The rotate component reports target changes, and these recolour the scaling reticle.
			Boot.UIRoot.Rotate.targetStatusChanged += SetReticleColor;
			UpdateState();
		}

		private void Emodji()
		{
			Boot.NetGame.SelfPlayer.Character.StartEmodji.SafeRaise(this);
		}

		public void Fire()
		{
			if(!_isSniperMode)
			{
				// The reticle scale effect runs only outside sniper mode.
				_rectileScale.Scale();
			}
		}

		public void SetBattle(bool val)
		{
			showBattle = val;
			UpdateState();
		}

		public void SetEmodji(bool val)
		{
			showEmodji = val;
			UpdateState();
		}

		public void SetParachute(bool val)
		{
			showParachute = val;
			UpdateState();
		}

		public void SetCar(bool val)
		{
			showCar = val;
			UpdateState();
		}

		public void NoAmmo(bool val)
		{
			noAmmo.SetActive(val);
		}

		public void ShowReticle(bool isShow)
		{
			if(isShow)
			{
				ShowReticle();
			}else
			{
				HideReticle();
			}
		}

		public void ShowReticle()
		{
			// In sniper mode the reticle is never shown, even when battle is visible.
			if(!_isSniperMode)
			{
				_rectileScale.gameObject.SetActive(true);
			}
		}

		public void HideReticle()
		{
			_rectileScale.gameObject.SetActive(false);
		}

		public void SetZombiMode()
		{
			_zombiMode = true;
			UpdateState();
		}

		public void ResetZombiMode()
		{
			_zombiMode = false;
			UpdateState();
		}

		public void UpdateState()
		{
			// The static `reticle` image is always hidden; the visible reticle is `_rectileScale`,
			// which ShowReticle controls below.
			reticle.gameObject.SetActive(false);

			// The no-radio icon and the radio button are mutually exclusive in battle. With 0
			// radios only the icon shows; with 3 radios the button shows with text "3". Zombie
			// mode hides both.
			iconNoRadio.gameObject.SetActive(showBattle && profile.radios <= 0 && !_zombiMode);

			bool isShowRadio = showBattle && profile.radios > 0 && !_zombiMode;
			btnRadio.gameObject.SetActive(isShowRadio);
			textRadio.text = isShowRadio ? profile.radios.ToString() : "";

			// Classic mode shows the small jump button and auto mode shows the big one.
			btnJump.gameObject.SetActive(showBattle && controllerVar.Int == 0);
			btnJumpBig.gameObject.SetActive(showBattle && controllerVar.Int != 0);


			// Each link is null-checked because this also runs from OnSpawn and from the settings
			// and radio callbacks, possibly before a character or vehicle exists.
			bool vehicleCanShot = false;
			if(Boot.NetGame != null && Boot.NetGame.SelfPlayer != null && Boot.NetGame.SelfPlayer.Character != null && Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
			{
				vehicleCanShot = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.CanShot;
			}

			// Fire buttons appear only in classic mode, in battle or in a vehicle that can shoot.
			// The regular fire button also hides in sniper mode, where the sniper aim's own fire
			// button takes over.
			bool isShowAttack = ( showBattle || vehicleCanShot ) && controllerVar.Int == 0;
			Boot.UIRoot.SniperAim.ButtonFire.gameObject.SetActive(isShowAttack);// fire for sniper

			ShowReticle(showBattle);
			btnFire.gameObject.SetActive(isShowAttack && !_isSniperMode);

			btnReload.gameObject.SetActive(showBattle && !_zombiMode);
			btnParachute.gameObject.SetActive(showParachute);
			btnZoom.gameObject.SetActive(showBattle && !_zombiMode);
			btnGetOut.gameObject.SetActive(showCar);
			btnEmodji.gameObject.SetActive(showEmodji);

			// Each state update hides the no-ammo marker; NoAmmo must be called again afterwards
			// to show it.
			noAmmo.SetActive(false);

			movingAnchor.anchoredPosition = new Vector2(0, IsInAutoMode ? autoModeOffset : 0);
		}

		public void SetModeSniper(bool isSniperMode)
		{
			_isSniperMode = isSniperMode;
			if(_isSniperMode)
			{
				// Hidden before UpdateState, whose ShowReticle call then does nothing because of
				// the sniper flag.
				HideReticle();
			}
			UpdateState();
		}

		/// <summary>
		/// Call once per input poll. Jump and reload read true for one poll after a press, while
		/// FireDown reflects the button currently held or an aiming drag in progress.
		/// </summary>
		public void UpdateInput()
		{
			JumpPressed = jump;
			ReloadPressed = reload;
			// The sniper aim's fire button takes over from the regular one whenever the sniper aim
			// object is active.
			if(Boot.UIRoot.SniperAim.gameObject.activeSelf)
			{
				FireDown = Boot.UIRoot.SniperAim.ButtonFire.IsDown || dragFire;
			}else
			{
				FireDown = btnFire.IsDown || dragFire;
			}

			// Nothing in this class sets SprintDown, so it always reads false.
			SprintDown = false;
			jump = false;
			reload = false;
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			// Dragging aims only when the drag begins on an already held fire button, which is the
			// one matching the active aim mode.
			if(Boot.UIRoot.SniperAim.gameObject.activeSelf)
			{
				dragFire = Boot.UIRoot.SniperAim.ButtonFire.IsDown;
			}else
			{
				dragFire = btnFire.IsDown;
			}

			prevDrag = Utils.GetDragWorldPos(rectTransform, eventData);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if(!dragFire) return;

			Vector3 newDrag = Utils.GetDragWorldPos(rectTransform, eventData);
			// Only the x and y of the world-space movement since the last event are sent as
			// rotation input.
			Boot.UIRoot.Rotate.AddDrag(new Vector2(newDrag.x - prevDrag.x, newDrag.y - prevDrag.y));
			prevDrag = newDrag;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			dragFire = false;
		}
	}
}
