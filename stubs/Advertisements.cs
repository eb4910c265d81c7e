// Stand-in for Unity Ads (UnityEngine.Advertisements): a rewarded video is ready, and its result,
// Finished unless a test set another, arrives on a later frame. Also the namespaces that scripts
// import without using (UnityEngine.Analytics, UnityEngine.Serialization).
using System;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		/// <summary>
		/// Test settings: whether a video is ready, and the result of the next one.
		/// </summary>
		public static bool Ready;
		public static ShowResult NextResult;

		internal static void Reset ()
		{
			Ready = true;
			NextResult = ShowResult.Finished;
		}

		public static bool IsReady (string placementId)
		{
			return Ready;
		}

		public static void Show (string placementId, ShowOptions options)
		{
			ShowResult result = NextResult;
			NextResult = ShowResult.Finished;
			Debug.Log ("[Unity Ads] playing video " + placementId);
			Engine.Later (() => {
				Debug.Log ("[Unity Ads] video " + result);
				options.resultCallback (result);
			});
		}
	}
}

namespace UnityEngine.Analytics
{
}

namespace UnityEngine.Serialization
{
}
