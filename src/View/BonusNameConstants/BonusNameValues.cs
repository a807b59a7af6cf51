/*
 * Holds the tuning numbers, colours and object names for the name-painting mini game, grouped into
 * nested static classes for the paper, the panel, the letters, the stickers and the brush pattern.
 * Every member is a public static field, not a constant, so the colours are built through
 * ColorUtil.FromHex when the type is first used, and any code can reassign a value at run time.
 */
using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View.BonusNameConstants
{
	public static class BonusNameValues
	{
		public static class Paper
		{
			public static Color ColorBase = ColorUtil.FromHex( "f8faf5", 255 );
			
			public static Color ColorCornerBase = ColorUtil.FromHex( "c7f7f8", 255 );
			
			public static Vector2 ScreenTotalMargin = new Vector2( 2.4f, 0.6f );
			
			public static float RotationZ = -5f;
			
			public static float CornersRadius = 0.5f;
			
			public static Vector2 CornerSize = new Vector2( 3.2f, 1f );
			
			public static float PaperZ = 99f;
			public static float CornerLocalZ = -1f;
			
			public static string PaperName = "Paper";
			public static string CornerName = "Corner";
			
			public static int SegmentsPerCorner = 6;
			
			public static float FillScale = 3f;
		}
		
		public static class Panel
		{
			public static Color ColorActivedBase = ColorUtil.FromHex( "90eff1", 255 );
			
			public static Color ColorActivedBorder = ColorUtil.FromHex( "344f66", 255 );
			
			public static Color ColorDeactivedBase = ColorUtil.FromHex( "27c9f3", 255 );
			
			public static Color ColorDeactivedBorder = ColorUtil.FromHex( "296f99", 255 );
			
			/// <summary>
			/// BrushItem paints the vertices of its selection circle with this colour.
			/// </summary>
			public static Color ColorSelected = ColorUtil.FromHex( "344f66", 255 );
			
			public static float Z = 10f;
			
			public static float ContentLocalZ = 1f;
			/// <summary>
			/// With the content at local z 1, these two values put the content between the active
			/// tab at 0 and the inactive tabs at 2 on the depth axis.
			/// </summary>
			public static float ActivedTabLocalZ = 0f;
			public static float DeactivedTabLocalZ = 2f;
			
			public static int SegmentsPerCorner = 6;
			
			public static float PanelHeight = 1.98f;
			
			public static float TabHeight = 1.42f;
			public static float TabWidth = 2.24f;
			public static float TabGap = 0.2f;
			
			public static float Borders = 0.12f;
			
			public static float CornersRadius = 0.4f;
			
			public static string Name = "Panel";
			
			public static string ContentName = "Content";
			
			public static string TabName = "Tab";
			public static string BaseName = "Base";
			
			public static float TweenDuration = 1f;
			
			/// <summary>
			/// Halved, this gives the radius of a brush circle and of its CircleCollider2D, 0.635
			/// with the current value.
			/// </summary>
			public static float BrushWidth = 1.27f;
			/// <summary>
			/// Halved, this gives the selection circle radius, 0.755, which leaves a band of 0.12
			/// showing around a 0.635 brush circle.
			/// </summary>
			public static float BrushSelectedWidth = 1.51f;	
			public static float BrushGap = 0.7f;
		}
		
		public static class Letters
		{
			/// <summary>
			/// Letter uses ColorBase on a base mesh that has not been painted and switches it to
			/// ColorShadow after the first paint; ColorDashes colours the dashed guide lines.
			/// </summary>
			public static Color ColorBase = ColorUtil.FromHex( "334E65", 50 );
			
			public static Color ColorDashes = ColorUtil.FromHex( "334E65", 255 );
			
			public static Color ColorShadow = ColorUtil.FromHex( "334E65", 75 );
			
			/// <summary>
			/// Letter.PaintIt sets this as the letter's x and y scale and passes its inverse, 0.4
			/// here, to PaintManager.
			/// </summary>
			public static float LetterScale = 2.5f;
			public static float LetterGap = 0.4f;
			/// <summary>
			/// Used as the y offset of both a letter's base mesh and its dashed lines, so the two
			/// stay aligned.
			/// </summary>
			public static float LetterBaseOffset = -0.05f;
			
			public static float OffsetY = -1f;
			
			public static string ContainerName = "Name";
			
			public static float Z = 50f;
			
			public static float MaxWidthToScreenFactor = 0.8f;
			
			/// <summary>
			/// Thickness, dash length and gap handed in this order to
			/// LetterViewUtil.CreateDashedLinesFor.
			/// </summary>
			public static float DashThick = 0.02f;
			public static float DashLong = 0.06f;
			public static float DashGap = 0.06f;
		}
		
		public static class Stickers
		{
			public static float Z = 30f;
			/// <summary>
			/// Lower than Z by 5, so an active sticker sits apart from the others on the depth
			/// axis.
			/// </summary>
			public static float ActivedZ = 25f;
			
			/// <summary>
			/// StickerBehaviour.Zoom clamps the sticker's bounds diagonal times its scale into this
			/// range; a mesh with a diagonal of 2 can scale from 0.4 to 3.
			/// </summary>
			public static float MinSize = 0.8f;
			public static float MaxSize = 6f;
		}
		
		public static class Brush
		{
			public static float CellSize = 0.3f;
			public static float LinesThick = 0.2f;
			public static float TinselGapY = 0.72f;
			public static float TinselGapX = 0.72f;
		}	
	}
}
