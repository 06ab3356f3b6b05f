// Stand-in for the Unity engine: WWW, UnityWebRequest and Social. There is no network or social platform: each
// request fails and each sign-in is refused, on a later frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) => fields[fieldName] = value;
		public void AddField(string fieldName, int i) => fields[fieldName] = i.ToString();
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url, WWWForm form) { EngineHost.Later(() => { error = "Cannot resolve destination host"; isDone = true; }); }
		public bool isDone { get; private set; }
		public string error { get; private set; }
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
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	class LocalUser : ILocalUser
	{
		public bool authenticated => false;
		public void Authenticate(Action<bool> callback) => EngineHost.Later(() => callback(false));
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequestAsyncOperation : AsyncOperation
	{
		public UnityWebRequest webRequest { get; internal set; }
	}

	public class UnityWebRequest : IDisposable
	{
		public UnityWebRequest(string url) { this.url = url; }
		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
		public string url { get; set; }
		public bool isDone { get; private set; }
		public bool isNetworkError => error != null;
		public string error { get; private set; }
		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			var op = new UnityWebRequestAsyncOperation { webRequest = this };
			EngineHost.Later(() => { error = "Cannot resolve destination host"; isDone = true; op.Complete(); });
			return op;
		}
		public void Dispose() { }
	}
}
