// Stand-in for UnityEngine.Events.UnityEvent and UnityEvent<T0>: events that hold their listeners
// and call them in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		private readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			_listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			_listeners.Remove(call);
		}

		/// <summary>Calls the listeners present when the call starts; one added meanwhile waits for the next call.</summary>
		public void Invoke()
		{
			foreach (var listener in _listeners.ToArray())
			{
				listener();
			}
		}
	}

	public abstract class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			_listeners.Add(call);
		}

		/// <summary>Calls the listeners present when the call starts; one added meanwhile waits for the next call.</summary>
		public void Invoke(T0 arg0)
		{
			foreach (var listener in _listeners.ToArray())
			{
				listener(arg0);
			}
		}
	}
}
