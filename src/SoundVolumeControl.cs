/*
 * Keeps the sibling AudioSource at its starting volume times Options.SoundVolume, recomputing on
 * each SoundVolumeChanged until destroyed.
 */
using UnityEngine;

public class SoundVolumeControl : AutoVolumeControl
{
    protected override void RefreshVolume()
    {
        SetVolume(Options.SoundVolume);
    }

    protected override void StartListening()
    {
        Options.SoundVolumeChanged += RefreshVolume;
    }

    protected override void StopListening()
    {
        Options.SoundVolumeChanged -= RefreshVolume;
    }
}
