/*
 * Central sound hub reached through the static instance. Most methods play or stop one serialized
 * AudioSource, while currentlyPlayedLoop records which of the cap, rocket or magnet loops was last
 * started or stopped. capAudio points at either the run or the surf cap source, so SwitchToRun and
 * SwitchToSurf decide which one PlayCap, StopCap, Pause and Unpause use. Pause and Unpause act on
 * the tracked loop only, and Reset stops all loops and returns to run mode.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour {

    /// <summary>
    /// None makes Pause and Unpause do nothing.
    /// </summary>
    private enum PlayedLoop { None, Run, Rocket, Magnet }

    /// <summary>
    /// Each Awake overwrites it, so it stays null until an instance wakes.
    /// </summary>
    public static AudioControl instance;

    // one-shots
    public CoinAudioSource coinAudio;
    public AudioSource capRunAudio;
    public AudioSource capSurfAudio;
    public AudioSource jumpAudio;
    public AudioSource spinJumpAudio;
    public AudioSource slideAudio;
    public AudioSource turnSlideAudio;
    public AudioSource bumpAudio;
    public AudioSource obstacleHitAudio;
    public AudioSource swipeAudio;
    public AudioSource recordBeatenAudio;
    public AudioSource magnetAudio;
    public AudioSource rocketAudio;
    public AudioSource powerupPickupAudio;
    public AudioSource countUpAudio;
    public AudioSource bailoutCountdownAudio;
    

    // loops
    public AudioSource bgm;
    public AudioSource waterSplashAudio;

    private AudioSource capAudio;
    private PlayedLoop currentlyPlayedLoop;

    #region pause

    private bool wasRunningWhenPaused;

    #endregion

    #region mb methods

    void Awake()
    {
        instance = this;
        // Every cap call dereferences capAudio, so run mode is set here before any of them can
        // run.
        capAudio = capRunAudio;
    }

    #endregion
    #region instance methods

    public void SetForTimescale(float timescale)
    {
        // Clamp01 caps pitch at 1: a time scale of 0.5 gives pitch 0.5, and 1.5 gives 1.
        capRunAudio.pitch = Mathf.Clamp01(timescale);
        capSurfAudio.pitch = Mathf.Clamp01(timescale);
    }

    #region interface

    public void PlayBGM()
    {
        bgm.Play();
    }

    public void PlayCoinSound(int clipIndex)
    {
        coinAudio.Play(clipIndex);
    }

    public void PlayJump()
    {
        jumpAudio.Play();
    }

    public void PlaySpinJump()
    {
        spinJumpAudio.Play();
    }

    public void PlayBailoutCountdown()
    {
        bailoutCountdownAudio.Play();
    }

    public void StopBailoutCountdown()
    {
        bailoutCountdownAudio.Stop();
    }

    public void PlayCap()
    {
        // Only a tracked rocket loop is stopped before the cap loop becomes the tracked one.
        if (currentlyPlayedLoop == PlayedLoop.Rocket) rocketAudio.Stop(); 
        currentlyPlayedLoop = PlayedLoop.Run;
        capAudio.Play();
    }

    public void StopCap()
    {
        // Clears the tracked loop whichever it was, so a later Pause does nothing.
        currentlyPlayedLoop = PlayedLoop.None;
        capAudio.Stop();
    }

    public void PlaySlide()
    {
        slideAudio.Play();
    }

    public void PlayTurnSlide()
    {
        turnSlideAudio.Play();
    }

    public void PlayBump()
    {
        bumpAudio.Play();
    }

    public void PlayObstacleHit()
    {
        // Music stays stopped until PlayBGM is called again.
        bgm.Stop();
        obstacleHitAudio.Play();
    }

    public void PlayObstacleTrip()
    {
        bgm.Stop();
        obstacleHitAudio.Play();
    }

    public void PlayPowerupPickup()
    {
        powerupPickupAudio.Play();
    }
    public void PlayRecordBeaten()
    {
        recordBeatenAudio.Play();
    }

    public void PlaySwipe()
    {
        swipeAudio.Play();
    }

    public void PlayCountUp()
    {
        countUpAudio.Play();
    }

    public void PlayRocket()
    {
        StopLoops();
        currentlyPlayedLoop = PlayedLoop.Rocket;
        rocketAudio.Play();
    }

    public void StopRocket()
    {
        currentlyPlayedLoop = PlayedLoop.None;
        rocketAudio.Stop();
    }

    public void PlayMagnet()
    {
        StopLoops();
        currentlyPlayedLoop = PlayedLoop.Magnet;
        magnetAudio.Play();
    }

    public void StopMagnet()
    {
        currentlyPlayedLoop = PlayedLoop.None;
        magnetAudio.Stop();
    }

    public void PlayWaterSplash()
    {
        waterSplashAudio.Play();
    }
    #endregion

    private void StopLoops()
    {
        // Stops all three loop sources without changing capAudio, so run or surf mode is kept.
        capAudio.Stop();
        rocketAudio.Stop();
        magnetAudio.Stop();
        currentlyPlayedLoop = PlayedLoop.None;
    }

    #region run surf

    public void SwitchToSurf()
    {
        capAudio.Stop();
        capAudio = capSurfAudio;
        // The new source starts only if the cap loop is tracked, so switching during a rocket or
        // magnet only changes what a later PlayCap plays.
        if (currentlyPlayedLoop == PlayedLoop.Run) capAudio.Play();
    }

    public void SwitchToRun()
    {
        capAudio.Stop();
        capAudio = capRunAudio;
        if (currentlyPlayedLoop == PlayedLoop.Run) capAudio.Play();
    }

    #endregion

    #region pause
    public void Pause()
    {
        // Only the tracked loop's source is paused; music and one-shots are not touched.
        switch(currentlyPlayedLoop)
        {
            case PlayedLoop.Run:
                capAudio.Pause();
                break;
            case PlayedLoop.Rocket:
                rocketAudio.Pause();
                break;
            case PlayedLoop.Magnet:
                magnetAudio.Pause();
                break;
        }
    }

    public void Unpause()
    {
        switch(currentlyPlayedLoop)
        {
            case PlayedLoop.Run:
                capAudio.Play();
                break;
            case PlayedLoop.Rocket:
                rocketAudio.Play();
                break;
            case PlayedLoop.Magnet:
                magnetAudio.Play();
                break;
        }
    }
    #endregion

    public void Reset()
    {
        // StopLoops sets the tracked loop to None first, so SwitchToRun only restores the run
        // source without playing it.
        StopLoops();
        SwitchToRun();
    }

    #endregion
}
