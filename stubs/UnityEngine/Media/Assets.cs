// Stand-in for the Unity engine: blank art assets (sprites, textures, clips, materials, meshes, fonts, videos).
namespace UnityEngine
{
	public class Sprite : Object { }
	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }
	public class AnimationClip : Object { }
	public class RuntimeAnimatorController : Object { }
	public class Shader : Object { }
	public class Mesh : Object { }
	public class Font : Object { }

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
