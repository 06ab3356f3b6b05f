// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke).
using System.Collections;
using System.Linq;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return EngineHost.StartCoroutine(this, EngineHost.Send(this, methodName, value, true) as IEnumerator, methodName);
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) EngineHost.Stop(routine); }
		public void StopCoroutine(string methodName) => Stop(c => c.m_Method == methodName);
		public void StopAllCoroutines() => Stop(c => true);
		void Stop(System.Func<Coroutine, bool> match)
		{
			foreach (var c in EngineHost.Coroutines.Where(c => c.m_Owner == this && match(c)).ToArray()) EngineHost.Stop(c);
		}

		public void Invoke(string methodName, float time)
		{
			EngineHost.After(time, () => EngineHost.Send(this, methodName, null, true), this);
		}
	}
}
