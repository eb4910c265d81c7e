// Stand-in for Unity's UnityEngine.Object: a named engine object that compares equal to null once
// destroyed, with Destroy, DontDestroyOnLoad and Instantiate.
namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			bool aGone = !a, bGone = !b;
			if (aGone || bGone)
				return aGone && bGone;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object other)
		{
			return other is Object o ? this == o : other == null && !this;
		}

		public override int GetHashCode ()
		{
			return base.GetHashCode ();
		}

		public override string ToString ()
		{
			return name;
		}

		/// <summary>
		/// The object goes at the end of the frame; a GameObject takes its children with it.
		/// </summary>
		public static void Destroy (Object obj)
		{
			Engine.Destroy (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			// The target's root is kept here; Unity keeps only root objects and warns for others.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			go.kept = true;
		}

		/// <summary>
		/// The rotation is ignored in this stub; Unity sets it on the clone.
		/// </summary>
		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject clone = Engine.Clone (Source (original), null);
			clone.transform.position = position;
			Engine.Awaken (clone);
			return Pick (clone, original);
		}

		public static T Instantiate<T> (T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject source = Source (original);
			GameObject clone = Engine.Clone (source, parent);
			if (worldPositionStays)
				clone.transform.position = source.transform.position;
			Engine.Awaken (clone);
			return Pick (clone, original);
		}

		static GameObject Source (Object original)
		{
			return original as GameObject ?? ((Component)original).gameObject;
		}

		static T Pick<T> (GameObject clone, T original) where T : Object
		{
			if (clone is T t)
				return t;
			return (T)(Object)clone.components.Find (c => c.GetType () == original.GetType ());
		}
	}
}
