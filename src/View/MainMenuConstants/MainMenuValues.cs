/*
 * Holds fixed local positions for the six main-menu cars as shared static vectors. The x value
 * grows from 4 to 58 and z steps by 3 from 0 to 15, so each later car sits further right and
 * deeper.
 */
using UnityEngine;

namespace Velterel.View.MainMenuConstants
{
    /// <summary>
    /// Перечень главных значений главного меню
    /// </summary>
	public static class MainMenuValues 
	{
		public static Vector3 BallCarPosition = new Vector3(4, -3.97f, 0);
		public static Vector3 DragonCarPosition = new Vector3(13f, -3.68f, 3);
		public static Vector3 TurtleCarPosition = new Vector3(24, -1.98f, 6);
		public static Vector3 PinkCarCarPosition = new Vector3(34, -1.89f, 9);
		public static Vector3 TrailerCarPosition = new Vector3(45, -1.65f, 12);
		public static Vector3 CaterpillarInCarPosition = new Vector3(58, -1.29f, 15);

	}
}
