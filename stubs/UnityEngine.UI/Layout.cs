// Stand-in for UnityEngine.UI.LayoutElement and HorizontalLayoutGroup: layout settings kept as given
// (the stand-in does no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		/// <summary>-1 means not set.</summary>
		public virtual float minWidth { get; set; } = -1f;
	}

	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour
	{
		public float spacing { get; set; }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
