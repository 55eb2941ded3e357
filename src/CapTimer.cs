/*
 * Runs a one-shot countdown that calls a stored action once elapsed time exceeds the target. The
 * component's enabled flag controls ticking, and on records whether a timer is active, so Resume
 * restarts only a running timer.
 */
using System;
using UnityEngine;

public class CapTimer : MonoBehaviour 
{
    Action CompletionAction;
    float currentTime;
    float targetTime;
    bool on;

    void Awake() {
        // Stays idle until StartTimer enables it.
        this.enabled = false;
    }

    public void StartTimer(float time, Action action) {
        CompletionAction = action;
        on = true;
        currentTime = 0;
        targetTime = time;
        this.enabled = true;
    }
	
    void Update () {
        currentTime += Time.deltaTime;
        // The comparison is strictly greater, so a time of 0 fires on the first Update that has a
        // positive deltaTime.
        if(currentTime > targetTime) {
            Finish();
        }
    }

    void Finish() {
        // State is cleared before the action runs, so the action can start a new timer.
        this.enabled = false;
        on = false;
        CompletionAction();
    }

    public void Cancel() {
        CompletionAction = null;
        this.enabled = false;
        on = false;
    }

    public void Pause() {
        this.enabled = false;
    }

    public void Resume() {
        // After Cancel or Finish, on is false, so Resume leaves the timer stopped.
        this.enabled = on;
    }
}
