/*
 * Shows a rate-us dialog where the player picks one to four stars and sends the count. OnSpawn
 * subscribes to language changes and wires the send button and every star button. Tapping a star
 * switches all stars off, lights stars 0 through the tapped star's ID, and records the count.
 * ShowQuestion stores the callback; sending passes _starsAmount to it, unsubscribes from language
 * changes and destroys the dialog. Escape only hides the dialog, leaving the subscription and the
 * callback in place.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMessageBoxRateUsLow : BaseUI
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private ButtonAdvanced btnSend;
        [SerializeField]
        private ButtonAdvanced[] _buttons;

        #region Localization

        [Header("Localization"), SerializeField]
        private Text btnSendText;

        private Localization localization;

        #endregion Localization

        private Action<int> _onSend;

        /// <summary>
        /// Star count passed to the callback on send. It stays 0 if no star was tapped and
        /// otherwise keeps the last tapped value.
        /// </summary>
        private int _starsAmount;

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            btnSend.OnClick += BtnYes_OnClick;
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].OnClick += BtnStar_OnClick;
            }
            InitLocalization();
        }

        private void BtnStar_OnClick(ButtonAdvanced btn)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                // Resetting every star first lets a lower pick undo a higher one, for example
                // going from 4 stars back to 2.
                _buttons[i].GetComponent<StartComponent>().SwitchOff();
            }

            // Selection goes by the StartComponent ID, not the button's index in _buttons. An ID
            // outside 0–3 leaves all stars off and keeps the previous _starsAmount.
            var starID = btn.gameObject.GetComponent<StartComponent>().ID;

            switch (starID)
            {
                case 0:
                    {
                        _buttons[0].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _starsAmount = 1;
                    }
                    break;

                case 1:
                    {
                        _buttons[0].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[1].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _starsAmount = 2;
                    }
                    break;

                case 2:
                    {
                        _buttons[0].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[1].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[2].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _starsAmount = 3;
                    }
                    break;

                case 3:
                    {
                        _buttons[0].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[1].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[2].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _buttons[3].gameObject.GetComponent<StartComponent>().SwitchOn();
                        _starsAmount = 4;
                    }
                    break;
            }
        }

        public void InitLocalization()
        {
            if (btnSendText != null)
            {
                btnSendText.text = localization.Get("rate_us_btn_send");
            }
            if (title != null)
            {
                title.text = localization.Get("rate_us_msg_title");
            }
        }

        public void ShowQuestion(Action<int> onSend)
        {
            _onSend = onSend;

            btnSend.gameObject.SetActive(true);

            Activate();
        }

        private void BtnYes_OnClick(ButtonAdvanced button)
        {
            HandleClick();
        }

        private void HandleClick()
        {
            _onSend?.Invoke(_starsAmount);

            // Unsubscribing before Destroy keeps the shared Localization from calling
            // InitLocalization on a destroyed dialog.
            localization.OnLanguageChanged -= InitLocalization;
            Destroy(gameObject);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Escape hides the dialog without sending, so _onSend is not invoked and the object is not
        /// destroyed.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                Close();
            }
        }
    }
}
