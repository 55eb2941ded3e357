/*
 * Counts a number from valueFrom to valueTo over timeToTake seconds, shown floored, digit-grouped
 * and followed by suffix. Text goes to two TextMesh objects in turn: each SetText fills the hidden
 * one and swaps which of the two is visible.
 */
using UnityEngine;

public class TextUpCounter : MonoBehaviour
{
    public TextMesh display;
    public TextMesh alternateDisplay;
    public string suffix;
    float valueFrom, valueTo;
    float timeToTake;
    float time;
    bool isAlternateDisplay;

    void Awake()
    {
        // Disabled until Play, so Update runs only while counting.
        enabled = false;
    }

    public void Play(float valueFrom, float valueTo, float timeToTake)
    {
        this.valueFrom = valueFrom;
        this.valueTo = valueTo;
        this.timeToTake = timeToTake;

        time = 0;
        
        SetText(valueFrom.ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
        
        enabled = true;
    }

    void Update()
    {
        time += Time.deltaTime;
        // Counting 0 to 1000 over 2 s shows 250 at 0.5 s. A timeToTake of 0 or less stops on the
        // first frame, before any division.
        if (time < timeToTake)
        {
            SetText(Mathf.Lerp(valueFrom, valueTo, time / timeToTake).ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
        }
        else
            Stop();
    }

    public void Stop()
    {
        enabled = false;
        
        // Stop leaves the exact final value on screen, whether the count finished or was cut
        // short.
        SetText(valueTo.ToFloorInt().ToString("n0", Helper.numberFormatter) + suffix);
    }

    void SetText(string text)
    {
        if (!isAlternateDisplay)
        {
            display.gameObject.SetActive(false);
            alternateDisplay.text = text;
            alternateDisplay.gameObject.SetActive(true);
            isAlternateDisplay = true;
        }
        else
        {
            alternateDisplay.gameObject.SetActive(false);
            display.text = text;
            display.gameObject.SetActive(true);
            isAlternateDisplay = false;
        }
    }
}
