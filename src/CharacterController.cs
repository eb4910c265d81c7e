/*
 * Moves a character through a queue of waypoint transforms, easing toward each one while State is
 * Moving. JumpNext, Allowed and Denied enqueue waypoints from QueueController and trigger the jump
 * animation. Initialize must run first, because only it creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterController : MonoBehaviour 
{
	public CharState State;

	public float StopingDistance;
	public float MoveSmooth;
	public float DificultyFactor;

	public bool IsSheep;
	public bool IsMonster;


	Queue<Transform> targets;
	Transform target;

	int _targetWaypoint;

	Transform _transform;
	Animator _animator;


	void Start () 
	{
		_transform = GetComponent<Transform>();
		_animator = GetComponent<Animator>();
	}

	public void Initialize()
	{
		_transform = GetComponent<Transform>();
		_animator = GetComponent<Animator>();

		targets = new Queue<Transform>();
	}

	
	void Update () 
	{
	
		switch(State)
		{
			case CharState.Moving:
				DoMoveLogic();
				break;
		}

	}


	void DoMoveLogic()
	{
		// Within StopingDistance the next queued point becomes the target. With none left, the
		// last target is kept.
		if(target == null || Vector2.Distance(target.position, _transform.position) <= StopingDistance)
			if(targets.Count > 0)
				target = targets.Dequeue();
	
		if(target == null)
			return;

		// Example: MoveSmooth 5, DificultyFactor 0.5, difficulty 2 and a 0.02 s frame give 0.12,
		// closing 12% of the gap each frame. The Vector2 result sets z to 0.
		_transform.position = Vector2.Lerp(_transform.position, target.position, (MoveSmooth + (DificultyFactor * Timer.instance.difficulty))*Time.deltaTime);
	}

	public void JumpNext()
	{
		// Example: a step of 2 from index 4 queues waypoints 4 and 5 and leaves the index at 6.
		for(int i = 0; i < QueueController.Instance.WaypointStepSize; i++)
		{
			targets.Enqueue(QueueController.Instance.Waypoints[_targetWaypoint]);
			_targetWaypoint++;
		}
		_animator.SetTrigger("Jump");
		State = CharState.Moving;
	}


	/// <summary>
	/// Leaves State unchanged, so these points are followed only if the character is already
	/// Moving.
	/// </summary>
	public void Allowed()
	{
		foreach (Transform target in QueueController.Instance.AlowedWaypoints) 
		{
			targets.Enqueue(target);
		}
		_animator.SetTrigger("Jump");
	}

	void OnBecameInvisible() 
	{
		Destroy(this.gameObject);
	}
	
	public void Denied()
	{
		foreach (Transform target in QueueController.Instance.DeniedWaypoints) 
		{
			targets.Enqueue(target);
		}
		_animator.SetTrigger("Jump");

		StartCoroutine(DestroyAfterTime());
	}

	IEnumerator DestroyAfterTime()
	{
		yield return new WaitForSeconds(3f);
		Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D collider)
	{
		if(collider.tag == "Ground")
			_animator.SetTrigger("Landing");
	}
}
