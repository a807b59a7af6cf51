// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part attached to a GameObject,
// with the GameObject's lookups, and the enabled switch that gates a behaviour's messages.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject._name; }
			set { _gameObject._name = value; }
		}

		/// <summary>Called by AddComponent after the component is attached, before Awake.</summary>
		internal virtual void OnAddedByEngine()
		{
		}

		public T GetComponent<T>()
		{
			return _gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return _gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return _gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return _gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInParent<T>()
		{
			return _gameObject.GetComponentsInParent<T>();
		}

		internal override void DestroyInternal()
		{
			Scheduler.DestroyComponent(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				if (this is MonoBehaviour mb && !_destroyed && _gameObject != null && _gameObject._activeState)
				{
					if (value && !mb._enabledState)
					{
						mb._enabledState = true;
						Scheduler.SendMessage(mb, "OnEnable");
					}
					else if (!value && mb._enabledState)
					{
						mb._enabledState = false;
						Scheduler.SendMessage(mb, "OnDisable");
					}
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return _enabled && _gameObject != null && _gameObject.activeInHierarchy; }
		}
	}
}
