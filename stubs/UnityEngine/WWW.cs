// Stand-in for UnityEngine.WWW: there is no network here, so every request is over at once and has
// failed with an error.
namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction
	{
		public WWW(string url)
		{
			error = "Cannot connect to destination host";
		}

		public string error { get; private set; }

		public override bool keepWaiting
		{
			get { return false; }
		}

		public string text
		{
			get { return ""; }
		}

		public byte[] bytes
		{
			get { return new byte[0]; }
		}

		public Texture2D texture
		{
			get { return new Texture2D(8, 8, TextureFormat.RGBA32, false); }
		}
	}
}
