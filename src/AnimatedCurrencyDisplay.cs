using UnityEngine;

// Shows an amount on a TextMesh; a new amount can be counted up (or down) to over a short time.
public class AnimatedCurrencyDisplay : MonoBehaviour {
	
	public TextMesh display;
	
	// Seconds the count takes from the shown amount to the new one.
	public float timeToTake = 1f;
	
	private float valueFrom;
	private int valueTo;
	private float time;
	
	void Awake() {
		// Update runs only while counting.
		enabled = false;
	}
	
	public void SetImmediate(int value) {
		enabled = false;
		valueTo = value;
		SetText(value);
	}
	
	// Counts from the amount shown now, so a new amount in mid-count carries on from there.
	public void SetAnimated(int value) {
		if (value == valueTo) {
			return;
		}
		
		valueFrom = enabled ? Mathf.Lerp(valueFrom, valueTo, time / timeToTake) : valueTo;
		valueTo = value;
		time = 0f;
		enabled = true;
	}
	
	void Update() {
		time += Time.deltaTime;
		if (time < timeToTake) {
			SetText(Mathf.FloorToInt(Mathf.Lerp(valueFrom, valueTo, time / timeToTake)));
		}
		else {
			enabled = false;
			SetText(valueTo);
		}
	}
	
	private void SetText(int value) {
		display.text = value.ToString();
	}
}
