// Stand-in for iTween, the tween library: MoveTo only. The object moves over scaled time along the
// ease, then the oncomplete message is sent to it; a new MoveTo replaces the running one.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeOutExpo,
		easeInCirc
	}

	Vector3 from, to;
	float duration, elapsed;
	EaseType ease;
	string oncomplete;

	public static void MoveTo (GameObject target, Vector3 position, float time)
	{
		Hashtable args = new Hashtable ();
		args.Add ("position", position);
		args.Add ("time", time);
		MoveTo (target, args);
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		iTween tween = target.GetComponent<iTween> () ?? target.AddComponent<iTween> ();
		tween.from = target.transform.position;
		tween.to = (Vector3)args ["position"];
		tween.duration = Convert.ToSingle (args ["time"]);
		tween.ease = args.ContainsKey ("easetype") ? (EaseType)args ["easetype"] : EaseType.easeOutExpo;
		tween.oncomplete = args ["oncomplete"] as string;
		tween.elapsed = 0;
		tween.enabled = true;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Math.Min (elapsed / duration, 1) : 1;
		float eased = ease == EaseType.easeInCirc ? 1 - (float)Math.Sqrt (1 - t * t) : t >= 1 ? 1 : 1 - (float)Math.Pow (2, -10 * t);
		transform.position = Vector3.Lerp (from, to, eased);
		if (t >= 1) {
			enabled = false;
			if (oncomplete != null)
				gameObject.SendMessage (oncomplete);
		}
	}
}
