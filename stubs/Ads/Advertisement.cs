// Stand-in for Unity Ads (ad service): ads load on the frame after they are requested; a shown ad finishes on a later frame.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		static bool requested, loaded, showing;
		static Advertisement() { EngineHost.OnReset += () => requested = loaded = showing = false; }

		public static void Initialize(string gameId, bool testMode = false)
		{
			if (requested) return;
			requested = true;
			EngineHost.Later(() => loaded = requested);
		}

		// The first call requests the ads (as Initialize does) and answers false until they have loaded.
		public static bool IsReady(string placementId = null)
		{
			Initialize(null);
			return loaded && !showing;
		}

		public static void Show(string placementId = null, ShowOptions options = null)
		{
			var ready = IsReady(placementId);
			if (ready) showing = true;
			Debug.Log("Advertisement: show " + (placementId ?? "default") + (ready ? "" : " (not ready)"));
			EngineHost.Later(() => {
				showing = false;
				options?.resultCallback?.Invoke(ready ? ShowResult.Finished : ShowResult.Failed);
			});
		}
	}
}
