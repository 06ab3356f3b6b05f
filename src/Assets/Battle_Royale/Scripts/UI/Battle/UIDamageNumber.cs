/*
 * Floating damage number. It keeps a world position, rises at riseSpeed per second, is projected
 * to the screen through the main camera every frame, and despawns after lifeTime seconds. Headshot
 * and Armor have their own colors; Damage and Unknown use damageColor.
 */
using Battle_Royale;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Battle_Royale.Scripts.UI.Battle
{
    public class UIDamageNumber : BaseObj
    {
        [SerializeField] private Text text;
        [SerializeField] private float lifeTime = 1f;
        [SerializeField] private float riseSpeed = 1f;
        [SerializeField] private Color damageColor = Color.white;
        [SerializeField] private Color armorColor = new Color(0.3f, 0.7f, 1f, 1f);
        [SerializeField] private Color headshotColor = Color.red;

        private Vector3 position;
        private float time;

        public void Show(Vector3 worldPosition, int damage, DamageNumberType type)
        {
            position = worldPosition;
            time = lifeTime;
            text.text = damage.ToString();
            text.color = type == DamageNumberType.Headshot ? headshotColor : type == DamageNumberType.Armor ? armorColor : damageColor;
            // Placing it at once keeps the first frame from drawing at the previous position.
            UpdatePosition();
        }

        private void Update()
        {
            time -= Time.deltaTime;
            if (time <= 0f)
            {
                Despawn();
                return;
            }

            position += Vector3.up * riseSpeed * Time.deltaTime;
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            transform.position = Boot.CamMain.Cam.WorldToScreenPoint(position);
        }
    }
}
