// Engine stand-in: AudioSource and AudioClip (they keep their values and play nothing; no time passes for a sound).
namespace UnityEngine {
	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		// True from Play until Stop or Pause.
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
		}

		public void Stop() {
			isPlaying = false;
		}

		public void Pause() {
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) {}
	}
}
