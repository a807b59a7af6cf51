using System.Collections.Generic;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
	/// <summary>
	/// Advances every armature added to it. The shared Clock is advanced once a frame by the main
	/// view.
	/// </summary>
	public class WorldClock
	{
		public static readonly WorldClock Clock = new WorldClock();

		private readonly List<Armature> _armatures = new List<Armature>();

		/// <summary>
		/// Adding an armature twice keeps one entry.
		/// </summary>
		public void Add(Armature armature)
		{
			if(!_armatures.Contains(armature))
			{
				_armatures.Add(armature);
			}
		}

		/// <summary>
		/// Removing an armature that is not in the clock does nothing.
		/// </summary>
		public void Remove(Armature armature)
		{
			_armatures.Remove(armature);
		}

		/// <summary>
		/// Works on a copy, so handlers run during the advance (OnComplete) may add or remove
		/// armatures.
		/// </summary>
		public void AdvanceTime(float passedTime)
		{
			foreach(Armature armature in _armatures.ToArray())
			{
				armature.AdvanceTime(passedTime);
			}
		}
	}
}
