/*
 * Decides when server popups appear. A popup for the current menu location shows at once; others
 * wait in popupDatas until ChangedLocation reaches their location. For each of six locations it
 * keeps the highest popup id received, saved in PlayerPrefs, so the same or older popups are
 * dropped. Entering a location with nothing queued asks PopupGetter for a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PopupManager
{
	/// <summary>
	/// Values 1 to 6 index lastReceivedIDs as value minus 1; Game falls outside its six slots.
	/// </summary>
	public enum MenuLocation
	{
		Main = 1,
		Shop = 2,
		Ranking = 3,
		GameOver = 4,
		Stats = 5,
		ContestMenu = 6,
		Game = 10
	}

	private const string prefsKey = "Popup";
	private static int[] lastReceivedIDs = { -1, -1, -1, -1, -1, -1 };
	public static List<PopupData> popupDatas = new List<PopupData>();
	public static PopupManager.MenuLocation currentLocation;
	private static bool hasShownInMain = false;
	private static int mainCooldown;
	
	public static void Init()
	{	
		PopupGetter.Create();
		Load();
	}

	public static void ReceivedPopup(PopupData popupData)
	{
		// An id of -1 skips the seen check and is never recorded.
		if(popupData.popupID == -1)
		{
			HandlePopup(popupData);
		}
		else if(popupData.popupID > lastReceivedIDs[(int)popupData.location - 1])
		{
			lastReceivedIDs[(int)popupData.location - 1] = popupData.popupID;
			Save();

			HandlePopup(popupData);
		}
	}

	static void HandlePopup(PopupData popupData)
	{
		if(currentLocation == popupData.location)
		{
			Popup.Create(popupData);
		}
		else
		{
			popupDatas.Add(popupData);
		}
	}

	public static void ChangedLocation(PopupManager.MenuLocation location)
	{
		currentLocation = location;
		// Entering Game neither shows nor fetches popups.
		if(location != PopupManager.MenuLocation.Game)
		{
			PopupData popupData = null;
			// Only the first queued popup for the location is shown; any others stay queued.
			foreach(var pd in popupDatas)
			{
				if(pd.location == currentLocation)
				{
					popupData = pd;
					break;
				}
			}

			if(popupData != null)
			{
				popupDatas.Remove(popupData);
				Popup.Create(popupData);
			}
			else
			{
				PopupGetter.GetPopupForCurrentLocation();
			}
		}
	}

	public static void Load()
	{
		try
		{
			string value = PlayerPrefs.GetString(prefsKey, string.Empty);
			// Stored as ids joined by ';'; a list saved before the contest menu had its slot fills the
			// first five. A corrupt value falls back to all -1.
			lastReceivedIDs = new int[] { -1, -1, -1, -1, -1, -1 };
			if(!string.IsNullOrEmpty(value))
				Helper.ParseStringToIntArray(value, ';').CopyTo(lastReceivedIDs, 0);
		}
		catch(Exception)
		{
			lastReceivedIDs = new int[] { -1, -1, -1, -1, -1, -1 };
		}
	}
	public static void Save()
	{
		string value = Helper.IntArrayToString(lastReceivedIDs, ';');
		PlayerPrefs.SetString(prefsKey, value);
		PlayerPrefs.Save();
	}
	public static void Reset()
	{
		popupDatas.Clear();
		lastReceivedIDs = new int[] { -1, -1, -1, -1, -1, -1 };
		Save();
	}
}
