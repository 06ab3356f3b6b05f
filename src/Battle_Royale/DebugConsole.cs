/*
 * Collects every Unity log message after spawn and draws a color-coded, scrollable viewer that
 * opens and closes with a LOG button in the bottom-right corner. The log callback appends messages
 * and pins the scroll to the end, and OnGUI redraws the whole list on each GUI pass.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale
{
    public class DebugConsole : BaseObj
    {
        struct Message
        {
            public string text;
            public LogType type;
        }

        private bool show;
        /// <summary>
        /// When true the log area covers the whole screen; when false it covers only the lower
        /// half.
        /// </summary>
        private bool full = true;
        private Vector2 scroll;
        private List<Message> messages = new List<Message>();

        protected override void OnSpawn()
        {
            Application.logMessageReceived += Application_logMessageReceived;
        }

        void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Logs and warnings keep only the message text; errors, asserts and exceptions get the
            // stack trace appended on a new line.
            messages.Add(new Message
            {
                type = type,
                text = type == LogType.Log || type == LogType.Warning ? condition : condition + System.Environment.NewLine + stackTrace
            });
            // Maximum values are clamped to the end of the content, so the next draw scrolls to
            // the newest message.
            scroll = new Vector2(float.MaxValue, float.MaxValue);
        }

        void OnGUI()
        {
            if (GUI.Button(new Rect(Screen.width - 100, Screen.height - 50, 100, 50), "LOG")) {
                show = !show;
            }

            if (!show)
                return;

            // Sizes scale with the screen: on a screen 1080 pixels high, labels use a 36-pixel
            // font and scrollbars are one fortieth of the screen width.
            GUI.skin.label.fontSize = Screen.height / 30;
            GUI.skin.verticalScrollbar.fixedWidth = Screen.width / 40;
            GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width / 40;
            var posY = full ? 0 : Screen.height - Screen.height / 2;
            var height = full ? Screen.height : Screen.height / 2;

            GUILayout.BeginArea(new Rect(0, posY, Screen.width, height), "", "Box");
            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var message in messages) {
                // The color is set on the shared label skin before each label; any type other than
                // Warning or Log is drawn red.
                switch (message.type) {
                    case LogType.Warning:
                        GUI.skin.label.normal.textColor = Color.yellow;
                        break;
                    case LogType.Log:
                        GUI.skin.label.normal.textColor = Color.white;
                        break;
                    default:
                        GUI.skin.label.normal.textColor = Color.red;
                        break;
                }
                GUILayout.Label(message.text);
            }
            // GUI.skin is shared, so the color is reset to white to stop later GUI code from
            // inheriting the last message's color.
            GUI.skin.label.normal.textColor = Color.white;
            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }
    }
}
