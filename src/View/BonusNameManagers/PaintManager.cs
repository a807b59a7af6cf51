/*
 * Fills a target mesh with a brush pattern sized to the bounding box of a mask mesh. PaintIt picks
 * a builder by brush type: diagonal stripes, a checkerboard, or tiled copies of a mesh loaded from
 * Resources. It then copies the result into the target; simple and pattern brushes also tint the
 * mask's vertex colours. Each builder fills parallel vertex, index and colour lists, with one
 * colour per vertex.
 */
namespace Velterel.View.BonusNameManagers
{
	using View.Utils;
	using BonusNameConstants;
	using UnityEngine;
	using System.Collections.Generic;
	using BonusNameVO;

	public class PaintManager
	{
		public PaintManager() { }

		public void PaintIt(Mesh maskMesh, Mesh mesh, BrushVO brush, float scale = 1f)
		{
			// Only X and Y of the bounds are used; generated quads lie at z = 0, while pattern
			// copies keep their own z.
			Bounds bounds = maskMesh.bounds;
			float minX = bounds.center.x - bounds.extents.x;
			float maxX = bounds.center.x + bounds.extents.x;
			float minY = bounds.center.y - bounds.extents.y;
			float maxY = bounds.center.y + bounds.extents.y;

			Vector2 min = new Vector2(minX, minY);
			Vector2 max = new Vector2(maxX, maxY);

			Mesh colorfullMesh = null;

			switch (brush.BrushType)
			{
				case BrushVO.Type.Pattern:
					MeshUtil.ChangeVerticesColor(maskMesh, brush.ColorFirst);
					Mesh tinselMesh = Resources.Load<Mesh>(brush.PatternPath);
					colorfullMesh = CreatePatternMesh(min, max, tinselMesh, scale);
					break;
				case BrushVO.Type.Linear:
					colorfullMesh = CreateLinearMesh(min, max, brush.ColorFirst, brush.ColorSecond, BonusNameValues.Brush.LinesThick * scale);
					break;
				case BrushVO.Type.Cellular:
					colorfullMesh = CreateCellularMesh(min, max, brush.ColorFirst, brush.ColorSecond, BonusNameValues.Brush.CellSize * scale);
					break;
				case BrushVO.Type.Simple:
				// Simple and unknown types only tint the mask, so the target mesh stays empty
				// after Clear.
				default:
					MeshUtil.ChangeVerticesColor(maskMesh, brush.ColorFirst);
					break;
			}

			// Clearing first drops the old triangles, so a new vertex array of different length
			// leaves no index past its end.
			mesh.Clear();

			if (colorfullMesh != null)
			{
				mesh.vertices = colorfullMesh.vertices;
				mesh.triangles = colorfullMesh.triangles;
				mesh.colors = colorfullMesh.colors;
			}
		}

		private Mesh CreateCellularMesh(Vector2 min, Vector2 max, Color colorFirst, Color colorSecond, float cellSize)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Color> colors = new List<Color>();

			// Fractional bounds round the count up. A width of 2.5 with cellSize 1 gives columns
			// at 0, 1 and 2, and the last is clipped at max.x because 3 is not below 2.5.
			for (int i = 0; i < (max.x - min.x) / cellSize; i++)
			{
				for (int j = 0; j < (max.y - min.y) / cellSize; j++)
				{
					int offset = vertices.Count;
					// Corners go bottom-left, top-left, top-right, bottom-right, matching the
					// index order in AddQuadTriangles.
					vertices.Add(new Vector3(min.x + i * cellSize, min.y + j * cellSize));
					vertices.Add(new Vector3(min.x + i * cellSize, j + 1 < (max.y - min.y) / cellSize ? min.y + (j + 1) * cellSize : max.y));
					vertices.Add(new Vector3((i + 1 < (max.x - min.x) / cellSize ? min.x + (i + 1) * cellSize : max.x), j + 1 < (max.y - min.y) / cellSize ? min.y + (j + 1) * cellSize : max.y));
					vertices.Add(new Vector3((i + 1 < (max.x - min.x) / cellSize ? min.x + (i + 1) * cellSize : max.x), min.y + j * cellSize));

					AddQuadTriangles(offset, triangles);
					AddQuadColors(colors, (i + j) % 2 == 0 ? colorFirst : colorSecond);
				}
			}

