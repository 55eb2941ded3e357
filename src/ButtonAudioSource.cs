/*
 * Plays the sibling AudioSource on every ButtonWithEvent.Pressed event, and unsubscribes in
 * OnDestroy so destroyed objects stop receiving it.
 */
using UnityEngine;

public class ButtonAudioSource : MonoBehaviour {

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        ButtonWithEvent.Pressed += OnButtonPress;
    }

    void OnDestroy()
    {
        ButtonWithEvent.Pressed -= OnButtonPress;
    }

    void OnButtonPress()
    {
        audioSource.Play();
    }
}
