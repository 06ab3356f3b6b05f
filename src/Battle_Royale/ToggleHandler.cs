/*
 * Shows one of two objects to match a UI Toggle's state, syncing once in Start and again on every
 * change of value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleHandler : MonoBehaviour
    {
        [SerializeField]
        private Toggle toggle = null;
        [SerializeField]
        private GameObject active = null;
        [SerializeField]
        private GameObject notActive = null;

        void Start()
        {
            SetIndicator(toggle.isOn);
            toggle.onValueChanged.AddListener((val) =>
            {
                SetIndicator(val);
            });
        }

        private void SetIndicator(bool val)
        {
            active.SetActive(val);
            notActive.SetActive(!val);
        }

        /// <summary>
        /// Setting isOn to a new value fires onValueChanged by itself. When the value is unchanged,
        /// the event is invoked by hand, so listeners run once in either case.
        /// </summary>
        public void SetToggle(bool val)
        {
            bool changed = toggle.isOn != val;
            toggle.isOn = val;
            SetIndicator(val);
            if (!changed)
                toggle.onValueChanged.Invoke(toggle.isOn);
        }

    }
}
