/*
 * Pause panel with settings. OnSpawn hides the pause, unpause and quit buttons. OnInit then binds
 * the sensitivity slider, the controller buttons and the quality buttons to the shared
 * Settings.Inst variables. Each button writes its setting, and UpdateState disables the button
 * that matches the current value. SetPaused switches which direct children are visible, and
 * subclasses can extend the virtual OnInit and InitLocalization.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
	public class UIPause : BaseUI
	{
		[SerializeField]
		private ButtonAdvanced btnPause;
		[SerializeField]
		private ButtonAdvanced btnUnpause;
		[SerializeField]
		private ButtonAdvanced btnQuit;

		[SerializeField]
		protected Slider sliderSens;
		[SerializeField]
		protected ButtonAdvanced btnNew;
		[SerializeField]
		protected ButtonAdvanced btnClassic;
		[SerializeField]
		protected ButtonAdvanced btnLQ;
		[SerializeField]
		protected ButtonAdvanced btnMQ;
		[SerializeField]
		protected ButtonAdvanced btnHQ;

		[Header("Localization")]
		[SerializeField]
		protected Text labelSensitivity;
		[SerializeField]
		protected Text labelController;
		[SerializeField]
		protected Text labelNew;
		[SerializeField]
		protected Text labelClassic;
		[SerializeField]
		protected Text labelLow;
		[SerializeField]
		protected Text labelMed;
		[SerializeField]
		protected Text labelHigh;
		[SerializeField]
		protected Text labelQuality;

		protected SettingVar sensitivityVar;
		protected SettingVar controllerVar;
		protected SettingVar qualityVar;

		public ButtonAdvanced BtnPause => btnPause;

		public ButtonAdvanced BtnUnpause => btnUnpause;

		public ButtonAdvanced BtnQuit => btnQuit;

		protected override void OnSpawn()
		{
			base.OnSpawn();
			btnPause.gameObject.SetActive(false);
			btnUnpause.gameObject.SetActive(false);
			btnQuit.gameObject.SetActive(false);
			// OnInit has to run before UpdateState, which reads the SettingVar fields that OnInit
			// assigns.
			OnInit();
			UpdateState();
		}

		protected override void OnShow()
		{
			sliderSens.value = sensitivityVar.Float;
			UpdateState();
			InitLocalization();
		}

		public virtual void OnInit()
		{
			sensitivityVar = Settings.Inst.Sensitivity;
			controllerVar = Settings.Inst.Controller;
			qualityVar = Settings.Inst.Quality;

			sliderSens.value = sensitivityVar.Float;
			// Slider values are clamped before saving, so 0 is stored as 0.01 while the slider
			// keeps showing 0 until the next OnShow.
			sliderSens.onValueChanged.AddListener(val => sensitivityVar.SetFloat(Mathf.Clamp(val, 0.01f, 1f)));

			btnNew.OnClick += _ =>
			{
				// The new controller is stored as 1 and the classic one as 0; UpdateState reads
				// these same values back.
				controllerVar.SetInt(1);
				UpdateState();
			};
			btnClassic.OnClick += _ =>
			{
				controllerVar.SetInt(0);
				UpdateState();
			};

			btnLQ.OnClick += _ => UpdateQuality(0);
			btnMQ.OnClick += _ => UpdateQuality(1);
			btnHQ.OnClick += _ => UpdateQuality(2);
		}

		public virtual void InitLocalization()
		{
			var localization = Boot.Localization;
			labelSensitivity.text = localization.Get("labelSensitivity");
			labelController.text = localization.Get("labelController");
			labelNew.text = localization.Get("labelNew");
			labelClassic.text = localization.Get("labelClassic");
			labelLow.text = localization.Get("low");
			labelMed.text = localization.Get("medium");
			labelHigh.text = localization.Get("high");
			labelQuality.text = localization.Get("quality");
		}

		public void SetPaused(bool val)
		{
			// When paused, every direct child is shown except btnPause. When not paused, only
			// btnPause is shown among the direct children.
			foreach (Transform child in transform)
				child.gameObject.SetActive(child == btnPause.transform ? !val : val);
		}

		protected void UpdateState()
		{
			btnNew.interactable = controllerVar.Int != 1;
			btnClassic.interactable = controllerVar.Int != 0;
			btnLQ.interactable = qualityVar.Int != 0;
			btnMQ.interactable = qualityVar.Int != 1;
			btnHQ.interactable = qualityVar.Int != 2;
		}

		protected void UpdateQuality(int quality)
		{
			qualityVar.SetInt(quality);
			Boot.QualityManager.UpdateQuality();
			UpdateState();
		}
	}
}
