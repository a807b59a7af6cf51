// Stand-in for UnityEngine.WWW over a folder on this machine that stands in for the web
// (UnityEngine.StandIn.Engine.WebFolder; the host sets it from VELTEREL_WEB_FOLDER). A URL answers the
// file <folder>/<host>/<path> (the query dropped) or, with no path, the folder <folder>/<host>; the
// request is over at once. Anything missing, or no folder set, ends with an error (offline).
using System;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class WWW : CustomYieldInstruction
	{
		private readonly byte[] _bytes = new byte[0];

		public WWW(string url)
		{
			Uri uri;
			if (Engine.WebFolder != null && Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				string path = Path.Combine(Engine.WebFolder, uri.Host, Uri.UnescapeDataString(uri.AbsolutePath).TrimStart('/'));
				if (File.Exists(path))
				{
					_bytes = File.ReadAllBytes(path);
					return;
				}
				if (uri.AbsolutePath == "/" && Directory.Exists(path))
				{
					return;
				}
			}
			error = "Cannot connect to destination host";
		}

		public string error { get; private set; }

		public override bool keepWaiting
		{
			get { return false; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(_bytes); }
		}

		public byte[] bytes
		{
			get { return _bytes; }
		}

		/// <summary>The answer decoded as an image; data that is no image leaves an 8x8 texture.</summary>
		public Texture2D texture
		{
			get
			{
				var texture = new Texture2D(8, 8, TextureFormat.RGBA32, false);
				texture.LoadImage(_bytes);
				return texture;
			}
		}
	}
}
