// Stand-in for UnityEngine.Transform: the hierarchy (parent, ordered children, Find by path) and
// local/world position, rotation and scale composed through the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition = new Vector3(0f, 0f, 0f);
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = new Vector3(1f, 1f, 1f);

		internal Transform()
		{
		}

		// ---- hierarchy ----

		public Transform parent
		{
			get { return _parent; }
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
		/// whereas Unity throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index)
		{
			return _children[index];
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (worldPositionStays)
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				SetParentInternal(p);
				_localPosition = p == null ? worldPosition : p.InverseTransformPoint(worldPosition);
				_localRotation = p == null ? worldRotation : Quaternion.Inverse(p.rotation) * worldRotation;
				Vector3 parentScale = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				_localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			else
			{
				SetParentInternal(p);
			}
			GameObject.RefreshActivation(gameObject);
		}

		internal void SetParentInternal(Transform p)
		{
			for (Transform t = p; t != null; t = t._parent)
			{
				if (t == this)
					return;
			}
			if (_parent != null)
				_parent._children.Remove(this);
			_parent = p;
			if (p != null)
				p._children.Add(this);
		}

		/// <summary>Finds a descendant by name, or by a path of names separated by '/'.</summary>
		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (var child in current._children)
				{
					if (child.gameObject._name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current;
		}

		public void SetSiblingIndex(int index)
		{
			if (_parent == null)
				return;
			_parent._children.Remove(this);
			_parent._children.Insert(Math.Max(0, Math.Min(index, _parent._children.Count)), this);
		}

		public void SetAsFirstSibling()
		{
			SetSiblingIndex(0);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < _children.Count; i++)
				yield return _children[i];
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>The scale in world space (the product of the scales up the chain; rotation ignored).</summary>
		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 inParent = _localPosition + _localRotation * Scale(_localScale, p);
			return _parent == null ? inParent : _parent.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = _parent == null ? p : _parent.InverseTransformPoint(p);
			Vector3 unrotated = Quaternion.Inverse(_localRotation) * (inParent - _localPosition);
			return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y), Divide(unrotated.z, _localScale.z));
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void Translate(float x, float y, float z)
		{
			Translate(new Vector3(x, y, z));
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			_localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		// ---- engine internals ----

		private static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		private static float Divide(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		/// <summary>Copies the local values onto another transform.</summary>
		internal void CopyLocalTo(Transform other)
		{
			other._localPosition = _localPosition;
			other._localRotation = _localRotation;
			other._localScale = _localScale;
		}

		/// <summary>Puts another transform (a RectTransform) in this one's place on its GameObject.</summary>
		internal void ReplaceWith(Transform other)
		{
			GameObject go = gameObject;
			CopyLocalTo(other);
			other._gameObject = go;
			other._parent = _parent;
			if (_parent != null)
				_parent._children[_parent._children.IndexOf(this)] = other;
			other._children = _children;
			foreach (var child in _children)
				child._parent = other;
			_children = new List<Transform>();
			_parent = null;
			go._components[0] = other;
			_destroyed = true;
		}
	}

	public sealed class RectTransform : Transform
	{
		private Vector2 _sizeDelta = new Vector2(100f, 100f);
		private Vector2 _pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		/// <summary>
		/// This stub has only a getter, so every RectTransform keeps the 100 by 100 size; Unity's
		/// RectTransform also lets sizeDelta be set.
		/// </summary>
		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
		}

		/// <summary>
		/// This stub fixes the pivot at the centre (0.5, 0.5), whereas Unity lets the pivot be set.
		/// </summary>
		public Vector2 pivot
		{
			get { return _pivot; }
		}

		/// <summary>The lower left corner relative to the anchor (the anchored position is the local x, y).</summary>
		public Vector2 offsetMin
		{
			get { return AnchoredPosition - new Vector2(_sizeDelta.x * _pivot.x, _sizeDelta.y * _pivot.y); }
		}

		/// <summary>The upper right corner relative to the anchor.</summary>
		public Vector2 offsetMax
		{
			get { return AnchoredPosition + new Vector2(_sizeDelta.x * (1f - _pivot.x), _sizeDelta.y * (1f - _pivot.y)); }
		}

		/// <summary>The rectangle in local space: the size delta around the pivot.</summary>
		public Rect rect
		{
			// The size here is sizeDelta alone; in Unity that holds only when the anchors meet at
			// one point, because stretched anchors add part of the parent's size.
			get { return new Rect(-_pivot.x * _sizeDelta.x, -_pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y); }
		}

		private Vector2 AnchoredPosition
		{
			get { return new Vector2(_localPosition.x, _localPosition.y); }
		}
	}
}
