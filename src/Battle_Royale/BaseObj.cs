/*
 * Base for pooled scene objects. Spawn and Despawn set the Spawned flag around the OnSpawn and
 * OnDespawn hooks, and Despawn then raises Despawned for listeners. Activate and Deactivate switch
 * the GameObject on or off, and the trace helpers join their arguments with spaces for the Unity
 * log.
 */
using System;
using Extensions;
using UnityEngine;

namespace Battle_Royale {
	public abstract class BaseObj : MonoBehaviour {

		// INTERFACE
		public event EventHandler Despawned;

		// variables
		private bool spawned;

		public virtual int PreSpawn {get{return 8;}}

		public bool Spawned {
			get { return spawned; }
		}
		public bool NotSpawned {
			get { return spawned == false; }
		}
			
		/// <summary>
		/// OnShow runs only when enabling, after the GameObject is already active.
		/// </summary>
		public void SetEnabled (bool enabled)
		{
			gameObject.SetActive (enabled);
			if (enabled) {
				OnShow ();
			}
		}
		public virtual void Activate(){
			SetEnabled (true);
		}
		public virtual void Deactivate()
		{
			SetEnabled (false);
		}
			
		public void Spawn (TypedPool _pool = null)
		{
			spawned = true;
			OnSpawn ();
		}

		public void Despawn ()
		{
			// OnDespawn still sees Spawned as true, while Despawned listeners already see it
			// false.
			OnDespawn ();
			spawned = false;
			Despawned.SafeRaise (this, EventArgs.Empty);
		}

		//for overwrite
		protected virtual void OnShow()
		{
		}

		protected virtual void OnSpawn ()
		{

		}
		protected virtual void OnDespawn ()
		{

		}

		// LOG

		protected void trace (params object[] values)
		{
			// Every value is followed by a space, so the message ends with one; a null value
			// throws on ToString.
			string str = "";
			string sep = " ";
			foreach (var val in values) {
				str += val.ToString () + sep;
			}
			Debug.Log (str);
		}

		protected void traceWarning (params object[] values)
		{
			string str = "";
			string sep = " ";
			foreach (var val in values) {
				str += val.ToString () + sep;
			}
			Debug.LogWarning (str);
		}

		protected void traceError (params object[] values)
		{
			string str = "";
			string sep = " ";
			foreach (var val in values) {
				str += val.ToString () + sep;
			}
			Debug.LogError (str);
		}

	}
}
