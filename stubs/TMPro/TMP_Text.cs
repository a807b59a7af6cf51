// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TextMeshPro: text components keeping their string
// (and their colour, through Graphic).
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : Graphic
	{
		private string _text = "";

		public virtual string text
		{
			get { return _text; }
			set { _text = value; }
		}
	}

	/// <summary>Text drawn on a UI canvas.</summary>
	public class TextMeshProUGUI : TMP_Text
	{
	}

	/// <summary>Text drawn in the world.</summary>
	public class TextMeshPro : TMP_Text
	{
	}
}
