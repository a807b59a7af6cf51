// Stand-in for UnityEngine.UI.Text: a graphic keeping its string.
namespace UnityEngine.UI
{
	public class Text : Graphic
	{
		private string _text = "";

		public virtual string text
		{
			get { return _text; }
			set { _text = value; }
		}
	}
}
