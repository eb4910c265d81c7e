/*
 * A spawned diamond sprite that moves under the UIController ancestor, shrinks, and tweens over
 * three seconds to the money counter, destroying itself on arrival.
 */
using UnityEngine;
using System.Collections;

public class LittleDiamond : MonoBehaviour
{
	RectTransform rect;

	// Use this for initialization
	void Start ()
	{
		rect = GetComponent<RectTransform> ();
		// Re-parenting keeps its world position, so it starts where it was spawned.
		while (!transform.parent.gameObject.name.Contains ("UIController")) {
			transform.parent = transform.parent.parent;
		}

		rect.sizeDelta = new Vector2 (-50, -50);

		FirstComplete ();
	}

	public void FirstComplete ()
	{
		Hashtable hash = new Hashtable ();
		
		hash.Add ("position", UIController.Instance.GetMoneyDiamondEndPos ());
		hash.Add ("time", 3f);
		hash.Add ("easetype", iTween.EaseType.easeInCirc);
		hash.Add ("oncomplete", "Complete");
		
		iTween.MoveTo (gameObject, hash);

	}

	public void Complete ()
	{
		Destroy (gameObject);
	}
}
