// Stand-in for UnityEngine.Handheld and its movie modes: no video is played; the request is logged.
namespace UnityEngine
{
	public enum FullScreenMovieControlMode
	{
		Full = 0,
		Hidden = 3
	}

	public enum FullScreenMovieScalingMode
	{
		AspectFill = 2
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
