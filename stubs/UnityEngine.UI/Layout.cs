// Stand-in for UnityEngine.UI.LayoutElement and HorizontalLayoutGroup: layout settings kept as given
// (the stand-in does no layout pass).
namespace UnityEngine.UI
{
	public class LayoutElement : MonoBehaviour
	{
		/// <summary>-1 means not set.</summary>
		public virtual float minWidth { get; set; } = -1f;
	}

	public abstract class HorizontalOrVerticalLayoutGroup : MonoBehaviour
	{
		public float spacing { get; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
