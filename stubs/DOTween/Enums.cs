// Stand-in for DG.Tweening.Ease and DG.Tweening.RotateMode (the values the game uses).
namespace DG.Tweening
{
	/// <summary>Easing curves; EaseManager holds their formulas.</summary>
	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad,
		InOutQuad,
		InCubic,
		InQuart,
		InExpo,
		OutExpo,
		OutSine,
		OutBack,
		OutElastic,
		InBounce,
		OutBounce,
		OutFlash
	}

	/// <summary>How a rotation tween reads its end value.</summary>
	public enum RotateMode
	{
		/// <summary>End angles taken modulo 360; each axis turns the short way.</summary>
		Fast,
		/// <summary>End angles taken as written: 0 to 360 is a full turn.</summary>
		FastBeyond360,
		/// <summary>The end value is a turn added on the object's local axes to its start rotation.</summary>
		LocalAxisAdd
	}
}
