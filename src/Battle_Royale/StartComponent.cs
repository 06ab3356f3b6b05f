/*
 * Shows one of two images for an on/off indicator: the "off" image by default, the "on" image when
 * switched on. Each switch activates one image and deactivates the other.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class StartComponent : MonoBehaviour
    {
        [SerializeField]
        private Image off;
        [SerializeField]
        private Image on;
        /// <summary>
        /// Public, Inspector-set identifier; nothing here reads it.
        /// </summary>
        [SerializeField]
        public int ID;
        public void SwitchOff()
        {
            off.gameObject.SetActive(true);
            on.gameObject.SetActive(false);
        }

        public void SwitchOn()
        {
            off.gameObject.SetActive(false);
            on.gameObject.SetActive(true);
        }
    }
}
