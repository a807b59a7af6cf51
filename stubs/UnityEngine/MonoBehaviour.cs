// Stand-in for UnityEngine.MonoBehaviour: the script base class. Its messages (Awake, Start, Update,
// LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy) are found by name on the most-derived class
// by the frame loop (UnityEngine.StandIn.Engine); it runs coroutines and delayed Invoke calls.
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _started;
		/// <summary>True between the OnEnable and OnDisable the behaviour was sent.</summary>
		internal bool _enabledState;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scheduler.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = Scheduler.FindMethod(GetType(), methodName, value == null ? -1 : 1);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = method.GetParameters().Length == 0 ? null : new[] { value };
			var routine = (IEnumerator)Scheduler.Invoke(this, method, args);
			return routine == null ? null : Scheduler.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Scheduler.StopCoroutines(this, c => ReferenceEquals(c._routine, routine));
		}

		public void StopCoroutine(Coroutine routine)
		{
			Scheduler.StopCoroutines(this, c => ReferenceEquals(c, routine));
		}

		public void StopAllCoroutines()
		{
			Scheduler.StopCoroutines(this);
		}

		public void Invoke(string methodName, float time)
		{
			Scheduler.AddInvoke(this, methodName, time);
		}
	}
}
