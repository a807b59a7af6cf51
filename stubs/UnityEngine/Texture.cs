// Stand-in for UnityEngine.Texture and Texture2D: a width x height store of pixels (row 0 at the
// bottom). Reads outside the texture wrap around, as with the engine's default Repeat wrap mode.
// LoadImage decodes PNG and JPEG data through StbImageSharp.
using StbImageSharp;

namespace UnityEngine
{
	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		public int width
		{
			get { return _width; }
		}

		public int height
		{
			get { return _height; }
		}
	}

	public sealed class Texture2D : Texture
	{
		private Color[] _pixels;

		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			_width = width;
			_height = height;
			_pixels = new Color[width * height];
		}

		public Color GetPixel(int x, int y)
		{
			if (_pixels.Length == 0)
			{
				return Color.clear;
			}
			return _pixels[Wrap(y, _height) * _width + Wrap(x, _width)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height)
			{
				return;
			}
			_pixels[y * _width + x] = color;
		}

		/// <summary>The block's pixels row by row from its bottom-left corner.</summary>
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int row = 0; row < blockHeight; row++)
			{
				for (int column = 0; column < blockWidth; column++)
				{
					block[row * blockWidth + column] = GetPixel(x + column, y + row);
				}
			}
			return block;
		}

		/// <summary>Sets every pixel; the array must hold width * height colours.</summary>
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != _pixels.Length)
			{
				throw new System.ArgumentException("SetPixels: size of data to be filled was larger than the size of data in the image.");
			}
			_pixels = (Color[])colors.Clone();
		}

		/// <summary>Uploads to the GPU in the engine; the stand-in keeps the pixels where they are.</summary>
		public void Apply()
		{
		}

		public void Apply(bool updateMipmaps)
		{
		}

		/// <summary>
		/// Decodes the image into the texture, resized to the image's size; rows are flipped, since
		/// the file's first row is the top. Data that is no image answers false and changes nothing.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			ImageResult image;
			try
			{
				image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
			}
			catch (System.Exception)
			{
				return false;
			}
			_width = image.Width;
			_height = image.Height;
			_pixels = new Color[_width * _height];
			for (int y = 0; y < _height; y++)
			{
				for (int x = 0; x < _width; x++)
				{
					int i = ((_height - 1 - y) * _width + x) * 4;
					_pixels[y * _width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
				}
			}
			return true;
		}

		private static int Wrap(int value, int size)
		{
			int r = value % size;
			return r < 0 ? r + size : r;
		}
	}
}
