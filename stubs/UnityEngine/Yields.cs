// Stand-in for Unity's yield instructions: what a coroutine may wait on.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>
	/// Waits for seconds of scaled time.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine; another may wait for it to end.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	/// <summary>
	/// A scene loading in the background; it completes on a frame after allowSceneActivation is
	/// true.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool allowSceneActivation = true;

		public bool isDone { get; internal set; }
	}
}
