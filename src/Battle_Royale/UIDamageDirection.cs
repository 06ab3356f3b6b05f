/*
 * Shows an arrow turned toward incoming damage for showTime seconds: Damage turns the arrow and
 * restarts the countdown, and Update hides the arrow once the countdown runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIDamageDirection : BaseUI
    {
        [SerializeField] private Image arrow;
        [SerializeField] private float showTime = 1f;

        private float time;

        protected override void OnSpawn()
        {
            arrow.gameObject.SetActive(false);
            base.OnSpawn();
        }

        public void Damage(float angle)
        {
            // The angle is negated, so Damage(90) turns the arrow a quarter turn clockwise.
            arrow.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
            arrow.gameObject.SetActive(true);
            time = showTime;
        }

        private void Update()
        {
            if (time <= 0f)
                return;

            time -= Time.deltaTime;
            if (time <= 0f)
                arrow.gameObject.SetActive(false);
        }
    }
}
