// Stand-in for the Android device (UnityEngine.AndroidJavaClass/AndroidJavaObject): answers the calls the game makes, no real device call; android_id is a stable id for this machine.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		static readonly string androidId = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).Substring(0, 16).ToLowerInvariant();

		/// <summary>
		/// Unity invokes the real Java member. Here a call yields a new wrapper, the machine id for
		/// getString of "android_id", or the default.
		/// </summary>
		static T Answer<T>(string member, object[] args)
		{
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(member);
			if (member == "getString" && args.Length > 1 && "android_id".Equals(args[1])) return (T)(object)androidId;
			return default(T);
		}

		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		public void Call(string methodName, params object[] args) { }
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName, args);
		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName, new object[0]);
		public void Dispose() { }
		public override string ToString() => className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
