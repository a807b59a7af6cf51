using System;
using DG.Tweening;

namespace Velterel.View.Utils
{
	public static class CallbackUtil
	{
		public static void CallIfNotNull(Action callback)
		{
			if (callback != null)
			{
				callback();
			}
		}

		/// <summary>
		/// Appends the callback to the end of the sequence; a null callback adds nothing.
		/// </summary>
		public static Sequence AddCallbackIfNotNull(this Sequence sequence, Action callback)
		{
			if (callback != null)
			{
				sequence.AppendCallback(() => callback());
			}
			return sequence;
		}
	}
}
