// Stand-in for UnityEngine.Space: the coordinate space a Transform move is given in.
namespace UnityEngine
{
	public enum Space
	{
		World = 0
	}
}
