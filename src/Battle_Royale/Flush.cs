/*
 * Blinks an image by flipping its enabled flag every period seconds. The timer starts at zero, so
 * the first flip happens on the first frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale
{
    public class Flush : MonoBehaviour
    {
        [SerializeField] private Image image;
        [SerializeField] private float period = 0.5f;

        private float time;

        private void Update()
        {
            time -= Time.deltaTime;
            if (time > 0f)
                return;

            time = period;
            image.enabled = !image.enabled;
        }
    }
}
