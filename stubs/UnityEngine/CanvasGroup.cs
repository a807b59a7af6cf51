// Stand-in for UnityEngine.CanvasGroup: the group's alpha and interactable flag are kept.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}
}
