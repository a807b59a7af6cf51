// Stand-in for UnityEngine.Transform's Translate/Rotate overloads taking a Space (self or world axes).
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

		public void Translate(float x, float y, float z, Space relativeTo)
		{
			Translate(new Vector3(x, y, z), relativeTo);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			if (relativeTo == Space.World)
				rotation = Quaternion.Euler(eulers) * rotation;
			else
				Rotate(eulers);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
		}
	}
}
