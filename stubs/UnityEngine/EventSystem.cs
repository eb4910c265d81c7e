// Stand-in for Unity's EventSystem: tells whether the current touch is on a UI button.
namespace UnityEngine.EventSystems
{
	public class EventSystem
	{
		public static EventSystem current = new EventSystem ();
		public static bool pointerOverUI;

		public bool IsPointerOverGameObject (int pointerId)
		{
			return pointerOverUI;
		}
	}
}
