namespace Velterel.Constants
{
	public static class Const
	{
		/// <summary>
		/// MainView counts play time in steps of this many seconds.
		/// </summary>
		public const float OneMinuteInSeconds = 60f;
	}
}
