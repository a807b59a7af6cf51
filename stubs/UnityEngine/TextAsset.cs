// Stand-in for UnityEngine.TextAsset: the text (and bytes) of a data file from Resources;
// ToString() returns the text.
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		private readonly byte[] _bytes;
		private readonly string _text;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			_text = text ?? "";
			_bytes = Encoding.UTF8.GetBytes(_text);
		}

		internal TextAsset(byte[] bytes)
		{
			_bytes = bytes;
			_text = new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		}

		public string text
		{
			get { return _text; }
		}

		public byte[] bytes
		{
			get { return (byte[])_bytes.Clone(); }
		}

		public override string ToString()
		{
			return _text;
		}
	}
}
