// Engine stand-in: Animator, Animation and ParticleSystem (they remember what was set or played; nothing advances).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly HashSet<int> triggers = new HashSet<int>();
		private readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();

		public float speed { get; set; } = 1f;

		/// <summary>CRC-32 of the name, as the engine does.</summary>
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach(byte b in Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for(int i = 0; i < 8; i++) {
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return (int)~crc;
		}

		// Triggers stay set until ResetTrigger: no transition consumes them.
		public void SetTrigger(int id) { triggers.Add(id); }

		public void ResetTrigger(int id) { triggers.Remove(id); }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public void SetBool(int id, bool value) { bools[id] = value; }

		public bool GetBool(int id)
		{
			bool value;
			return bools.TryGetValue(id, out value) && value;
		}

		// No curve is played, so a float parameter stays at 0.
		public float GetFloat(int id) { return 0f; }
	}

	public class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	public class Animation : Behaviour
	{
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// The state last played or faded to; "" for the default clip; null when stopped.
		private string playing;

		/// <summary>A state exists for any name.</summary>
		public AnimationState this[string name] {
			get {
				AnimationState state;
				if(!states.TryGetValue(name, out state)) {
					states[name] = state = new AnimationState();
				}
				return state;
			}
		}

		public bool Play()
		{
			playing = "";
			return true;
		}

		public bool Play(string animation)
		{
			playing = animation;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) { playing = animation; }

		public void Stop() { playing = null; }

		public bool IsPlaying(string name) { return playing == name; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public bool enableEmission { get; set; } = true;

		// Play, Stop and IsAlive reach the child systems too, as the engine's defaults do.
		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach(ParticleSystem system in Systems(withChildren)) {
				system.isPlaying = true;
			}
		}

		public void Stop()
		{
			foreach(ParticleSystem system in Systems(true)) {
				system.isPlaying = false;
			}
		}

		// Emitted particles are not simulated.
		public void Emit(int count) {}

		/// <summary>Alive while playing: no particle outlives its system here.</summary>
		public bool IsAlive(bool withChildren)
		{
			foreach(ParticleSystem system in Systems(withChildren)) {
				if(system.isPlaying) {
					return true;
				}
			}
			return false;
		}

		private ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
