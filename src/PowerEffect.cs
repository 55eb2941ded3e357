using UnityEngine;

// What shows around the cap while a power is on: Play switches its object on and plays its
// particles (child systems too), Stop does the reverse.
public class PowerEffect : MonoBehaviour {
	
	public GameObject visual;
	public ParticleSystem particles;
	
	public void Play() {
		visual.SetActive(true);
		particles.Play();
	}
	
	// Particles already out are left to finish.
	public void Stop() {
		particles.Stop();
		visual.SetActive(false);
	}
}
