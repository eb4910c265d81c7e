/// <summary>
/// A character only moves toward its waypoints while Moving.
/// </summary>
public enum CharState
{
	Idle,
	Moving
}
