// Stand-in for UnityEngine.PrimitiveType: the built-in shapes GameObject.CreatePrimitive makes.
namespace UnityEngine
{
	public enum PrimitiveType
	{
		Plane = 4,
		Quad = 5
	}
}
