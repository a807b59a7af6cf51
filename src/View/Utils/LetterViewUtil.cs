/*
 * Turns a letter's outline into either one solid contour mesh or a set of dashed-line objects. The
 * outline is stored as index ranges into the vertices of the loaded letter mesh. Each ring or hole
 * is a closed loop of consecutive vertices from StartIndex to EndIndex, and rings and holes are
 * handled the same way. AddRingOrHole strokes every edge, including the one that closes the loop.
 * AddDashedLine instead walks the loop by distance with GetNextDashedPoint, alternating a dash
 * with a gap.
 */
using System.Collections.Generic;
using Velterel.Constants;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View.Utils
{
	public static class LetterViewUtil
	{
		/// <summary>
		/// Appends into the caller's metaMesh. Scale is applied to the vertex positions, not to a
		/// transform.
		/// </summary>
		public static void AddContour(MeshUtil.MetaMesh metaMesh, Mesh mesh, LetterMeshValues.RingsHolesData ringsHolesData, 
			Color color, float thick, float scale)
		{
			ringsHolesData.Rings.ForEach(indexes => AddRingOrHole(metaMesh, mesh, indexes, color, thick, scale));
			ringsHolesData.Holes.ForEach(indexes => AddRingOrHole(metaMesh, mesh, indexes, color, thick, scale));
		}
		
		public static GameObject CreateDashedLinesFor(Mesh mesh, LetterMeshValues.RingsHolesData ringsHolesData, 
			Color color, float dashThick, float dashLong, float dashGap, float scale)
		{
			var go = new GameObject("Dashed Lines");
			// Creates one child object per ring or hole, all under a single root.
			ringsHolesData.Rings.ForEach(indexes => AddDashedLine(go, mesh, indexes, color, dashThick, dashLong, dashGap, scale));
			ringsHolesData.Holes.ForEach(indexes => AddDashedLine(go, mesh, indexes, color, dashThick, dashLong, dashGap, scale));

			return go;
		}

		public static GameObject CreateLetterContour(char letter, LetterMeshValues.Font font, Color color,
			float thick, float scale)
		{
			var mesh = MeshUtil.LoadLetterMesh(letter, font);
			// The contour goes into a new mesh; the letter mesh is only read for its vertex
			// positions.
			var mesh2Fill = new Mesh();
			var metaMesh = new MeshUtil.MetaMesh();

			var ringsHolesData = LetterMeshValues.GetRingsHolesDataFor(letter, font);
			AddContour(metaMesh, mesh, ringsHolesData, color, thick, scale);

			MeshUtil.ApplyFor(mesh2Fill, metaMesh);

			var go = new GameObject(letter + " Contour");
			MeshUtil.ApplyMeshFor(mesh2Fill, go, CustomMaterials.OnlyVerticesColorMaterial, false);

			return go;
		}
		
		private static void AddRingOrHole(MeshUtil.MetaMesh metaMesh, Mesh mesh, LetterMeshValues.Indexes indexes,
			Color color, float thick, float scale)
		{
			// Strokes the edges from i-1 to i. The call after the loop closes the shape from
			// EndIndex back to StartIndex. A range with StartIndex equal to EndIndex yields only
			// that closing line, of zero length.
			for (var i = indexes.StartIndex + 1; i <= indexes.EndIndex; i++)
			{
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
					scale * mesh.vertices[i - 1], scale * mesh.vertices[i], thick, color, true, 8);
			}
			MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
				scale * mesh.vertices[indexes.EndIndex], scale * mesh.vertices[indexes.StartIndex], thick, color, true, 8);
		}
		
		private static void AddDashedLine(GameObject parent, Mesh mesh, LetterMeshValues.Indexes indexes, 
			Color color, float dashThick, float dashLong, float dashGap, float scale)
		{
			// Copies the scaled points, so the walk below uses list indices 0 to n-1 instead of
			// mesh indices.
			var vertices = new List<Vector3>();
			for (var i = indexes.StartIndex; i <= indexes.EndIndex; i++)
			{
				vertices.Add(mesh.vertices[i] * scale);
			}

			var metaMesh = new MeshUtil.MetaMesh();
			var curvePoint = vertices[0];
			var nextCurvePointDelta = dashLong;
			var vertexIndexOfCurvePoint = 0;
			// Set when a gap runs past the end of the loop.
			var ended = false;

			int resultIndex;
			Vector3 result;
			// Each pass draws a dash of length dashLong from curvePoint, then skips dashGap along
			// the outline. The index tracks which segment curvePoint lies on.
			while (GetNextDashedPoint(vertices, curvePoint, vertexIndexOfCurvePoint, nextCurvePointDelta, out resultIndex, out result))
			{
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
					curvePoint, result, dashThick, color, true, 12);
                
				curvePoint = result;
				vertexIndexOfCurvePoint = resultIndex;

				if (GetNextDashedPoint(vertices, curvePoint, vertexIndexOfCurvePoint, dashGap, out resultIndex, out result))
				{
					curvePoint = result;
					vertexIndexOfCurvePoint = resultIndex;
				}
				else
				{
					ended = true;
				}
			}
    
			// When the walk stops because a dash no longer fits, the leftover stretch is drawn as
			// one straight line back to vertices[0].
			if (!ended)
			{
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
					curvePoint, vertices[0], dashThick, color, true, 12);
			}

			var dashedLineMesh = MeshUtil.CreateMeshFrom(metaMesh);
			var dashedLineGo = new GameObject("Dashed Line");
			MeshUtil.ApplyMeshFor(dashedLineMesh, dashedLineGo, CustomMaterials.OnlyVerticesColorMaterial, false);
			dashedLineGo.transform.SetParent(parent.transform, false);
		}

		/// <summary>
		/// Moves delta along the closed polyline from start, which lies on the segment that begins
		/// at vertex startIndex. It returns the reached point and that segment's start index, or
		/// false once the distance passes vertex 0 again. For example, with points
		/// (0,0),(2,0),(2,2) and delta 3, the walk passes (2,0) with 1 left and ends at (2,1),
		/// index 1.
		/// </summary>
		private static bool GetNextDashedPoint(List<Vector3> vertices, Vector3 start, 
			int startIndex, float delta, out int endIndex, out Vector3 end)
		{
			endIndex = startIndex;
			end = start;

			var remaining = delta;

			var vertexIndex = startIndex;
			var pointStart = start;
			while (remaining > 0)
			{
				// The last vertex wraps to 0, so the closing segment is walked too.
				var endVertexIndex = (vertexIndex < vertices.Count - 1) ? vertexIndex + 1 : 0;
				var pointEnd = vertices[endVertexIndex];
				var deltaVector = pointEnd - pointStart;
				// With >=, a distance that lands exactly on a vertex stays on the current segment.
				if (deltaVector.magnitude >= remaining)
				{
					endIndex = vertexIndex;
					end = pointStart + deltaVector.normalized * remaining;
					return true;
				}

				// The segment just checked was the closing one, and it was too short.
				if (endVertexIndex == 0)
				{
					return false;
				}
				remaining -= deltaVector.magnitude;
				vertexIndex++;
				pointStart = vertices[vertexIndex];
			}
            
			// Reached only when delta is 0 or less, so a non-positive dash or gap length reports
			// no point.
			return false;
		}
	}
}
