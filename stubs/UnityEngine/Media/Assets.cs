// Stand-in for the Unity engine: blank art assets (sprites, clips, materials, videos).
namespace UnityEngine
{
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class AnimationClip : Object { }

	public class Material : Object
	{
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; }
		public Color color = Color.white;
	}
}

namespace UnityEngine.Video
{
	public class VideoClip : Object { }
}
