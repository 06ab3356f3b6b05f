/*
 * Runs the chat panel for a match. A toggle button shows or hides the chat area, and text can be
 * sent from the input field's send button or from the mobile on-screen keyboard. Outgoing text
 * goes through the local player's character. Incoming lines are spawned as pooled UIChatMessage
 * objects under content and are cleared together through the typed pool.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIGameLog : BaseUI
    {
        [SerializeField] private ButtonAdvanced btnChat;
        [SerializeField] private ButtonAdvanced psedoBtn;
        [SerializeField] private InputField inputChat;
        [SerializeField] private ButtonAdvanced btnSend;

        [SerializeField] private GameObject chatPrefab;
        [SerializeField] private Transform content;

        [Header("Localization")]
        [SerializeField] private Text btnSendText;

        private Localization localization;

        private TouchScreenKeyboard keyboard;

        /// <summary>
        /// Set once the keyboard's finished text has been handled, so a keyboard that stays done is
        /// not sent again every frame.
        /// </summary>
        private bool done;

        private TypedPool _pool;

        protected override void OnSpawn()
        {
            _pool = Boot.Instance.GetTypedPool(typeof(UIChatMessage), "UIChatMessage");

            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;

            psedoBtn.OnClick += (c) =>
            {
                Debug.Log("keyboard");
                done = false;
                keyboard = TouchScreenKeyboard.Open(inputChat.text, TouchScreenKeyboardType.Default);
            };

            btnChat.OnClick += (c) =>
            {
                chatPrefab.SetActive(!chatPrefab.activeSelf);
            };
            btnSend.OnClick += (c) =>
            {
                // Whitespace-only input is ignored and the field keeps its text; the untrimmed
                // text is what gets sent.
                if (inputChat.text.Trim().Length == 0)
                {
                    return;
                }
                Boot.NetGame.SelfPlayer.Character.SendChatMessage(inputChat.text);
                inputChat.text = "";
            };
        }

        void Update()
        {
            // Polls the keyboard opened by the pseudo button. Opening it again clears done, so the
            // next finished text is handled once.
            if (keyboard != null && keyboard.done && !done)
            {
                done = true;
                string message = keyboard.text.Trim();
                if (message.Length == 0)
                {
                    return;
                }
                Boot.NetGame.SelfPlayer.Character.SendChatMessage(message);
                inputChat.text = "";
            }
        }

        public void InitLocalization()
        {
            btnSendText.text = localization.Get("send");
        }

        public void SendChatMessage(string message)
        {
            UIChatMessage chatMessage = Boot.Spawn<UIChatMessage>(content);
            chatMessage.SetMessage(message);
            chatMessage.SetEnabled(true);
        }

        public void ClearChat()
        {
            _pool.DespawnAll();
        }

        public void ShowChat(bool val)
        {
            chatPrefab.SetActive(val);
        }

    }
}
