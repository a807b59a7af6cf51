// Stand-in for the engine's mouse messages: when a test presses mouse button 0 (InputState), the
// object under the mouse (a ray from Camera.main through Input.mousePosition hitting a collider)
// gets OnMouseDown on its enabled behaviours.
namespace UnityEngine.StandIn
{
	internal static partial class Scheduler
	{
		static partial void SendMouseEvents()
		{
			if (!InputState.MouseButtonsDown.Contains(0))
				return;
			Camera camera = Camera.main;
			if (camera == null)
				return;
			RaycastHit hit;
			if (!Physics.Raycast(camera.ScreenPointToRay(InputState.MousePosition), out hit) || hit.collider == null)
				return;
			foreach (var c in hit.collider.gameObject._components.ToArray())
			{
				if (c is MonoBehaviour mb && mb._started && Runs(mb))
					SendMessage(mb, "OnMouseDown");
			}
		}
	}
}
