/*
 * Keeps the sibling AudioSource at its starting volume times Options.MusicVolume, recomputing on
 * each MusicVolumeChanged until destroyed.
 */
using UnityEngine;

public class MusicVolumeControl : AutoVolumeControl
{
    protected override void RefreshVolume()
    {
        SetVolume(Options.MusicVolume);
    }

    protected override void StartListening()
    {
        Options.MusicVolumeChanged += RefreshVolume;
    }

    protected override void StopListening()
    {
        Options.MusicVolumeChanged -= RefreshVolume;
    }
}
