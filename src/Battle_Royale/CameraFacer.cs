/*
 * Each frame, turns this object so its forward and up axes match the main camera's, keeping it
 * parallel to the view plane.
 */
using UnityEngine;

namespace Battle_Royale
{
    public class CameraFacer : MonoBehaviour
    {
        void Update()
        {
            if (Boot.CamMain == null) return;

            transform.LookAt(transform.position + Boot.CamMain.transform.rotation * Vector3.forward, Boot.CamMain.transform.rotation * Vector3.up);
        }
    }
}
