namespace Com.Viperstudio.Geom
{
	/// <summary>
	/// A 2D point; used for the pivot a key frame carries.
	/// </summary>
	public class Point
	{
		public float X;
		public float Y;

		public Point(float x = 0, float y = 0)
		{
			X = x;
			Y = y;
		}
	}
}
