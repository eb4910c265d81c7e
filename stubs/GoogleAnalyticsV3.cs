// Stand-in for the Google Analytics plug-in's GoogleAnalyticsV3 component: it prints each hit.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession ()
	{
		Debug.Log ("[GA] session start");
	}

	public void LogTiming (string timingCategory, long timingInterval, string timingName, string timingLabel)
	{
		Debug.Log ("[GA] timing " + timingCategory + " " + timingInterval + " " + timingName + " " + timingLabel);
	}

	public void LogEvent (string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log ("[GA] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}

	public void LogScreen (string title)
	{
		Debug.Log ("[GA] screen " + title);
	}

	public void LogException (string exceptionDescription, bool isFatal)
	{
		Debug.Log ("[GA] exception " + exceptionDescription + (isFatal ? " (fatal)" : ""));
	}
}
