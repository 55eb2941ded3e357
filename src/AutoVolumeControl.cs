/*
 * Base for components that scale a sibling AudioSource's volume. When an AudioSource is found,
 * Start captures its starting volume as the baseline and calls the RefreshVolume and
 * StartListening hooks that subclasses override.
 */
using UnityEngine;

public class AutoVolumeControl : MonoBehaviour
{
    private float initialVolume;

    private AudioSource audioSource;

    public bool playOnAwake = false;

    void Start()
    {
        Init();

        if(playOnAwake)
        {
            audioSource.Play();
        }
    }

    private void Init()
    {
        audioSource = GetComponent<AudioSource>();

        if(audioSource)
        {
            initialVolume = audioSource.volume;
            RefreshVolume();
            StartListening();
        }
    }

    protected void SetVolume(float newVolume)
    {
        // Scales from the captured baseline: a baseline of 0.8 with a setting of 0.5 gives 0.4.
        audioSource.volume = initialVolume * newVolume;
    }

    void OnDestroy()
    {
        StopListening();
    }

    protected virtual void RefreshVolume()
    {
    
    }
    protected virtual void StartListening()
    {

    }

    protected virtual void StopListening()
    {

    }

}
