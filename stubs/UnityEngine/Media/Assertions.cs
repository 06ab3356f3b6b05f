// Stand-in for the Unity engine: Assert (UnityEngine.Assertions) and FormerlySerializedAs (UnityEngine.Serialization).
using System;

namespace UnityEngine.Assertions
{
	public class AssertionException : Exception { public AssertionException(string message) : base(message) { } }

	public static class Assert
	{
		public static bool raiseExceptions = true;
		public static void IsTrue(bool condition, string message = null) { if (!condition) Fail(message ?? "Value was False"); }
		public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) Fail(message ?? "Value was Null"); }
		static void Fail(string message) { if (raiseExceptions) throw new AssertionException(message); Debug.LogError(message); }
	}
}

namespace UnityEngine.Serialization
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class FormerlySerializedAsAttribute : Attribute
	{
		public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
		public string oldName { get; }
	}
}
