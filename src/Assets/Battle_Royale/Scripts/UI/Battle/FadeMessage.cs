/*
 * Text message that stays fully visible, fades over its last fadeTime seconds and then despawns
 * itself.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Battle_Royale.Scripts.UI.Battle
{
    public class FadeMessage : BaseObj
    {
        [SerializeField] private Text text;
        [SerializeField] private float fadeTime = 1f;

        private float time;

        public void Show(string message, float showTime)
        {
            text.text = message;
            time = showTime;
            SetAlpha(1f);
        }

        private void Update()
        {
            time -= Time.deltaTime;
            if (time <= 0f)
            {
                Despawn();
                return;
            }

            // With showTime 5 and fadeTime 1, alpha stays 1 until one second is left and is 0.5 at
            // half a second left.
            SetAlpha(Mathf.Clamp01(time / fadeTime));
        }

        private void SetAlpha(float alpha)
        {
            var color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
