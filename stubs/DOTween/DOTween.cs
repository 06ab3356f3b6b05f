// Stand-in for DOTween (DG.Tweening): the tweens the game calls, run over their duration on the engine's frames (OutQuad, DOTween's default ease).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		internal Func<float> getter;
		internal Action<float> setter;
		internal UnityEngine.Object target;
		internal float endValue, duration, elapsed, startValue;
		internal bool started;

		internal bool Step(float dt)
		{
			if (!target) return false;
			if (!started) { startValue = getter(); started = true; }
			elapsed += dt;
			float t = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			setter(startValue + (endValue - startValue) * t * (2f - t));
			return t < 1f;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration) =>
			DOTweenRunner.Add(new Tweener { target = target, getter = () => target.fieldOfView, setter = v => target.fieldOfView = v, endValue = endValue, duration = duration });
	}

	// Drives the running tweens from the Update of a hidden object kept across scene loads.
	class DOTweenRunner : MonoBehaviour
	{
		static readonly List<Tweener> tweens = new List<Tweener>();
		static DOTweenRunner instance;

		static DOTweenRunner() { EngineHost.OnReset += tweens.Clear; }

		internal static Tweener Add(Tweener t)
		{
			if (instance == null)
			{
				var go = new GameObject("[DOTween]");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenRunner>();
			}
			tweens.Add(t);
			return t;
		}

		void Update()
		{
			foreach (var t in tweens.ToArray()) if (!t.Step(Time.deltaTime)) tweens.Remove(t);
		}
	}
}
