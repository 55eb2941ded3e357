/*
 * Starts and stops a particle system each frame based on a requested-play flag and the height of
 * the followed bone.
 */
using UnityEngine;

public class CapRipple : MonoBehaviour
{
    public Transform followedBone;
    public float maxParticleHeight = 1f;

    ParticleSystem particles;
    bool particlesEnabled;

    void Awake() {
        particles = this.GetComponent<ParticleSystem>();
    }

    public void Play() {
        particlesEnabled = true;
    }

    public void Stop() {
        particlesEnabled = false;
    }

    void Update() {
        var p = followedBone.position;
        // Particles run only while Play is in effect and the bone is below maxParticleHeight. With
        // the default of 1, a bone at y 1.2 stops them even after Play.
        bool play = particlesEnabled && p.y < maxParticleHeight;
        // Checking isPlaying avoids restarting or re-stopping the system on every frame.
        if(play && !particles.isPlaying) {
            particles.Play();
        }
        else if(!play && particles.isPlaying) {
            particles.Stop();
        }
    }
}
