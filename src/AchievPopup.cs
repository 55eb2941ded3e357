using UnityEngine;
using System.Collections.Generic;

// The popup that shows an unlocked achievement during a run (GameController's ui.achievPopup).
public class AchievPopup : MonoBehaviour {
	
	public ShadowedTextMesh messageDisplay;
	
	// Seconds each message stays on screen.
	public float showTime = 2f;
	
	// Several achievements can unlock in one check, so messages that arrive while one is shown
	// wait their turn instead of replacing it.
	private Queue<string> pending = new Queue<string>();
	private bool isPlaying;
	
	public void Play(string message) {
		if(isPlaying) {
			pending.Enqueue(message);
		}
		else {
			Show(message);
		}
	}
	
	void Show(string message) {
		isPlaying = true;
		gameObject.SetActive(true);
		
		messageDisplay.Text = message;
		
		this.Invoke(Next, showTime);
	}
	
	// Shows the next waiting message, or hides the popup when none is left.
	void Next() {
		if(pending.Count > 0) {
			Show(pending.Dequeue());
		}
		else {
			isPlaying = false;
			gameObject.SetActive(false);
		}
	}
}
