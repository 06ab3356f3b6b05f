/*
 * A pooled camera that sets per-layer culling distances on spawn and changes its field of view
 * either instantly or with a DOTween tween. The field of view in effect at spawn is kept as the
 * default, and despawning restores it.
 */
using DG.Tweening;
using UnityEngine;
using Quaternion = UnityEngine.Quaternion;
using Vector3 = UnityEngine.Vector3;

namespace Battle_Royale
{
    public class UnityCamera : BaseObj
    {
        [SerializeField] private Camera cam;
        [SerializeField] private float[] layerDistances;

        private float defaultFov;
        private float fovToSmooth;
        private float _changeFieldOfViewDuration;
        public float FielOfView => cam.fieldOfView;
        
        public Camera Cam => this.cam;

        protected override void OnSpawn()
        {
            transform.SetPositionAndRotation(UnityEngine.Vector3.zero, Quaternion.identity);
            // Spherical culling measures the per-layer distances as a radius around the camera
            // instead of along its view plane.
            cam.layerCullSpherical = true;
            cam.layerCullDistances = layerDistances;
            
            
            // Captured on each spawn, so the default is whatever the camera has at that moment.
            defaultFov = cam.fieldOfView;
            fovToSmooth = defaultFov;
            _changeFieldOfViewDuration = 0.5f;
        }


        protected override void OnDespawn()
        {
            ResetFov();
        }

        public void ResetFov()
        {
            cam.fieldOfView = defaultFov;
        }
        
        public void SetFov(float value)
        {
            cam.fieldOfView = value;
        }

        public void ResetFovSmoothly(float duration)
        {
            fovToSmooth = defaultFov;
            _changeFieldOfViewDuration = duration;
            ChangeFieldOfView(defaultFov);
        }
        
        public void SetFovSmoothly(float value, float duration)
        {
            fovToSmooth = value;
            _changeFieldOfViewDuration = duration;
            ChangeFieldOfView(value);
        }
        
        
        /// <summary>
        /// Tweens from the current field of view to the target, over the duration last stored by
        /// the calling method.
        /// </summary>
        private void ChangeFieldOfView(float to)
        {
            cam.DOFieldOfView(to, _changeFieldOfViewDuration);
        }
        
        
    }
}
