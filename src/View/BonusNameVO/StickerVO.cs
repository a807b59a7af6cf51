/*
 * Holds a sticker's mesh resource path and scale, with a static catalogue list filled on first
 * read.
 */
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.BonusNameVO
{
	public class StickerVO
	{
		public StickerVO(string path, float scale)
		{
			Path = path;
			Scale = scale;
		}

		static List<StickerVO> _stickers = new List<StickerVO>();

		public static List<StickerVO> Stickers
		{
			get
			{
				if (_stickers.Count == 0)
				{
					InitStickers();
				}

				return _stickers;
			}
		}

		static void InitStickers()
		{
			// Stickers 1 to 7 get scale 0.7; stickers 8 to 25 get 0.5.
			for (int i = 1; i <= 25; i++)
			{
				_stickers.Add(new StickerVO($"Textures/MiniGames/Name/Stickers/sticker-{i}-mesh", i > 7 ? 0.5f : 0.7f));
			}
		}

		public string Path { get; private set; }
		public float Scale { get; private set; }
	}
}
