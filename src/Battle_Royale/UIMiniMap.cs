/*
 * Shows the local player's position and the battle ring on a scrollable minimap. ActiveMap toggles
 * per-frame updating and picks the player's vehicle transform if one is active, or the character
 * otherwise. It places the ring and player icons by scaling world X and Z, then scrolls Content to
 * bring the player icon into view. While active, Update keeps moving the player icon and resizes
 * the ring icon from the stager's ZRadius.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class UIMiniMap : BaseUI
    {
        [SerializeField] private Image minimapImage;
        [SerializeField] private RectTransform personIcon;
        [SerializeField] private RectTransform battleRingIcon;
        [SerializeField] private RectTransform zeroCoord;
        [SerializeField] private RectTransform ViewPort, Content;

        [SerializeField] private float ScalePersonIconModX;
        [SerializeField] private float ScalePersonIconModZ;

        [SerializeField] private float ScaleBattleRingModX;
        [SerializeField] private float ScaleBattleRingModZ;

        [SerializeField]
        private ButtonAdvanced _btnUnpause;

        #region Localization

        [Header("Localization"), SerializeField]
        private Text PersonIconText;

        private Localization localization;

        #endregion Localization

        public ButtonAdvanced BtnUnpause { get { return _btnUnpause; } }

        private Vector2 PersonPosXZ;

        private StageController stageController;

        bool active = false;
        void Update()
        {
            if (active == false)
            {
                return;
            }

            // World X and Z become icon X and Y. For example, position (100, 0, 50) with both mods
            // at 0.5 gives icon (50, 25).
            personIcon.anchoredPosition = new Vector2(_target.transform.position.x * ScalePersonIconModX, _target.transform.position.z * ScalePersonIconModZ);
            // Ring size tracks ZRadius every frame, but its position is set only in ActiveMap.
            battleRingIcon.sizeDelta = new Vector2(stageController.ZRadius * ScaleBattleRingModX, stageController.ZRadius * ScaleBattleRingModZ);
        }

        public void InitLocalization()
        {
            PersonIconText.text = localization.Get("you");
        }

        protected override void OnSpawn()
        {
            localization = Boot.Localization;
            localization.OnLanguageChanged += InitLocalization;
        }

        private Transform _target;

        public void ActiveMap()
        {
            // This is a toggle, so a second call stops Update. The target, icons and scroll are
            // still refreshed on every call.
            active = !active;

            stageController = Boot.Stager;

            if (Boot.NetGame.SelfPlayer.Character.ActiveVehicle != null)
            {
                _target = Boot.NetGame.SelfPlayer.Character.ActiveVehicle.Transform;
            }
            else
            {
                _target = Boot.NetGame.SelfPlayer.Character.transform;
            }

            // The ring centre uses the person-icon scale factors, with ZCenter.y standing for
            // world Z.
            battleRingIcon.anchoredPosition = new Vector2(stageController.ZCenter.x * ScalePersonIconModX, stageController.ZCenter.y * ScalePersonIconModZ);

            personIcon.anchoredPosition = new Vector2(_target.transform.position.x * ScalePersonIconModX, _target.transform.position.z * ScalePersonIconModZ);

            // Moving zeroCoord onto the player icon yields its anchored offset. That offset is
            // negated and shifted by half the viewport width and height to set the Content scroll.
            zeroCoord.position = personIcon.position;
            Content.anchoredPosition = new Vector2(-zeroCoord.anchoredPosition.x + (ViewPort.rect.size.x / 2), -zeroCoord.anchoredPosition.y - (ViewPort.rect.size.y / 2));
        }
    }
}
