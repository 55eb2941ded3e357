/*
 * Holds one scheduled event: its type, its start and end times, and the texts for its local
 * notification. The constructor passes both times through TimeZoneToUTC.CETtoUTC before storing
 * them, and SpecialEvents compares the stored values against a clock built with ToUniversalTime.
 */
using UnityEngine;
using System;

// Single special event entry
[Serializable]
public class SpecialEvent 
{
	public SpecialEvents.EventType type;
	public DateTime startDate;
	public DateTime endDate;
	
	public string notificationAlert;
	public string notificationTitle;
	public string notificationMessage;

	public SpecialEvent (SpecialEvents.EventType type, DateTime startDate, DateTime endDate, string notificationTitle, string notificationMessage)
	{
		this.type = type;
		this.startDate = TimeZoneToUTC.CETtoUTC(startDate);
		this.endDate = TimeZoneToUTC.CETtoUTC(endDate);
		this.notificationAlert = notificationTitle;
		this.notificationTitle = notificationTitle;
		this.notificationMessage = notificationMessage;
	}
	
	public override string ToString ()
	{
		return string.Format ("[SpecialEvent: type={0}, startDate={1}, endDate={2}, notificationAlert={3}, notificationTitle={4}, notificationMessage={5}]", type, startDate, endDate, notificationAlert, notificationTitle, notificationMessage);
	}

}
