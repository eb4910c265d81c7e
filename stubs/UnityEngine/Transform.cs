// Stand-in for Unity's Transform: position in the hierarchy (no rotation or scale), children in
// creation order.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform> ();
		Transform parentTransform;

		public Vector3 localPosition;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>
		/// Setting the parent keeps the world position.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				SetParent (value);
				position = world;
			}
		}

		internal void SetParent (Transform value)
		{
			if (parentTransform != null)
				parentTransform.children.Remove (this);
			parentTransform = value;
			if (value != null)
				value.children.Add (this);
		}

		public Transform GetChild (int index)
		{
			return children [index];
		}

		public Transform FindChild (string childName)
		{
			return children.Find (c => c.name == childName);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;

		public Rect rect {
			// Unity's RectTransform.rect takes its position from the pivot and its size from the
			// anchors, but this stub always puts it at the origin with size sizeDelta.
			get { return new Rect (0, 0, sizeDelta.x, sizeDelta.y); }
		}
	}
}
