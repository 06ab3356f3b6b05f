// Stand-in for the Unity engine: WWW, UnityWebRequest and Social. There is no network or social platform: each
// request ends and each sign-in is refused, on a later frame.
using System;

namespace UnityEngine
{
	public class WWWForm
	{
		public void AddField(string fieldName, string value) { }
		public void AddField(string fieldName, int i) { }
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url, WWWForm form) { EngineHost.Later(() => isDone = true); }
		public bool isDone { get; private set; }
		public override bool keepWaiting => !isDone;
		public void Dispose() { }
	}

	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback) => EngineHost.Later(() => callback(false));
	}
}

namespace UnityEngine.Networking
{
	// Only its namespace is used (a `using` line).
	public class UnityWebRequest { }
}
