/*
 * Reports whether its assigned mesh renderer is visible, and false when none is assigned.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class IlluminatorMeshRenderer : MonoBehaviour
    {
        public MeshRenderer renderer;

        public bool isVisible => renderer != null && renderer.isVisible;
    }
}
