// Engine stand-in: AudioSource and AudioClip (they keep their values and play nothing).
namespace UnityEngine
{
	public class AudioClip : Object {}

	public class AudioSource : Behaviour
	{
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;

		public void Play() {}

		public void Stop() {}

		public void Pause() {}

		public void PlayOneShot(AudioClip clip) {}
	}
}
