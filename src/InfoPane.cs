/*
 * Shows a paged info viewer that puts one texture at a time on a shared material. It cycles
 * forward and backward with wrap-around and returns to the first page each time it is enabled.
 * Pages come from the static loadedPages when that is non-empty, replacing the inspector-assigned
 * array. The back button leaves closing to the owning UIControl.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoPane : MonoBehaviour, IHardwareBackable
{
	public UIControl control;
	
	public static Texture2D[] loadedPages;
	private int currentPage = 0;
	private int totalPages;
	
	public Material pageMat;
	public Texture2D[] pages;
	public Transform pagePlane;
	
	void Awake()
	{
		// loadedPages is copied into a fresh six-slot array. Array.CopyTo throws if it has more
		// than six entries. Fewer entries leave trailing null slots, and those still count toward
		// totalPages.
		if(loadedPages != null && loadedPages.Length > 0)
		{
			pages = new Texture2D[6];
			loadedPages.CopyTo(pages, 0);
		}
		
		totalPages = pages.Length;
		// For example, a UIRange of 0.5625 gives a uniform scale of 2.
		pagePlane.localScale = Device.UIRange / 0.5625f * 2f * Vector3.one;
	}
	
	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
	
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		
		if(enable)
		{
			Reset();
			HardwareBackHandler.Register(this);
		}
		else
		{
			HardwareBackHandler.Deregister(this);
		}
	}
	
	private void SwitchToCurrentPage()
	{
		pageMat.mainTexture = pages[currentPage];
	}
	
	/// <summary>
	/// Only one wrap is applied, so diff must not exceed totalPages in size. With 6 pages, page 0
	/// minus 1 gives -1 and becomes 5, and page 5 plus 1 gives 6 and becomes 0.
	/// </summary>
	private void ChangePage(int diff)
	{
		currentPage += diff;
		
		if(currentPage < 0)
		{
			currentPage += totalPages;
		}
		else if(currentPage >= totalPages)
		{
			currentPage -= totalPages;
		}
			
		SwitchToCurrentPage();
	}
	
	private void Reset()
	{
		currentPage = 0;
		
		SwitchToCurrentPage();
	}
	
	// ####################################################################### //
	// Actions
	// ####################################################################### //
	
	private void PageUpAction()
	{
		ChangePage(1);
	}
	
	private void PageDownAction()
	{
		ChangePage(-1);
	}
	
	public void HardwareBackAction()
	{
		control.InfoCloseAction();
	}
}
