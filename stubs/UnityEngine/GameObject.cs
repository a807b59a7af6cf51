// Stand-in for UnityEngine.GameObject: a named node holding a Transform and components, with
// active state (self and in the hierarchy), component lookup and AddComponent running Awake/OnEnable.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		/// <summary>True for a prefab template loaded by Resources: never active, never updated.</summary>
		internal bool _isAsset;
		/// <summary>The last activeInHierarchy the behaviours were told of (Awake/OnEnable/OnDisable).</summary>
		internal bool _activeState;
		internal string _tag = "Untagged";

		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, true)
		{
		}

		internal GameObject(string name, bool rectTransform, bool register)
		{
			_name = name;
			Transform t = rectTransform ? new RectTransform() : new Transform();
			t._gameObject = this;
			_components.Add(t);
			if (register)
			{
				Scheduler.Register(this);
				_activeState = true;
			}
		}

		public Transform transform
		{
			get { return (Transform)_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return _tag == tag;
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (_destroyed || !_activeSelf)
					return false;
				Transform parent = transform._parent;
				return parent == null ? !_isAsset : parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
				return;
			_activeSelf = value;
			RefreshActivation(this);
		}

		/// <summary>Sends Awake/OnEnable/OnDisable to the behaviours under root whose activeInHierarchy changed.</summary>
		internal static void RefreshActivation(GameObject root)
		{
			if (root._destroyed)
				return;
			bool now = root.activeInHierarchy;
			if (now != root._activeState)
			{
				root._activeState = now;
				foreach (var c in root._components.ToArray())
				{
					if (root._activeState != now || root._destroyed)
						break;
					if (!(c is MonoBehaviour mb) || mb._destroyed)
						continue;
					if (now)
					{
						if (!mb._awoken)
						{
							mb._awoken = true;
							Scheduler.SendMessage(mb, "Awake");
						}
						if (mb._enabled && root._activeState && !mb._destroyed)
						{
							mb._enabledState = true;
							Scheduler.SendMessage(mb, "OnEnable");
						}
					}
					else
					{
						if (mb._enabledState)
						{
							mb._enabledState = false;
							Scheduler.SendMessage(mb, "OnDisable");
						}
						Scheduler.StopCoroutines(mb);
					}
				}
			}
			Transform t = root.transform;
			for (int i = 0; i < t._children.Count; i++)
				RefreshActivation(t._children[i].gameObject);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transform is RectTransform))
					transform.ReplaceWith(new RectTransform());
				return transform;
			}
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.m_Type0) == null)
					AddComponent(require.m_Type0);
			}
			var component = (Component)CreateInstance(componentType);
			component._gameObject = this;
			_components.Add(component);
			component.OnAddedByEngine();
			if (component is MonoBehaviour mb && _activeState)
			{
				mb._awoken = true;
				Scheduler.SendMessage(mb, "Awake");
				if (mb._enabled && _activeState && !mb._destroyed)
				{
					mb._enabledState = true;
					Scheduler.SendMessage(mb, "OnEnable");
				}
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (var c in _components)
			{
				if (c is T t)
					return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in _components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (var c in _components)
			{
				if (c is T t)
					result.Add(t);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<Component>();
			CollectInChildren(this, typeof(T), includeInactive, list);
			var result = new T[list.Count];
			for (int i = 0; i < list.Count; i++)
				result[i] = (T)(object)list[i];
			return result;
		}

		private static void CollectInChildren(GameObject go, Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (var c in go._components)
			{
				if (type.IsInstanceOfType(c))
					list.Add(c);
			}
			foreach (var child in go.transform._children.ToArray())
				CollectInChildren(child.gameObject, type, includeInactive, list);
		}

		public T[] GetComponentsInParent<T>()
		{
			var result = new List<T>();
			for (Transform t = transform; t != null; t = t._parent)
			{
				if (t.gameObject.activeInHierarchy)
					result.AddRange(t.gameObject.GetComponents<T>());
			}
			return result.ToArray();
		}

		// ---- finding ----

		/// <summary>Finds an active GameObject by name.</summary>
		public static GameObject Find(string name)
		{
			// Only an exact name matches here. Unity's Find also reads a name containing '/' as a
			// path through the hierarchy.
			foreach (var go in Scheduler.AllGameObjects())
			{
				if (go._name == name && go.activeInHierarchy)
					return go;
			}
			return null;
		}

		internal override void DestroyInternal()
		{
			Scheduler.DestroyGameObject(this);
		}
	}
}
