// Stand-in for the Unity engine: AudioSource, keeping its state only (nothing is heard).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
	}
}
