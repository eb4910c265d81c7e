// Stand-in for Unity's Input: the host sets one touch or the Back key for one frame; on a phone a
// touch also counts as mouse button 0.
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began
	}

	public enum KeyCode
	{
		None,
		Escape
	}

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static Touch? touch;
		public static bool back;

		public static int touchCount {
			get { return touch.HasValue ? 1 : 0; }
		}

		public static Touch GetTouch (int index)
		{
			return touch.Value;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && touch.HasValue;
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return key == KeyCode.Escape && back;
		}

		public static bool GetKey (KeyCode key)
		{
			return GetKeyDown (key);
		}

		internal static void Clear ()
		{
			touch = null;
			back = false;
			EventSystems.EventSystem.pointerOverUI = false;
		}
	}
}
