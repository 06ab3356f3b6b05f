// Stand-in for the Unity engine: Camera, renderers, TextMesh and ParticleSystem, keeping their state only (nothing is drawn).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool layerCullSpherical;
		public float farClipPlane = 1000f;
		public float[] layerCullDistances = new float[32];
		float Focal => Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(Screen.width * 0.5f + p.x / p.z * Focal, Screen.height * 0.5f + p.y / p.z * Focal, p.z);
		}
		public Ray ViewportPointToRay(Vector3 p)
		{
			var d = new Vector3((p.x - 0.5f) * Screen.width / Focal, (p.y - 0.5f) * Screen.height / Focal, 1f);
			// The ray starts at the camera's position, whereas Unity starts it on the near clip
			// plane.
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Renderer : Component
	{
		Material instance;
		public bool enabled = true;
		public Material sharedMaterial;
		public Material material
		{
			get => instance ??= sharedMaterial != null ? new Material(sharedMaterial) : new Material();
			set => instance = sharedMaterial = value;
		}
		/// <summary>
		/// Counts as visible whenever enabled and active, while Unity requires that some camera
		/// actually renders it.
		/// </summary>
		public bool isVisible => enabled && gameObject.activeInHierarchy;
	}

	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Color color = Color.white; }

	public class TextMesh : Component
	{
		public string text;
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p.isPlaying = true; }
		public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Systems(withChildren)) p.isPlaying = false; }
		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}
