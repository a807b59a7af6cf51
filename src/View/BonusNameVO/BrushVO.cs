/*
 * Describes a paint brush by kind, two colours and an optional pattern mesh path, and holds the
 * fixed palette of brushes in a static list. The list is filled on the first read of Brushes, so
 * its order, nine simple, three cellular, three linear and six pattern brushes, is what any index
 * into it refers to. PaperManager.PaintBy compares ColorFirst with the paper's base colour to pick
 * the corner tint.
 */
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.BonusNameVO
{
	public class BrushVO
	{
		public enum Type
		{
			Simple,
			Cellular,
			Linear,
			Pattern,
		}

		/// <summary>
		/// Only Pattern brushes pass a pattern path; the others keep the parameter's default.
		/// </summary>
		public BrushVO(Type type, Color colorFirst, Color colorSecond, string patternPath = "")
		{
			BrushType = type;
			ColorFirst = colorFirst;
			ColorSecond = colorSecond;
			PatternPath = patternPath;
		}

		static List<BrushVO> _brushes = new List<BrushVO>();
		/// <summary>
		/// The list is filled only while empty, so the first read populates it and later reads
		/// return the same list; if it were ever emptied, the next read would fill it again.
		/// </summary>
		public static List<BrushVO> Brushes
		{
			get
			{
				if (_brushes.Count == 0)
				{
					InitBrushes();
				}

				return _brushes;
			}
		}

		/// <summary>
		/// Simple and pattern brushes pair their colour with white as the second colour, while
		/// cellular and linear ones carry two given colours.
		/// </summary>
		static void InitBrushes()
		{
			// simple
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("f8faf5"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("fee101"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("feb940"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("f95e26"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("e892af"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("ad78a2"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("12cf57"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("27c8f2"), Color.white));
			_brushes.Add(new BrushVO(Type.Simple, ColorUtil.FromHex("3590c5"), Color.white));

			// cellular
			_brushes.Add(new BrushVO(Type.Cellular, ColorUtil.FromHex("e34d1a"), ColorUtil.FromHex("f95e26")));
			_brushes.Add(new BrushVO(Type.Cellular, ColorUtil.FromHex("41d9a6"), ColorUtil.FromHex("a0e7f9")));
			_brushes.Add(new BrushVO(Type.Cellular, ColorUtil.FromHex("feb940"), ColorUtil.FromHex("fee101")));

			// linear
			_brushes.Add(new BrushVO(Type.Linear, ColorUtil.FromHex("41d9a6"), ColorUtil.FromHex("f9a1b9")));
			_brushes.Add(new BrushVO(Type.Linear, ColorUtil.FromHex("23caf4"), ColorUtil.FromHex("feb940")));
			_brushes.Add(new BrushVO(Type.Linear, ColorUtil.FromHex("ad78a2"), ColorUtil.FromHex("f95e26")));

			// patterns
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("feb940"), Color.white, MeshPathes.BonusName.ForBrushes.Circle));
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("27c8f2"), Color.white, MeshPathes.BonusName.ForBrushes.Circle));
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("8c6385"), Color.white, MeshPathes.BonusName.ForBrushes.Star));
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("ff794c"), Color.white, MeshPathes.BonusName.ForBrushes.Heart));
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("93e4f9"), Color.white, MeshPathes.BonusName.ForBrushes.Drop));
			_brushes.Add(new BrushVO(Type.Pattern, ColorUtil.FromHex("12cf57"), Color.white, MeshPathes.BonusName.ForBrushes.Lightning));
		}

		public Type BrushType { get; private set; }

		public Color ColorFirst { get; private set; }
		public Color ColorSecond { get; private set; }

		public string PatternPath { get; private set; }
	}
}
