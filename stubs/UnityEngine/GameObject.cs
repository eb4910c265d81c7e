// Stand-in for Unity's GameObject: components, activation, tag, children and SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool kept;
		internal bool active = true;

		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject gameObject {
			get { return this; }
		}

		/// <summary>
		/// A UI object is made with typeof(RectTransform) among the types, as in Unity.
		/// </summary>
		public GameObject (string name, params Type[] types)
		{
			this.name = name;
			transform = (Transform)Attach (Array.IndexOf (types, typeof(RectTransform)) >= 0 ? new RectTransform () : new Transform ());
			foreach (Type type in types)
				if (!typeof(Transform).IsAssignableFrom (type))
					Attach ((Component)Activator.CreateInstance (type));
			Engine.Register (this);
		}

		internal Component Attach (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// An object that becomes active for the first time gets Awake on its components at once.
		/// </summary>
		public void SetActive (bool value)
		{
			active = value;
			if (value)
				Engine.Awaken (this);
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T component = (T)Attach (new T ());
			Engine.Awaken (this);
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					return t;
			return null;
		}

		/// <summary>
		/// Components of the active objects from this one down, itself first.
		/// </summary>
		public T[] GetComponentsInChildren<T> () where T : Component
		{
			var found = new List<T> ();
			Collect (found);
			return found.ToArray ();
		}

		void Collect<T> (List<T> found) where T : Component
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in components)
				if (c is T t && !c.destroyed)
					found.Add (t);
			foreach (Transform child in transform.children)
				child.gameObject.Collect (found);
		}

		/// <summary>
		/// Calls the method on every component that has it.
		/// </summary>
		public void SendMessage (string methodName)
		{
			foreach (Component c in components.ToArray ()) {
				MethodInfo method = Engine.Method (c.GetType (), methodName);
				if (method != null)
					Engine.Call (c, method);
			}
		}
	}
}
