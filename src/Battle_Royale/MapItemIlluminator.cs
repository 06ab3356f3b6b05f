/*
 * Tints every MeshRenderer under a map item with the colour in the public r, g, b, a fields. Each
 * channel can be capped by an IlluminatorMaximumColor on the same object. Start wraps each
 * renderer in an IlluminatorMeshRenderer and moves it to the weapon layer. Update then writes the
 * colour to visible renderers only, on every second frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Battle_Royale
{
    /// <summary>
    /// Per-channel upper limits for the tint; when this is attached, each channel becomes the
    /// smaller of the field and this cap.
    /// </summary>
    public class IlluminatorMaximumColor : UnityEngine.MonoBehaviour
    {
        public float r;
        public float g;
        public float b;
        public float a;
    }

    public class MapItemIlluminator : MonoBehaviour {
        [SerializeField]
        private List<IlluminatorMeshRenderer> renderers;

        public float r = 1f;
        public float g = 1f;
        public float b = 1f;
        public float a = 1f;

        private int frame;

        private List<Color> defaultColors = new List<Color>();

        private IlluminatorMaximumColor illuminatorMaximumColor;

        void Start() {
            List<MeshRenderer> meshRenderers = GetComponentsInChildren<MeshRenderer>().ToList();
            renderers = new List<IlluminatorMeshRenderer>();
            foreach (MeshRenderer renderer in meshRenderers) {
                IlluminatorMeshRenderer comp = renderer.gameObject.GetComponent<IlluminatorMeshRenderer>();
                if (comp == null) {
                    comp = renderer.gameObject.AddComponent<IlluminatorMeshRenderer>();
                    // An IlluminatorMeshRenderer that already exists keeps whatever renderer it
                    // already references.
                    comp.renderer = renderer;
                }
                renderers.Add(comp);
                renderer.gameObject.layer = LayerMask.NameToLayer("weapon");
            }

            illuminatorMaximumColor = gameObject.GetComponent<IlluminatorMaximumColor>();
        }

        void Update() {
            // frame goes from 0 to 1 and skips, then from 1 to 2, applies and resets to 0, so the
            // colour is written on every second frame.
            frame++;
            
            if (frame < 2)
            {
                return;
            }
            frame = 0;
            foreach (IlluminatorMeshRenderer renderer in renderers) {
                if (renderer.isVisible) {
                    if (illuminatorMaximumColor != null)
                    {
                        // Example: r = 1 with a cap of 0.6 gives 0.6, while r = 0.3 stays 0.3.
                        float colorR = r > illuminatorMaximumColor.r ? illuminatorMaximumColor.r : r;
                        float colorG = g > illuminatorMaximumColor.g ? illuminatorMaximumColor.g : g;
                        float colorB = b > illuminatorMaximumColor.b ? illuminatorMaximumColor.b : b;
                        float colorA = a > illuminatorMaximumColor.a ? illuminatorMaximumColor.a : a;
                        renderer.renderer.material.color = new Color(colorR, colorG, colorB, colorA);
                    } else
                    {
                        renderer.renderer.material.color = new Color(r, g, b, a);
                    }                    
                }
            }
        }
    }
}
