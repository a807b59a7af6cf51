// Stand-in for UnityEngine's coroutine types: Coroutine (a running routine), YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, and WaitForEndOfFrame. The frame loop
// (UnityEngine.StandIn.Engine) resumes a routine when what it yielded is over.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal bool _done;
		/// <summary>What the routine last yielded (null: the next frame).</summary>
		internal object _waitingFor;
		internal double _resumeAt;
		internal int _yieldFrame;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float seconds)
		{
			_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}
}
