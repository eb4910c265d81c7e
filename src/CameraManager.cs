/*
 * Enforces a minimum view width at startup and slides the rig with iTween between its origin and a
 * credits point.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour 
{
	public static CameraManager instance;
	public GameObject character;

	public GameObject bottom;
	private Camera cam;

	private float height;
	private float width;
	private float right;
	private Vector3 posCredits;
	private Animator _animator;

	void Start()
	{
		if(!instance)
			instance = this;

		_animator = GetComponent<Animator>();

		cam = transform.GetChild(0).GetComponent<Camera>();
		height = 2f * cam.orthographicSize;
		width = height * cam.aspect;
		// Example: at aspect 1.5 and size 5 the width of 15 is below the minimum, so width becomes
		// 18.08807, height 12.059 and size 6.029.
		if(width < 18.08807f)
		{
			width = 18.08807f;
			height = width / cam.aspect;
			cam.orthographicSize = height/2f;
		}

		// The credits stop sits 85 percent of half a screen height above the bottom object, using
		// the possibly enlarged height.
		float y = bottom.transform.position.y + height/2f * 0.85f;
		posCredits = new Vector3(0f, y, -1f);
	}

	public void ShowCredits(bool show)
	{
		if(show)
		{
			_animator.enabled = false;
			iTween.MoveTo(this.gameObject, posCredits, 1f);
			return;
		}

		iTween.MoveTo(this.gameObject, Vector3.zero, 1f);
	}
	
}
