// Stand-in for Unity's device classes: Time, Screen, Application, Debug and the Header and
// HideInInspector attributes.
using System;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// Read-only in Unity; here these are plain fields that Engine.Frame advances.
		/// </summary>
		public static float deltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		/// <summary>
		/// Fixed false here; Unity gives true while its splash screen shows.
		/// </summary>
		public static bool isShowingSplashScreen {
			get { return false; }
		}

		public static void Quit ()
		{
			Debug.Log ("Application.Quit");
			Engine.Quitting = true;
		}

		/// <summary>
		/// There is no browser: the address is printed.
		/// </summary>
		public static void OpenURL (string url)
		{
			Debug.Log ("Open URL: " + url);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.WriteLine ("Warning: " + message);
		}

		public static void LogError (object message)
		{
			Console.WriteLine ("Error: " + message);
		}
	}

	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute (string header)
		{
		}
	}

	public sealed class HideInInspector : Attribute
	{
	}
}
