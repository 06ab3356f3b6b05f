/*
 * Drives the player HUD: health and jacket bars, the jacket icon, the medkit count and the medkit
 * cooldown. Pressing the medkit button heals only when the character is not in a vehicle. The heal
 * callback starts TimeProc, which disables the button and counts down once per second. OnEnable
 * restarts the countdown if a cooldown was running, and Init stops it and resets the medkit state.
 * The record, preview and discard buttons are hidden at spawn.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIPlayer : BaseUI
    {
        [SerializeField] private Image _imageJacketEnabled;
        [SerializeField] private Image _imageJacketDisabled;
        [SerializeField] private Image _imageJacketHealth;
        [SerializeField] private Image imageHealth;
        [SerializeField] private ButtonAdvanced btnMedkit;
        [SerializeField] private ButtonAdvanced _btnRecord; 
        [SerializeField] private ButtonAdvanced _btnPreview; 
        [SerializeField] private ButtonAdvanced _btnDiscard; 
        [SerializeField] private Flush _flush; 

        [SerializeField] private Text textMedkits;
        [SerializeField] private Text textTimeCDMedkits;
        [SerializeField] private int timeCDMedkits;
        bool cdMedkits;

        /// <summary>
        /// Reusable string builder with 32 characters of capacity, used for number text.
        /// </summary>
        private StringFast str = new StringFast(32);

        public ButtonAdvanced BtnMedkit { get { return btnMedkit; } }

        public ButtonAdvanced BtnRecord { get { return _btnRecord; } }

        protected override void OnSpawn()
        {
            SetMedkits(0);
            SetHealth(1);

            btnMedkit.OnDown += b =>
            {
                UseMedKit();
            };
            _btnRecord.gameObject.SetActive(false);
            _btnPreview.gameObject.SetActive(false);
            _btnDiscard.gameObject.SetActive(false);
        }

        bool _isRecord;

        private void OnDisable()
        {
            _isRecord = false;
        }

        private void OnEnable()
        {
            // Unity stops coroutines when the object is deactivated, so the countdown restarts
            // from the full timeCDMedkits instead of resuming.
            if (cdMedkits)
                StartCoroutine("TimeProc");
        }

        void OnPreview()
        {

        }

        void OnDiscard()
        {

        }

        void OnRecord()
        {
            _isRecord = !_isRecord;
            _flush.gameObject.SetActive(_isRecord);
        }

        public void Init()
        {
            // Stopping by name works because TimeProc is always started with the string overload
            // here.
            StopCoroutine("TimeProc");
            cdMedkits = false;
            textTimeCDMedkits.gameObject.SetActive(false);
            btnMedkit.enabled = true;
            SetMedkits(0);
        }
        public void SetZombiMode()
        {
            btnMedkit.enabled = false;
        }

        public void SetMedkits(int val)
        {
            textMedkits.text = str.S(val).ToString();
        }

        public void SetJaket(float normilizedVal)
        {
            _imageJacketHealth.fillAmount = normilizedVal;
        }

        public void SetHealth(float val)
        {
            // Clamping keeps the fill within 0–1 for overheal or negative values.
            imageHealth.fillAmount = Mathf.Clamp01(val);
        }

        private void UseMedKit()
        {
            if (Boot.NetGame.SelfPlayer.Character.ActiveVehicle == null)
            {
                Boot.NetGame.SelfPlayer.Character.Heal(() =>
                {
                    StartCoroutine("TimeProc");
                });
            }
        }

        IEnumerator TimeProc()
        {
            // Example: with timeCDMedkits 3 the label shows 3, 2, 1, and at 0 it hides, the button
            // is re-enabled and the loop ends. A value of 0 or less still waits one second before
            // ending.
            int time = timeCDMedkits;
            textTimeCDMedkits.text = str.S(time).ToString();
            textTimeCDMedkits.gameObject.SetActive(true);
            cdMedkits = true;
            btnMedkit.enabled = false;
            var wait = new WaitForSeconds(1);
            while (cdMedkits)
            {
                yield return wait;
                time--;
                if(time <= 0)
                {
                    cdMedkits = false;
                    textTimeCDMedkits.gameObject.SetActive(false);
                    btnMedkit.enabled = true;
                }
                textTimeCDMedkits.text = time.ToString();

            }
        }

        public void UpdateJacketIco(bool enable)
        {
            _imageJacketEnabled.gameObject.SetActive(enable);
            _imageJacketDisabled.gameObject.SetActive(!enable);
        }
    }
}
