using UnityEngine;

public class CoinAudioSource : MonoBehaviour
{
    private AudioSource audioSource;

    public AudioClip[] coinClips;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public void Play(int clipIndex)
    {
        // clipIndex indexes coinClips and must be in range; PlayOneShot lets coin sounds overlap.
        audioSource.PlayOneShot(coinClips[clipIndex]);
    }


}
