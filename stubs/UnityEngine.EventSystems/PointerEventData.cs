// Stand-in for UnityEngine.EventSystems.PointerEventData: what a pointer event tells its handler.
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		/// <summary>Pointer movement since the last event, in screen pixels.</summary>
		public Vector2 delta { get; }
	}
}
