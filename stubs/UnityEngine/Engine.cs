// Stand-in for the Unity engine's player loop (not an API the scripts see): scenes built by code,
// Awake, Start and Update, coroutines, Invoke, Destroy, and the replies that services send on a later
// frame. The start and the tests drive the game through it, one fixed frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using GooglePlayGames;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 1f / 30f;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		/// <summary>
		/// The code that builds each scene, by name.
		/// </summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action> ();

		/// <summary>
		/// Every exception that a script callback threw, as Unity logs them.
		/// </summary>
		public static readonly List<Exception> Errors = new List<Exception> ();

		public static bool Quitting;

		internal static List<GameObject> world = new List<GameObject> ();
		static readonly List<Coroutine> routines = new List<Coroutine> ();
		static readonly List<(MonoBehaviour owner, string method, float time)> invokes = new List<(MonoBehaviour, string, float)> ();
		static readonly List<Action> replies = new List<Action> ();
		static readonly List<Object> doomed = new List<Object> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static AsyncOperation loading;
		static bool building;
		static int frame;

		/// <summary>
		/// A new launch: the old world is gone, the device and the services start afresh, and the
		/// player's progress is read from prefsFile.
		/// </summary>
		public static void Boot (string prefsFile, int seed)
		{
			foreach (GameObject go in world.ToArray ())
				Kill (go);
			routines.Clear ();
			invokes.Clear ();
			replies.Clear ();
			doomed.Clear ();
			Errors.Clear ();
			loading = null;
			Quitting = false;
			frame = 0;
			Time.timeScale = 1;
			Time.time = Time.timeSinceLevelLoad = 0;
			Input.Clear ();
			Screen.width = 1080;
			Screen.height = 1920;
			AudioListener.volume = 1;
			Random.InitState (seed);
			PlayerPrefs.Open (prefsFile);
			Advertisement.Reset ();
			PlayGamesPlatform.Reset ();
			Billing.Reset ();
		}

		/// <summary>
		/// Destroys every object that is not kept, builds the scene with nothing running, then wakes
		/// its active components in creation order.
		/// </summary>
		public static void LoadScene (string sceneName)
		{
			foreach (GameObject go in world.ToArray ())
				if (!Root (go).kept)
					Kill (go);
			Time.timeSinceLevelLoad = 0;
			building = true;
			try {
				Scenes [sceneName] ();
			} finally {
				building = false;
			}
			Awaken (null);
		}

		internal static AsyncOperation BeginLoad (string sceneName)
		{
			loading = new AsyncOperation { sceneName = sceneName };
			return loading;
		}

		/// <summary>
		/// Takes a built object out of the scene: a prefab gets no callbacks until it is cloned.
		/// </summary>
		public static GameObject Asset (GameObject go)
		{
			world.RemoveAll (o => Under (o, go));
			return go;
		}

		/// <summary>
		/// Objects of the scene, in creation order.
		/// </summary>
		public static IEnumerable<GameObject> Objects {
			get { return world.ToArray (); }
		}

		/// <summary>
		/// Runs one frame; a button's click, when given, comes after the scripts' Update, as on the
		/// finger's release.
		/// </summary>
		public static void Frame (Action input = null)
		{
			frame++;
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;

			if (loading != null && loading.allowSceneActivation) {
				AsyncOperation op = loading;
				loading = null;
				LoadScene (op.sceneName);
				op.isDone = true;
			}

			Action[] due = replies.ToArray ();
			replies.Clear ();
			foreach (Action reply in due)
				Safe (reply);

			var behaviours = new List<MonoBehaviour> ();
			foreach (GameObject go in world.ToArray ())
				foreach (Component c in go.components.ToArray ())
					if (c is MonoBehaviour mb)
						behaviours.Add (mb);

			foreach (MonoBehaviour mb in behaviours)
				if (Live (mb) && mb.awoken && !mb.started) {
					mb.started = true;
					Send (mb, "Start");
				}

			foreach (MonoBehaviour mb in behaviours)
				if (Live (mb) && mb.started)
					Send (mb, "Update");

			if (input != null)
				Safe (input);

			for (int i = 0; i < invokes.Count; i++) {
				var (owner, method, time) = invokes [i];
				if (!owner || time <= Time.time) {
					invokes.RemoveAt (i--);
					if (owner)
						Send (owner, method);
				}
			}

			foreach (Coroutine r in routines.ToArray ())
				if (r.frame < frame && Alive (r) && Ready (r))
					Resume (r);

			foreach (Coroutine r in routines.ToArray ())
				if (r.wait is WaitForEndOfFrame && Alive (r))
					Resume (r);

			Object[] gone = doomed.ToArray ();
			doomed.Clear ();
			foreach (Object o in gone) {
				if (o is GameObject go)
					Kill (go);
				else if (o is Component c && c.gameObject != null) {
					c.destroyed = true;
					c.gameObject.components.Remove (c);
				}
			}

			Input.Clear ();
		}

		static bool Live (MonoBehaviour mb)
		{
			return mb && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// A coroutine stops for good when its object is destroyed or deactivated.
		/// </summary>
		static bool Alive (Coroutine r)
		{
			if (r.owner && r.owner.gameObject.activeInHierarchy)
				return true;
			routines.Remove (r);
			return false;
		}

		static bool Ready (Coroutine r)
		{
			if (r.wait is WaitForSeconds)
				return Time.time >= r.until;
			if (r.wait is AsyncOperation op)
				return op.isDone;
			if (r.wait is Coroutine inner)
				return inner.done;
			return !(r.wait is WaitForEndOfFrame);
		}

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Coroutine { owner = owner };
			r.stack.Push (routine);
			routines.Add (r);
			Resume (r);
			return r;
		}

		static void Resume (Coroutine r)
		{
			try {
				while (r.stack.Count > 0) {
					IEnumerator top = r.stack.Peek ();
					if (!top.MoveNext ()) {
						r.stack.Pop ();
						continue;
					}
					if (top.Current is IEnumerator nested) {
						r.stack.Push (nested);
						continue;
					}
					r.wait = top.Current;
					r.frame = frame;
					if (r.wait is WaitForSeconds w)
						r.until = Time.time + w.seconds;
					return;
				}
			} catch (Exception e) {
				Report (e);
			}
			r.done = true;
			routines.Remove (r);
		}

		/// <summary>
		/// The owner's coroutines lose it, so Alive drops them before they run again.
		/// </summary>
		internal static void StopCoroutines (MonoBehaviour owner)
		{
			foreach (Coroutine r in routines)
				if (ReferenceEquals (r.owner, owner))
					r.owner = null;
		}

		internal static void Invoke (MonoBehaviour owner, string methodName, float time)
		{
			invokes.Add ((owner, methodName, Time.time + time));
		}

		internal static void CancelInvoke (MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll (i => ReferenceEquals (i.owner, owner) && (methodName == null || i.method == methodName));
		}

		/// <summary>
		/// A service's reply: it arrives at the start of the next frame, never inside the call.
		/// </summary>
		internal static void Later (Action reply)
		{
			replies.Add (reply);
		}

		internal static void Register (GameObject go)
		{
			world.Add (go);
		}

		internal static void Destroy (Object obj)
		{
			doomed.Add (obj);
		}

		static void Kill (GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components)
				c.destroyed = true;
			world.Remove (go);
			foreach (Transform child in go.transform.children.ToArray ())
				Kill (child.gameObject);
			Transform parent = go.transform.parent;
			if (parent != null && !parent.gameObject.destroyed)
				go.transform.SetParent (null);
		}

		static GameObject Root (GameObject go)
		{
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			return go;
		}

		static bool Under (GameObject go, GameObject root)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (ReferenceEquals (t.gameObject, root))
					return true;
			return false;
		}

		/// <summary>
		/// Awake, once, on the components of every active object in creation order (under root
		/// when one is given); nothing runs while a scene is being built.
		/// </summary>
		internal static void Awaken (GameObject root)
		{
			if (building)
				return;
			foreach (GameObject go in world.ToArray ())
				if ((root == null || Under (go, root)) && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray ())
						if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed) {
							mb.awoken = true;
							Send (mb, "Awake");
						}
		}

		/// <summary>
		/// A copy of the object, its children and its components' fields; references inside the copied
		/// hierarchy point at the copies.
		/// </summary>
		internal static GameObject Clone (GameObject source, Transform parent)
		{
			var map = new Dictionary<Object, Object> ();
			var pairs = new List<Component> ();
			GameObject root = CloneTree (source, parent, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (Component from in pairs)
				for (Type t = from.GetType (); t != typeof(Component); t = t.BaseType)
					if (t != typeof(MonoBehaviour))
						foreach (FieldInfo f in t.GetFields (Members)) {
							object value = f.GetValue (from);
							if (value is Object o && map.TryGetValue (o, out Object copy))
								value = copy;
							else if (value is Array a)
								value = a.Clone ();
							f.SetValue (map [from], value);
						}
			return root;
		}

		static GameObject CloneTree (GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			bool rect = source.transform is RectTransform;
			var copy = new GameObject (source.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.tag = source.tag;
			copy.active = source.activeSelf;
			copy.transform.SetParent (parent);
			copy.transform.localPosition = source.transform.localPosition;
			if (rect) {
				((RectTransform)copy.transform).sizeDelta = ((RectTransform)source.transform).sizeDelta;
				((RectTransform)copy.transform).anchoredPosition = ((RectTransform)source.transform).anchoredPosition;
			}
			map [source] = copy;
			map [source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) {
					map [c] = copy.Attach ((Component)Activator.CreateInstance (c.GetType ()));
					pairs.Add (c);
				}
			foreach (Transform child in source.transform.children)
				CloneTree (child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		internal static MethodInfo Method (Type type, string methodName)
		{
			string key = type.FullName + "." + methodName;
			if (!methods.TryGetValue (key, out MethodInfo found)) {
				for (Type t = type; found == null && t != null; t = t.BaseType)
					found = t.GetMethod (methodName, Members, null, Type.EmptyTypes, null);
				methods [key] = found;
			}
			return found;
		}

		internal static object Call (object target, MethodInfo method)
		{
			try {
				return method.Invoke (target, null);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
				throw;
			}
		}

		static void Send (MonoBehaviour target, string methodName)
		{
			MethodInfo method = Method (target.GetType (), methodName);
			if (method != null)
				Safe (() => Call (target, method));
		}

		static void Safe (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				Report (e);
			}
		}

		static void Report (Exception e)
		{
			Errors.Add (e);
			Debug.LogError (e);
		}
	}
}
