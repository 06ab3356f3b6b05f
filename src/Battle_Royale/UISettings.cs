/*
 * Settings screen built on UIPause that ties language buttons to Localization and ties the
 * sensitivity slider and the controller and quality buttons to Settings values. The sliders,
 * buttons and labels used in OnInit and InitLocalization are not declared here and so come from
 * the base class chain. OnSpawn subscribes InitLocalization to language changes, so switching
 * language through any button refreshes the labels when that event fires. The app version is
 * written once at spawn.
 */
using UnityEngine;
using UnityEngine.UI;
using Battle_Royale;

namespace Battle_Royale
{
	public class UISettings : UIPause
	{
	    /// <summary>
	    /// Twelve language buttons, each mapped in OnSpawn to one PseudoLanguage value.
	    /// </summary>
	    [SerializeField]
	    private ButtonAdvanced btnEn;
		[SerializeField]
	    private ButtonAdvanced btnRu;
		[SerializeField]
	    private ButtonAdvanced btnSp;
		[SerializeField]
	    private ButtonAdvanced btnSpLat;
		[SerializeField]
	    private ButtonAdvanced btnPt;
		[SerializeField]
	    private ButtonAdvanced btnPtBr;
		[SerializeField]
	    private ButtonAdvanced btnFr;
		[SerializeField]
	    private ButtonAdvanced btnDe;
		[SerializeField]
	    private ButtonAdvanced btnJa;
		[SerializeField]
	    private ButtonAdvanced btnKr;
		[SerializeField]
	    private ButtonAdvanced btnCn;
		[SerializeField]
	    private ButtonAdvanced btnCnt;
	    [SerializeField]
		private System.Collections.Generic.List<GameObject> active;
		[SerializeField]
	    private Text version;

	    private Localization localization;

		[Header("Localization")]
	    [SerializeField]
	    private Text LanguageText;

	    protected override void OnSpawn()
	    {
	        // The base spawn logic runs before the localization and buttons here are wired.
	        base .OnSpawn();
	        this.localization = Boot.Localization;
	        this.localization.OnLanguageChanged += this.InitLocalization;
	        // Each handler ignores the button argument and only picks a language.
	        this.btnEn.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.English);
	        };
	        this.btnRu.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.Russian);
	        };
	        this.btnSp.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.SpanishUA);
	        };
	        this.btnSpLat.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.SpanishLAT);
	        };
	        this.btnPt.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.PortugueseEU);
	        };
	        this.btnPtBr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.PortugueseBR);
	        };
	        this.btnFr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.French);
	        };
	        this.btnDe.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.German);
	        };
	        this.btnJa.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.Japanese);
	        };
	        this.btnKr.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.Korean);
	        };
	        this.btnCn.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.ChineseCN);
	        };
	        this.btnCnt.OnClick += delegate (ButtonAdvanced ButtonAdvanced)
	        {
	            this.SwitchLanguage(Localization.PseudoLanguage.ChineseTW);
	        };
	        this.version.text = Application.version;
	    }

	    public override void OnInit()
	    {
	        // The Settings values are read before the slider is filled, and the listener is added
	        // after that first assignment, so it does not write the stored value back.
	        sensitivityVar = Settings.Inst.Sensitivity;
	        controllerVar = Settings.Inst.Controller;
	        qualityVar = Settings.Inst.Quality;

	        sliderSens.value = sensitivityVar.Float;
	        sliderSens.onValueChanged.AddListener((float val) =>
	        {
	            // Stored sensitivity is clamped to 0.01..1; e.g. a slider at 0 stores 0.01, so it
	            // never becomes zero.
	            sensitivityVar.SetFloat(Mathf.Clamp(val, 0.01f, 1f));
	        });

	        btnNew.OnClick += _ =>
	        {
	            // Controller mode is 1 for the new scheme and 0 for the classic one; UpdateState
	            // is then called to refresh the screen.
	            controllerVar.SetInt(1);
	            UpdateState();
	        };

	        btnClassic.OnClick += _ =>
	        {
	            controllerVar.SetInt(0);
	            UpdateState();
	        };

	        // Quality indices 0, 1 and 2 match the low, medium and high buttons.
	        btnLQ.OnClick += _ => UpdateQuality(0);
	        btnMQ.OnClick += _ => UpdateQuality(1);
	        btnHQ.OnClick += _ => UpdateQuality(2);
	    }

	    /// <summary>
	    /// Each label takes its text from a fixed localization key; LanguageText is the only label
	    /// declared in this class.
	    /// </summary>
	    public override void InitLocalization()
	    {
	        labelSensitivity.text = localization.Get("labelSensitivity");
	        labelController.text = localization.Get("labelController");
	        labelNew.text = localization.Get("labelNew");
	        labelClassic.text = localization.Get("labelClassic");

	        labelLow.text = localization.Get("low");
	        labelMed.text = localization.Get("medium");
	        labelHigh.text = localization.Get("high");
	        labelQuality.text = localization.Get("quality");

	        LanguageText.text = localization.Get("language");
	    }

	    /// <summary>
	    /// Only starts the language switch; labels update through the OnLanguageChanged
	    /// subscription.
	    /// </summary>
	    public void SwitchLanguage(Localization.PseudoLanguage langCode)
	    {
	        localization.InitLang(langCode);
	    }

	    /// <summary>
	    /// Shows only the entry at index; e.g. index 1 of three enables entry 1 and disables 0 and
	    /// 2, while a negative or too-large index disables all.
	    /// </summary>
	    public void ActiveShow(int index)
	    {
	        for (int i = 0; i < active.Count; i++)
	        {
	            if (i == index)
	            {
	                active[i].SetActive(true);
	            }
	            else
	            {
	                active[i].SetActive(false);
	            }
	        }

	    }
	}
}
