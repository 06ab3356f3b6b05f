// Stand-in for the Unity engine: UnityEvent and UnityAction (UnityEngine.Events).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Keeps only listeners added at run time; Unity's UnityEvent also calls persistent listeners
	/// set in the Inspector, and this stub has none.
	/// </summary>
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}
