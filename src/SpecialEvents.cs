/*
 * Keeps a static schedule of SpecialEvent entries and answers which of them are active now. Init
 * fills the schedule through SpecialEventList and asks a server for its Date header. The response
 * fixes a reference time, and after that the current time is the reference plus the real seconds
 * elapsed since. The lazily created instance exists only to run the request coroutine, which also
 * resets local notifications for events still to start.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

// Special events that occur during certain time periods
public class SpecialEvents : MonoBehaviour
{
	#region Variables and properties
	
	public enum EventType {
		FreeBridgeEntry,
		FreeKiteEntry,
		FreeMinigameEntry,
		DoubleDistanceAnywhere,
		DoubleDistanceMinigames,
		DoubleDiamonds,
		TripleDiamonds,
		DoubleSpecialCaps,
		NONE = 1337
	}
	
	static List<SpecialEvent> events = new List<SpecialEvent> ();
	
	static SpecialEvents _instance;
	
	public static SpecialEvents instance {
		get
		{
			// Created on first access under PersistentAnchor, so the request coroutine has a
			// MonoBehaviour to run on.
			if (_instance == null) {
				
				GameObject eventsObject = new GameObject ("SpecialEvents");
				eventsObject.transform.parent = PersistentAnchor.Get ();
				
				_instance = eventsObject.AddComponent<SpecialEvents>();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Until a response arrives, startTime is the default DateTime, so CheckEvents and
	/// IsEventActive find no active events.
	/// </summary>
	static float realtimeBias;
	static DateTime startTime;
	
	#endregion
	
	#region Interface methods
	
	public static void AddEvent(SpecialEvent ev)
	{
		events.Add (ev);
	}
	
	// Loads event schedule and sets local notifications to inform player that events are starting soon
	public static void Init()
	{
		SpecialEventList.SetUpEvents ();
		
		CheckDateOnServer ();
	}
	
	// Clears and sets notifications for coming events
	void SetEventNotifications(DateTime now)
	{
		Notifications.ClearNotifications ();
		Notifications.SetDefault ();
		
		foreach (SpecialEvent ev in events)
		{
			// Only events starting after the fetched time get a notification, scheduled at their
			// start converted to local time.
			if(now < ev.startDate.ToLocalTime())
			{
				Notifications.CreateSingleNotification(ev.startDate.ToLocalTime(), ev.notificationAlert, ev.notificationTitle, ev.notificationMessage, 0);
			}
		}
	}
	
	// Returns all events that are currently active
	public static List<EventType> CheckEvents ()
	{
		// For example, a response at 30 s of realtime sets the bias to 30, so at 90 s of realtime
		// now is startTime plus 60 s. Both the start and end bounds are exclusive.
		DateTime now = startTime.AddSeconds(Time.realtimeSinceStartup - realtimeBias);

		List<EventType> currentEvents = new List<EventType>();

		foreach (SpecialEvent ev in events)
		{
			if(ev.startDate < now && ev.endDate > now)
			{
				currentEvents.Add(ev.type);
			}
		}
		
		return currentEvents;
	}
	
	// Is a specified event active
	public static bool IsEventActive(EventType type)
	{
		DateTime now = startTime.AddSeconds(Time.realtimeSinceStartup - realtimeBias);
		
		foreach (SpecialEvent ev in events)
		{
			if(ev.startDate < now && ev.endDate > now && type == ev.type)
				return true;
		}
		
		return false;
	}
	
	#endregion
	
	#region Private methods
	
	// Sends a request to the server to obtain the current date from its response headers
	public static void CheckDateOnServer()
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		
		headers["Accept-Language"] = "ja";
		headers["User-Agent"] = "Mozilla/5.0 (Android 4.4; Mobile; rv:41.0) Gecko/41.0 Firefox/41.0";
		
		WWW request = new WWW ("https://kapselrun2.talvivex.com/", null, headers);
		
		instance.StartCoroutine (instance.WaitForServerResponse (request));
	}
	
	IEnumerator WaitForServerResponse(WWW request)
	{
		yield return request;
		
		DateTime currentDate;

		try
		{
			// A missing header or an unparsable value falls back to the device clock.
			currentDate = DateTime.Parse (request.responseHeaders["DATE"]);
		}
		catch(Exception)
		{
			currentDate = DateTime.Now;
		}
		
		startTime = currentDate.ToUniversalTime();
		realtimeBias = Time.realtimeSinceStartup;
		
		SetEventNotifications (currentDate);
	}
	
	#endregion
}
