// Stand-in for UnityEngine.TextAsset: the text of a data file from Resources;
// ToString() returns the text.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly string _text;

		internal TextAsset(byte[] bytes)
		{
			_text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		}

		public string text
		{
			get { return _text; }
		}

		public override string ToString()
		{
			return _text;
		}
	}
}
