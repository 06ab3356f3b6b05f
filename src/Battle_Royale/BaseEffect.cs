/*
 * Plays every particle system and audio source under a pooled effect object when it spawns, and
 * stops them when it despawns. A positive lifeTime schedules an automatic Despawn through
 * Boot.WaitTime. The returned coroutine is kept so that an earlier despawn can stop it on
 * Boot.Instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Battle_Royale {
	public class BaseEffect : BaseObj {

		[SerializeField] private float lifeTime = 5;
		private List<ParticleSystem> particles = new List<ParticleSystem> ();
		private List<AudioSource> audios = new List<AudioSource> ();
		private bool inited;
		private Coroutine lifeTimer;

		public override int PreSpawn { get { return 8; } }

		protected override void OnSpawn ()
		{
			// Components are gathered once, on the first spawn, and the same lists are reused by
			// every later spawn of this pooled instance.
			if (inited == false) {
				GetComponentsInChildren<ParticleSystem> (particles);
				GetComponentsInChildren<AudioSource> (audios);
				inited = true;
			}

			for (int i = 0; i < particles.Count; i++) {
				particles [i].Play (true);
			}
			for (int i = 0; i < audios.Count; i++) {
				audios [i].Play ();
			}

			if (lifeTime > 0) {
				lifeTimer = Boot.WaitTime (lifeTime, delegate {
					Despawn ();
				});
			}
		}

		protected override void OnDespawn ()
		{
			if (lifeTimer != null) {
				Boot.Instance.StopCoroutine (lifeTimer);
				lifeTimer = null;
			}
			for (int i = 0; i < particles.Count; i++) {
				// StopEmittingAndClear also removes particles that are still alive, so a reused
				// instance starts without leftovers.
				particles [i].Stop (true, ParticleSystemStopBehavior.StopEmittingAndClear);
			}
			for (int i = 0; i < audios.Count; i++) {
				audios [i].Stop ();
			}
		}

	}
}
