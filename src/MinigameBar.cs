/*
 * Displays a phrase split into a completed part and a remaining part. Whenever the phrase or
 * progress changes, the bar slides in from an offset position and later slides back out. Init
 * records the visible position and moves the bar to the hidden one. SetNewPhrase defers the layout
 * to OnEnable when the component or its object is inactive. The layout measures the full phrase
 * centred, then places the completed text at that phrase's left edge and the remaining text at its
 * right edge.
 */
using UnityEngine;

public class MinigameBar : MonoBehaviour
{
	public ShadowedTextMesh textCompleted;
	public ShadowedTextMesh textToComplete;
	
	private string phrase;
	private int currentProgress;
	
	private Bounds bounds;
	
	public float offset;
	private Vector3 hiddenPosition;
	private Vector3 visiblePosition;
	
	private bool shouldRefresh;
	
	public void Init()
	{
		visiblePosition = transform.localPosition;
		hiddenPosition = visiblePosition;
		hiddenPosition.x += offset;
		
		transform.localPosition = hiddenPosition;
	}
	
	public void SetNewPhrase(string phrase)
	{
		// Newlines become spaces, so the phrase lays out on one line.
		this.phrase = phrase.Replace("\n", " ");
		currentProgress = 0;
		
		// When inactive, the layout waits for OnEnable through shouldRefresh.
		if(enabled && gameObject.activeInHierarchy)
		{
			Refresh();
		}
		else
		{
			shouldRefresh = true;
		}
	}

	void OnEnable()
	{
		if(shouldRefresh)
		{
			Refresh();
			shouldRefresh = false;
		}
	}
	
	void OnDisable()
	{
		// Pending slides are stopped and the bar snaps to hidden, so the next slide starts from
		// the hidden spot.
		iTween.Stop(gameObject);
		
		transform.localPosition = hiddenPosition;
	}
	
	private void Refresh()
	{
		textCompleted.Text = phrase;
		
		// The full phrase is measured with centre anchoring at local x 0 before the anchor
		// switches to the left.
		textCompleted.SetAnchor(TextAnchor.MiddleCenter);
		textCompleted.transform.SetLocalPositionX(0f);
		bounds = textCompleted.GetBounds();
		
		textCompleted.SetAnchor(TextAnchor.MiddleLeft);
		textCompleted.transform.SetPositionX(bounds.min.x);
		textToComplete.transform.SetPositionX(bounds.max.x);
		
		// currentProgress must lie between 0 and the phrase length, or Substring throws. For
		// example, "ABCDE" with progress 2 gives "AB" and "CDE".
		textCompleted.Text = phrase.Substring(0, currentProgress);
		textToComplete.Text = phrase.Substring(currentProgress);
		
		SlideOut();
	}
	
	private void SlideOut()
	{
		GameObject obj = gameObject;
		
		iTween.Stop(obj);
		
		// The slide-in takes 1 s, and the slide-out starts after a 2 s delay. The bar therefore
		// rests fully visible for about one second.
		iTween.MoveTo(obj, iTween.Hash("x", visiblePosition.x, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutBack));
		iTween.MoveTo(obj, iTween.Hash("x", hiddenPosition.x, "time", 1f, "delay", 2f, "islocal", true, "easetype", iTween.EaseType.easeInBack));
	}
	
	/// <summary>
	/// Relies on SetNewPhrase having set the phrase and layout; only the split text is redone here.
	/// </summary>
	public void SetProgress(int progress)
	{
		currentProgress = progress;
		
		textCompleted.Text = phrase.Substring(0, currentProgress);
		textToComplete.Text = phrase.Substring(currentProgress);
	
		SlideOut();
	}
}
