/*
 * Wraps a map's load and unload in hooks for subclasses and exposes its camera slot transform;
 * Unload calls GC.Collect before OnUnload runs.
 */
using System;
using UnityEngine;

namespace Battle_Royale {
	public class BaseMap : MonoBehaviour {

		[SerializeField] private Transform camSlot;

		public Transform CamSlot {
			get { return camSlot; }
		}

		public void Load()
		{
			OnLoad ();
		}
		public void Unload()
		{
			GC.Collect ();
			OnUnload ();
		}

		protected virtual void OnLoad(){
			
		}

		protected virtual void OnUnload()
		{
			
		}
	}
}
