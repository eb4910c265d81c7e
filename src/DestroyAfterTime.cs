/*
 * Destroys its own game object once Seconds have passed after Start.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour
{
	public float Seconds;


	// Use this for initialization
	void Start ()
	{
		Invoke ("DestroyAfter", Seconds);
	}

	public void DestroyAfter ()
	{
		Destroy (this.gameObject);
	}
}
