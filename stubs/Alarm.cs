// Stand-in for the device's local notification plugin: registered alarms are kept in a list and
// logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Alarm
{
	public class Notification
	{
		public string Id;
		public string Title;
		public string Text;
		public DateTime FireTime;
		public bool Repeat;
	}

	public static readonly List<Notification> Registered = new List<Notification>();

	public static void Init()
	{
		Debug.Log("Alarm.Init");
	}

	public static void Register(string id, string title, string text, DateTime fireTime, bool repeat)
	{
		Registered.Add(new Notification { Id = id, Title = title, Text = text, FireTime = fireTime, Repeat = repeat });
		Debug.Log("Alarm.Register " + id + " at " + fireTime + ": " + text);
	}

	public static void AllUnregister()
	{
		Registered.Clear();
		Debug.Log("Alarm.AllUnregister");
	}
}
