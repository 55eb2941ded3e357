/////////////////////////////////////////////////////////////////////////
// GameGyroControl.cs
// Purpose: inits for gyro control; checks device to see if it can track
//          gyro or accelerometer data
//        : updates skater's position based on gyro/accel data
//        : handles turning on/off gyro control
/////////////////////////////////////////////////////////////////////////
using UnityEngine;

public class GameGyroControl : MonoBehaviour
{
    //declelareations/////////////////////////////////////////////////////
    // 'control' holds GameController script
    private GameController      control;
    // 'gyro' is used to determine device position relative to gravity
    private Gyroscope           gyro;
    // 'deviceHasGyro' holds bool that determines if device has gyroscope
    private bool                deviceHasGyro = false;
    // 'deviceHasAccel' holds bool that determines if device has accelerometer
    private bool                deviceHasAccel = false;
    // 'logState' holds bool that determines if logging should be done
    private bool                logState = true;
    // 'accelerometerUpdateInterval' holds the update interval for accelerometer
    // sensitivity 60hz
    private readonly float      accelerometerUpdateInterval = (1.0f / 60.0f);
    // 'lowPassKernalWidthInSeconds' holds the width for accelerometer filtering
    private float               lowPassKernelWidthInSeconds = 0.22f;
    // 'lowPassFilterFactor' holds the filter factor for accelerometer input
    private float               lowPassFilterFactor;
    // 'filteredAccelValue' holds the accelerometer input
    private Vector3             filteredAccelValue;
    //methods/////////////////////////////////////////////////////////////
    /////////////////////////////GAME INIT/////////////////////////////////
    //---------------------------Init()--------------------------------///
    // Purpose : checks device to see if it supports gyro or accelerometer
    // Entry   : 'control' contains reference to the GameController script
    // Exit    : void
    //-----------------------------------------------------------------///
    public void Init(GameController control) {
        this.control = control;
        // The assignment inside the condition records gyro support, and the accelerometer branch
        // below is tried only when there is no gyroscope, so at most one of the two flags ends up
        // true.
        if (deviceHasGyro = SystemInfo.supportsGyroscope) {
            gyro = Input.gyro;
            // The gyro samples at 30 Hz and stays off until GetGyroState turns it on, so it does
            // not run while steering is idle.
            gyro.updateInterval = 1.0f / 30.0f;
            gyro.enabled = false;
            
            if (logState) {
            }
        } else if (deviceHasAccel = SystemInfo.supportsAccelerometer) {
            // Low-pass blend weight per frame: (1/60) / 0.22 ≈ 0.076, so each new sample moves the
            // filtered value about 7.6% of the way toward the raw reading.
            lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
            
            if (logState) {
            }
        } else {
        }
    }
    ///////////////////////////GYRO CONTROL////////////////////////////////
    
    //---------------------------StartGyro()---------------------------///
    // Purpose : starts the coroutine for tracking gyro/accel input
    // Entry   : void
    // Exit    : void
    //-----------------------------------------------------------------///
    public void StartGyro() {
        
        if (deviceHasGyro) {
            this.RestartCoroutine(GetGyroState);
        } else if (deviceHasAccel) {
            this.RestartCoroutine(GetAccelState);
        } else {
            // With neither sensor present, tilt steering is switched off in the options so the
            // game does not wait for input that never comes.
            Options.SteeringWithGyro = false;
        }
    }
    
    //---------------------------StopGyro()----------------------------///
    // Purpose : stops coroutine which updates position according to 
    //           gyro/accel input
    // Entry   : void
    // Exit    : void
    //-----------------------------------------------------------------///
    public void StopGyro() {
        
        // The same gyro-first order as Init, so the branch taken here stops the coroutine that
        // StartGyro started.
        if (deviceHasGyro) {
            gyro.enabled = false;
            this.StopCoroutine(GetGyroState);
        } else if (deviceHasAccel) {
            this.StopCoroutine(GetAccelState);
        } 
    }
    
    //---------------------------GetGyroState()------------------------///
    // Purpose : manages input from gyro
    // Entry   : void
    // Exit    : void
    //-----------------------------------------------------------------///
    private System.Collections.IEnumerator GetGyroState() {
        gyro.enabled = true;
        while (true) {
            // Gravity x is clamped to ±0.3 and scaled to ±10; for example, 0.15 maps to 5 and 0.45
            // maps to 10.
            float clampedGravity = Mathf.Clamp(gyro.gravity.x, 
                                               -0.3f, 0.3f) * 10.0f / 0.3f;
            control.GyroMovedTo(clampedGravity);
            yield return null;
        }
    }
    
    //--------------------------GetAccelState()------------------------///
    // Purpose : manages input from accelerometer, applies filtering
    // Entry   : void
    // Exit    : void
    //-----------------------------------------------------------------///
    private System.Collections.IEnumerator GetAccelState() {
        
        // The filter is seeded with the current reading so the first frames do not drift up from
        // zero.
        filteredAccelValue = Input.acceleration;
        yield return null;
        
        while(true) {
            filteredAccelValue = Vector3.Lerp(filteredAccelValue, 
                                               Input.acceleration, 
                                               lowPassFilterFactor);
            // Filtered x is clamped to ±0.22 and scaled by 50, giving about ±11; for example, 0.1
            // maps to 5.
            control.GyroMovedTo(Mathf.Clamp(filteredAccelValue.x, -0.22f, 0.22f) * 
                                                        10.0f * 5.0f);
            yield return null;
        }
    }
}
