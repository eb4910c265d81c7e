// Stand-in for Unity's built-in components: they keep the state that the scripts set and read;
// nothing is drawn or heard. Sprite, Material and RuntimeAnimatorController are blank named
// placeholders for the art.

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite (string name)
		{
			this.name = name;
		}
	}

	public class Material : Object
	{
		public Material (string name)
		{
			this.name = name;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		public RuntimeAnimatorController (string name)
		{
			this.name = name;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;

		/// <summary>
		/// The last trigger set, for the host to see which animation plays.
		/// </summary>
		public string trigger { get; private set; }

		public void SetTrigger (string name)
		{
			trigger = name;
		}

		public void SetBool (string name, bool value)
		{
		}
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
		}
	}

	public class AudioSource : Behaviour
	{
		bool paused;

		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
			paused = false;
		}

		public void Stop ()
		{
			isPlaying = paused = false;
		}

		public void Pause ()
		{
			paused = isPlaying;
			isPlaying = false;
		}

		public void UnPause ()
		{
			isPlaying |= paused;
			paused = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	/// <summary>
	/// Its aspect follows the screen.
	/// </summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public float aspect {
			get { return Screen.width / (float)Screen.height; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public bool flipX;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Collider2D : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		float opacity = 1;
		public bool blocksRaycasts = true;
		public bool interactable = true;

		public float alpha {
			get { return opacity; }
			set { opacity = System.Math.Clamp (value, 0, 1); }
		}
	}
}
