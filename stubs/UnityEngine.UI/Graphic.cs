// Stand-in for UnityEngine.UI.Graphic: the base of UI drawables. The colour is
// kept; drawing is the renderer's part, so marking the geometry dirty rebuilds nothing here.
namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		private static Texture2D _whiteTexture;

		private Color _color = Color.white;

		/// <summary>The texture drawn when a graphic has none of its own.</summary>
		protected static Texture2D s_WhiteTexture
		{
			get
			{
				if (_whiteTexture == null)
				{
					var pixels = new Color[16];
					for (int i = 0; i < pixels.Length; i++)
					{
						pixels[i] = Color.white;
					}
					_whiteTexture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
					_whiteTexture.SetPixels(pixels);
				}
				return _whiteTexture;
			}
		}

		public virtual Color color
		{
			get { return _color; }
			set { _color = value; }
		}

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public virtual Texture mainTexture
		{
			get { return s_WhiteTexture; }
		}

		public virtual void SetVerticesDirty()
		{
		}

		public virtual void SetMaterialDirty()
		{
		}

		/// <summary>The rect of the graphic's RectTransform (no pixel snapping in the stand-in).</summary>
		public Rect GetPixelAdjustedRect()
		{
			return rectTransform.rect;
		}

		/// <summary>Fills the geometry when the canvas is rebuilt, which the stand-in never does.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
		}

		/// <summary>The older form of the geometry callback, taking the mesh itself.</summary>
		protected virtual void OnPopulateMesh(Mesh m)
		{
		}
	}
}
