// Stand-in for the Unity engine: Animator, Animation, AnimationCurve, keeping their state only (nothing moves).
// Stand-in's own: Animator field `events` [{"trigger","delay","method"}]: SetTrigger sends `method` `delay` s later.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[Serializable]
		public class Event
		{
			public string trigger, method;
			public float delay;
		}

		[SerializeField] List<Event> events = new List<Event>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		public bool applyRootMotion;

		public static int StringToHash(string name)
		{
			unchecked { int h = (int)2166136261; foreach (char c in name) h = (h ^ c) * 16777619; return h; }
		}

		public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
		public void SetBool(int id, bool value) => parameters[id] = value;
		public bool GetBool(int id) => parameters.TryGetValue(id, out var v) && v is bool b && b;
		public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
		public void SetInteger(int id, int value) => parameters[id] = value;
		public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
		public void SetFloat(int id, float value) => parameters[id] = value;
		public void SetFloat(string name, float value, float dampTime, float deltaTime)
		{
			int id = StringToHash(name);
			float cur = parameters.TryGetValue(id, out var v) && v is float f ? f : 0f;
			parameters[id] = Mathf.Lerp(cur, value, deltaTime / dampTime);
		}
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void SetTrigger(int id) => Fire(e => !string.IsNullOrEmpty(e.trigger) && StringToHash(e.trigger) == id);

		void Fire(Func<Event, bool> match)
		{
			if (!isActiveAndEnabled) return;
			foreach (var e in events)
				if (match(e)) EngineHost.After(e.delay, () => { if (this != null && isActiveAndEnabled) SendMessage(e.method, SendMessageOptions.DontRequireReceiver); });
		}
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;
		/// <summary>
		/// The clip is dropped here, while Unity's AddClip adds it to the component under newName.
		/// </summary>
		public void AddClip(AnimationClip clip, string newName) { }
		/// <summary>
		/// Nothing is played; this only reports whether a default clip is set.
		/// </summary>
		public bool Play() => clip != null;
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time < keys[i].time)
				{
					Keyframe a = keys[i - 1], b = keys[i];
					float t = (time - a.time) / (b.time - a.time);
					return a.value + (b.value - a.value) * t * t * (3f - 2f * t);
				}
			return keys[keys.Length - 1].value;
		}
	}
}
