/*
 * Slides a left element and a right element together between offset hidden positions and their
 * visible positions. Init first lets each UIFloatingElement adjust its position, takes the result
 * as the visible position, hides both elements and builds the four tween tables used later. Init
 * must therefore run before SlideOut, SlideBack or Reset. The right element also carries the clock
 * that GetClock returns.
 */
using UnityEngine;
using System.Collections;

public class OrderMinigameHelpBar : MonoBehaviour
{
	public GameObject left;
	public float leftOffset;
	private Vector3 leftHiddenPosition; 
	private Vector3 leftVisiblePosition;
	
	private Hashtable leftSlideOut;
	private Hashtable leftSlideBack;
	
	public GameObject right;
	public float rightOffset;
	private Vector3 rightHiddenPosition; 
	private Vector3 rightVisiblePosition;
	
	private Hashtable rightSlideOut;
	private Hashtable rightSlideBack;
	
	public void Init()
	{
		// Positions are adjusted before localPosition is read, so the recorded visible spot is the
		// adjusted one.
		left.GetComponent<UIFloatingElement>().AdjustPosition();
		right.GetComponent<UIFloatingElement>().AdjustPosition();
		
		Transform tr = left.transform;
		leftVisiblePosition = tr.localPosition;
		leftHiddenPosition = leftVisiblePosition;
		leftHiddenPosition.x += leftOffset;
		
		tr.localPosition = leftHiddenPosition;
		
		tr = right.transform;
		rightVisiblePosition = tr.localPosition;
		rightHiddenPosition = rightVisiblePosition;
		rightHiddenPosition.x += rightOffset;
		
		tr.localPosition = rightHiddenPosition;
		
		// Each slide lasts one second. easeOutBack overshoots on the way in, and easeInBack pulls
		// back before leaving.
		leftSlideOut = iTween.Hash("x", leftVisiblePosition.x, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutBack);
		leftSlideBack = iTween.Hash("x", leftHiddenPosition.x, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInBack);
		
		rightSlideOut = iTween.Hash("x", rightVisiblePosition.x, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutBack);
		rightSlideBack = iTween.Hash("x", rightHiddenPosition.x, "time", 1f, "islocal", true, "easetype", iTween.EaseType.easeInBack);
	}
	
	public OrderMinigameClock GetClock()
	{
		return right.GetComponent<OrderMinigameClock>();
	}
	
	/// <summary>
	/// Running tweens on each element are stopped first, so a slide-back in progress does not
	/// compete with the slide-in.
	/// </summary>
	public void SlideOut()
	{
		iTween.Stop(left);
		iTween.MoveTo(left, leftSlideOut);
		
		iTween.Stop(right);
		iTween.MoveTo(right, rightSlideOut);
	}
	
	public void SlideBack()
	{
		iTween.MoveTo(left, leftSlideBack);
		iTween.MoveTo(right, rightSlideBack);
	}
	
	/// <summary>
	/// Cancels any tweens and snaps both elements to their hidden positions immediately.
	/// </summary>
	public void Reset()
	{
		iTween.Stop(left);
		iTween.Stop(right);
		
		left.transform.localPosition = leftHiddenPosition;
		right.transform.localPosition = rightHiddenPosition;
	}
}
