// Stand-in for the Unity engine: Assert (UnityEngine.Assertions) and FormerlySerializedAs (UnityEngine.Serialization).
namespace UnityEngine.Assertions
{
	public static class Assert
	{
		public static bool raiseExceptions = true;
	}
}

namespace UnityEngine.Serialization
{
	// Only its namespace is used (a `using` line).
	public class FormerlySerializedAsAttribute : System.Attribute { }
}
