// Stand-in for Unity's UI components (UnityEngine.UI): they keep their state; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
		public bool interactable = true;
		public readonly UnityEvent onClick = new UnityEvent ();

		public Animator animator {
			get { return GetComponent<Animator> (); }
		}
	}

	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Material material;
		public Color color = new Color (1, 1, 1, 1);
	}

	/// <summary>
	/// The value stays between minValue and maxValue.
	/// </summary>
	public class Slider : Behaviour
	{
		float min, max = 1, current;

		public float minValue {
			get { return min; }
			set { min = value; this.value = current; }
		}

		public float maxValue {
			get { return max; }
			set { max = value; this.value = current; }
		}

		public float value {
			get { return current; }
			set { current = System.Math.Clamp (value, min, System.Math.Max (min, max)); }
		}
	}
}
