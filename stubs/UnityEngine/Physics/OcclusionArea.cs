// Stand-in for the Unity engine: OcclusionArea (a marker component; no culling).
namespace UnityEngine
{
	public class OcclusionArea : Component { }
}
