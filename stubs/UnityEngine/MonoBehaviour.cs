// Stand-in for Unity's MonoBehaviour: the base of every script, with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return Engine.StartCoroutine (this, routine);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine ((IEnumerator)Engine.Call (this, Engine.Method (GetType (), methodName)));
		}

		public void StopAllCoroutines ()
		{
			Engine.StopCoroutines (this);
		}

		/// <summary>
		/// Calls the method by name after the given seconds of scaled time.
		/// </summary>
		public void Invoke (string methodName, float time)
		{
			Engine.Invoke (this, methodName, time);
		}

		public void CancelInvoke ()
		{
			Engine.CancelInvoke (this, null);
		}

		public void CancelInvoke (string methodName)
		{
			Engine.CancelInvoke (this, methodName);
		}
	}
}
