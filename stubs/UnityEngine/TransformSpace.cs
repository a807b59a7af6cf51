// Stand-in for UnityEngine.Transform's Translate overload taking a Space (self or world axes).
namespace UnityEngine
{
	public partial class Transform
	{
		public void Translate(Vector3 translation, Space relativeTo)
		{
			if (relativeTo == Space.World)
				position = position + translation;
			else
				Translate(translation);
		}
	}
}