			return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray() };
		}

		private Mesh CreateLinearMesh(Vector2 min, Vector2 max, Color colorFirst, Color colorSecond, float linesThick)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Color> colors = new List<Color>();

			// Stripes run parallel to the min-to-max diagonal and sweep from the top-left corner
			// to the bottom-right. In the first half, distance d maps to fraction 2d/diagonal
			// along the left and top edges; in the second half, to 2d/diagonal − 1 along the
			// bottom and right edges.
			float diagonal = (max - min).magnitude;
			int offsetCenter = 0;
			for (int i = 0; i < diagonal / linesThick; i++)
			{
				float startDistToLineFromLD = i * linesThick;
				float endDistToLineFromLD = Mathf.Clamp((i + 1) * linesThick, 0, diagonal);

				float moveX_L1 = endDistToLineFromLD < diagonal / 2 ? min.x : Mathf.Lerp(min.x, max.x,  endDistToLineFromLD / diagonal * 2f - 1);
				float moveX_L2 = startDistToLineFromLD < diagonal / 2 ? min.x : Mathf.Lerp(min.x, max.x, startDistToLineFromLD / diagonal * 2f - 1);
				float moveX_C1 = startDistToLineFromLD < diagonal / 2 ? Mathf.Lerp(min.x, max.x,   startDistToLineFromLD / diagonal * 2f) : max.x;
				float moveX_C2 = endDistToLineFromLD   < diagonal / 2 ? Mathf.Lerp(min.x, max.x,     endDistToLineFromLD / diagonal * 2f) : max.x;

				float moveY_C2 = endDistToLineFromLD   < diagonal / 2 ? Mathf.Lerp(max.y, min.y,     endDistToLineFromLD / diagonal * 2f) : min.y;
				float moveY_C1 = startDistToLineFromLD < diagonal / 2 ? Mathf.Lerp(max.y, min.y,   startDistToLineFromLD / diagonal * 2f) : min.y;
				float moveY_L2 = startDistToLineFromLD < diagonal / 2 ? max.y : Mathf.Lerp(max.y, min.y, startDistToLineFromLD / diagonal * 2f - 1);
				float moveY_L1 = endDistToLineFromLD   < diagonal / 2 ? max.y : Mathf.Lerp(max.y, min.y,   endDistToLineFromLD / diagonal * 2f - 1);

				// Vertices 0 and 1 are the end and start points on the left or bottom edge; 2 and
				// 3 are the start and end points on the top or right edge.
				int offset = vertices.Count;
				vertices.Add(new Vector3(moveX_L1, moveY_C2));
				vertices.Add(new Vector3(moveX_L2, moveY_C1));
				vertices.Add(new Vector3(moveX_C1, moveY_L2));
				vertices.Add(new Vector3(moveX_C2, moveY_L1));
				AddQuadTriangles(offset, triangles);
				AddQuadColors(colors, i % 2 == 0 ? colorFirst : colorSecond);

				// A stripe spanning the midpoint has ends on different edges, so its quad cuts off
				// the bottom-left and top-right corners. In a 2 by 2 box the diagonal is about
				// 2.83, so with thickness 1, stripe 1 (1 to 2) straddles about 1.41 and
				// offsetCenter becomes 4.
				if (startDistToLineFromLD < diagonal / 2 && endDistToLineFromLD > diagonal / 2)
				{
					offsetCenter = vertices.Count - 4;
				}
			}

			// Fills the cut corners in that stripe's colour: bottom-left with its vertices 1 and
			// 0, top-right with 3 and 2.
			if (offsetCenter > 0)
			{
				vertices.Add(new Vector3(min.x, min.y));
				colors.Add(colors[offsetCenter]);
				triangles.Add(vertices.Count - 1);
				triangles.Add(offsetCenter + 1);
				triangles.Add(offsetCenter);
				vertices.Add(new Vector3(max.x, max.y));
				colors.Add(colors[offsetCenter]);
				triangles.Add(offsetCenter + 3);
				triangles.Add(offsetCenter + 2);
				triangles.Add(vertices.Count - 1);
			}

			return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray() };
		}

		private Mesh CreatePatternMesh(Vector2 min, Vector2 max, Mesh tinselMesh, float scale)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Color> colors = new List<Color>();
			
			float width = BonusNameValues.Brush.TinselGapX * scale;
			float height = BonusNameValues.Brush.TinselGapY * scale;
			// Counts round up as in the cellular grid; odd columns shift up half a row for a
			// staggered layout.
			for (int i = 0; i < (max.x - min.x) / width; i++)
			{
				for (int j = 0; j < (max.y - min.y) / height; j++)
				{
					int offset = vertices.Count;
				
					// Colours are appended per copy in the same order as its vertices below,
					// keeping the lists aligned.
					colors.AddRange(tinselMesh.colors);

					float moveX = min.x + i * width;
					float moveY = min.y + (i % 2 == 0 ? j * height : (j + .5f) * height);
					
					for (int v = 0; v < tinselMesh.vertices.Length; v++)
					{
						Vector3 vertex = tinselMesh.vertices[v];
						vertices.Add(new Vector3(vertex.x * scale + moveX, vertex.y * scale + moveY, vertex.z));
					}
					
					for (int t = 0; t < tinselMesh.triangles.Length; t++)
					{
						// Indices are shifted by the vertex count before this copy, so they point
						// into its own vertices.
						triangles.Add(tinselMesh.triangles[t] + offset);
					}
				}
			}

			return new Mesh { vertices = vertices.ToArray(), triangles = triangles.ToArray(), colors = colors.ToArray() };
		}

		private void AddQuadTriangles(int verticesOffset, List<int> triangles)
		{
			// Triangles 0-1-2 and 0-2-3 over four consecutive vertices; callers add corners in
			// matching order.
			int[] quadTriangles = { 
				verticesOffset, verticesOffset + 1, verticesOffset + 2,
				verticesOffset, verticesOffset + 2, verticesOffset + 3
			};
			triangles.AddRange(quadTriangles);
		}

		private void AddQuadColors(List<Color> colors, Color color)
		{
			// Four entries, one per quad vertex, keep the colour list as long as the vertex list.
			for (int i = 0; i < 4; i++)
			{
				colors.Add(color);
			}
		}
	}
}
