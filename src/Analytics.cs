/*
 * Starts an analytics session at startup and records the seconds since launch as a timing entry;
 * the log methods forward to the first registered instance's tracker.
 */
using UnityEngine;

public class Analytics : MonoBehaviour 
{
	public static Analytics instance;
	public GoogleAnalyticsV3 v3;

	void Start()
	{
		if(!instance)
			instance = this;

		v3.StartSession ();
		// The cast truncates, so 3.7 seconds is logged as 3.
		v3.LogTiming ("Loading", (long)Time.time, "Main Menu", "First Load");

	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, int value)
	{
		instance.v3.LogEvent (eventCategory, eventAction, eventLabel, (long)value);
		
	}

	public void LogScreen(string title)
	{
		instance.v3.LogScreen(title);
	}

	public void LogException(string exceptionDescription, bool isFatal)
	{
		instance.v3.LogException(exceptionDescription, isFatal);
	}

}
