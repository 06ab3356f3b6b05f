/*
 * A world-space health display for an enemy, with a health bar, a jacket armour bar and a name
 * label. Values are shown by scaling each bar's sprite on x. Every frame the object turns to match
 * the main camera's orientation.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class UIEnemyEx : BaseObj
    {
        [SerializeField] private Transform _barJacketHealth;

        [SerializeField] private SpriteRenderer _imageJacketHealth;

        [SerializeField] private SpriteRenderer _imageHealth;

        [SerializeField] private TextMesh _playerName;
        

        public override int PreSpawn { get => 1; }

        protected override void OnDespawn()
        {
           
        }

        protected override void OnSpawn()
        {
            // Spawning resets the bar to full and leaves the display hidden until it is activated.
            SetHealth(1.0f);
            Deactivate();
        }

        public void SetJacketProgressColor(Color color)
        {
            _imageJacketHealth.color = color;
        }
        public void SetProgressColor(Color color)
        {
            _imageHealth.color = color;
        }

        public void SetName(string val)
        {
            _playerName.text = val;
        }

        public void SetHealth(float val)
        {
            // The input is clamped to 0..1, so 0.4 scales the sprite to 40% width and 1.7 gives
            // full width.
            float clampVal = Mathf.Clamp01(val);

            Vector3 newScale = _imageHealth.transform.localScale;
            newScale.x = clampVal;

            _imageHealth.transform.localScale = newScale;

            // The unclamped value is tested, so only an exact 0 hides the display; a negative
            // value empties the bar but leaves it shown.
            if (val == 0)
            {
                Deactivate();
            }
        }
        public void SetJacketHealth(float val)
        {
            float clampVal = Mathf.Clamp01(val);

            Vector3 newScale = _imageJacketHealth.transform.localScale;
            newScale.x = clampVal;

            _imageJacketHealth.transform.localScale = newScale;
            // The whole jacket bar is hidden while the value is zero.
            _barJacketHealth.gameObject.SetActive(val != 0);
        }

        public override void Activate()
        {
            base.Activate();
        }


        private  void Update()
        {
            // Uses the camera's forward and up directions rather than its position, so every label
            // faces the same way as the camera.
            transform.LookAt(transform.position + Boot.CamMain.Cam.transform.rotation * Vector3.forward,
            Boot.CamMain.Cam.transform.rotation * Vector3.up);
        }


    }
}
