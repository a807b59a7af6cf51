using System.Collections.Generic;
using Velterel.Constants;
using UnityEngine;

namespace Velterel.View.Utils
{
	/// <summary>
	/// Builds flat vertex-coloured meshes from shapes in the x/y plane (z kept from the points or
	/// the centre). Shapes are added to a MetaMesh, or to bare vertex/triangle(/colour) lists, and
	/// then written to a Mesh. Triangles of the built-in shapes face the camera (clockwise seen
	/// from -z); tetragons and triangles keep the order of the points they are given.
	/// </summary>
	public static class MeshUtil
	{
		private const int DefaultCircleSegments = 16;
		private const int DefaultCapSegments = 6;
		private const int CornerSegments = 8;

		/// <summary>
		/// Vertices, triangles and one colour per vertex, collected before they go to a Mesh.
		/// </summary>
		public class MetaMesh
		{
			public List<Vector3> Vertices = new List<Vector3>();
			public List<int> Triangles = new List<int>();
			public List<Color> Colors = new List<Color>();
		}

		#region Lines

		/// <summary>
		/// A bar of the full width thickness from a to b; roundedEnds adds half discs of radius
		/// thickness / 2 beyond both ends.
		/// </summary>
		public static void AddLine(MetaMesh meta, Vector3 a, Vector3 b, float thickness, Color color, bool roundedEnds = false, int capSegments = DefaultCapSegments)
		{
			AddLine(meta.Vertices, meta.Triangles, meta.Colors, a, b, thickness, color, roundedEnds, capSegments);
		}

		public static void AddLine(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 a, Vector3 b, float thickness, Color color, bool roundedEnds = false, int capSegments = DefaultCapSegments)
		{
			Vector3 direction = Direction(a, b);
			Vector3 normal = Normal(direction) * (thickness / 2f);
			AddQuad(vertices, triangles, colors, a + normal, b + normal, b - normal, a - normal, color);
			if (roundedEnds)
			{
				AddHalfDisc(vertices, triangles, colors, a, thickness / 2f, -direction, capSegments, color);
				AddHalfDisc(vertices, triangles, colors, b, thickness / 2f, direction, capSegments, color);
			}
		}

		public static void AddLine(List<Vector3> vertices, List<int> triangles, Vector3 a, Vector3 b, float thickness)
		{
			AddLine(vertices, triangles, null, a, b, thickness, Color.white);
		}

		/// <summary>
		/// A bar from a to b whose side to the left of a->b is rounded at both ends: each end gets a
		/// quarter disc of radius thickness centred on the straight side, so the shape reaches
		/// thickness beyond a and b along the straight side.
		/// </summary>
		public static void AddLineHalfRounded(MetaMesh meta, Vector3 a, Vector3 b, float thickness, Color color, int segments = DefaultCapSegments)
		{
			Vector3 direction = Direction(a, b);
			Vector3 normal = Normal(direction);
			Vector3 half = normal * (thickness / 2f);
			AddQuad(meta.Vertices, meta.Triangles, meta.Colors, a + half, b + half, b - half, a - half, color);
			AddQuarterDisc(meta.Vertices, meta.Triangles, meta.Colors, a - half, thickness, normal, -direction, segments, color);
			AddQuarterDisc(meta.Vertices, meta.Triangles, meta.Colors, b - half, thickness, normal, direction, segments, color);
		}

		#endregion

		#region Circles and arcs

		public static void AddCircle(MetaMesh meta, Vector3 centre, float radius, Color color, int segments = DefaultCircleSegments)
		{
			AddSector(meta.Vertices, meta.Triangles, meta.Colors, centre, radius, 0f, 360f, segments, color, false);
		}

		/// <summary>
		/// A circle around (0, 0, z).
		/// </summary>
		public static void AddCircle(List<Vector3> vertices, List<int> triangles, List<Color> colors, float radius, Color color, float z, int segments)
		{
			AddSector(vertices, triangles, colors, new Vector3(0f, 0f, z), radius, 0f, 360f, segments, color, false);
		}

		/// <summary>
		/// A band between two circles around the origin.
		/// </summary>
		public static void AddRing(MetaMesh meta, float radiusIn, float radiusOut, Color color, int segments)
		{
			AddBand(meta.Vertices, meta.Triangles, meta.Colors, Vector3.zero, radiusIn, radiusOut, 0f, 360f, segments, color);
		}

		/// <summary>
		/// A filled pie slice. Angles are in degrees from +Y counter-clockwise, so 0..90 is the
		/// upper-left quarter and 270..360 the upper-right one.
		/// </summary>
		public static void AddCorner(MetaMesh meta, Vector3 centre, float fromAngle, float toAngle, float radius, int segments, Color color)
		{
			AddSector(meta.Vertices, meta.Triangles, meta.Colors, centre, radius, fromAngle, toAngle, segments, color, true);
		}

		public static void AddCorner(List<Vector3> vertices, List<int> triangles, float centreX, float centreY, float z, float fromAngle, float toAngle, float radius, int segments)
		{
			AddSector(vertices, triangles, null, new Vector3(centreX, centreY, z), radius, fromAngle, toAngle, segments, Color.white, true);
		}

		/// <summary>
		/// A band of the given thickness along a circle of radius (its middle line). Angles are in
		/// degrees, standard (from +X counter-clockwise). roundedFrom / roundedTo put a half disc on
		/// that end.
		/// </summary>
		public static void AddArc(MetaMesh meta, Vector3 centre, float fromAngle, float toAngle, float radius, float thickness, Color color, int segments, bool roundedFrom, bool roundedTo, int capSegments)
		{
			AddBand(meta.Vertices, meta.Triangles, meta.Colors, centre, radius - thickness / 2f, radius + thickness / 2f, fromAngle, toAngle, segments, color);
			float sign = toAngle >= fromAngle ? 1f : -1f;
			if (roundedFrom)
			{
				AddHalfDisc(meta.Vertices, meta.Triangles, meta.Colors, centre + Polar(fromAngle) * radius, thickness / 2f, -sign * Polar(fromAngle + 90f), capSegments, color);
			}
			if (roundedTo)
			{
				AddHalfDisc(meta.Vertices, meta.Triangles, meta.Colors, centre + Polar(toAngle) * radius, thickness / 2f, sign * Polar(toAngle + 90f), capSegments, color);
			}
		}

		#endregion

		#region Polygons

		public static void AddTetragon(MetaMesh meta, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
		{
			AddTetragon(meta, p1, p2, p3, p4, Color.white);
		}

		public static void AddTetragon(MetaMesh meta, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Color color)
		{
			AddTetragon(meta.Vertices, meta.Triangles, meta.Colors, p1, p2, p3, p4, color);
		}

		public static void AddTetragon(List<Vector3> vertices, List<int> triangles, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4)
		{
			AddTetragon(vertices, triangles, null, p1, p2, p3, p4, Color.white);
		}

		/// <summary>
		/// A quad of the four points in the given order: triangles p1-p2-p3 and p1-p3-p4.
		/// </summary>
		public static void AddTetragon(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Color color)
		{
			int index = vertices.Count;
			AddVertex(vertices, colors, p1, color);
			AddVertex(vertices, colors, p2, color);
			AddVertex(vertices, colors, p3, color);
			AddVertex(vertices, colors, p4, color);
			triangles.AddRange(new[] { index, index + 1, index + 2, index, index + 2, index + 3 });
		}

		public static void AddTetragonTo(MetaMesh meta, Vector3 p3, Vector3 p4, Color color)
		{
			AddTetragonTo(meta.Vertices, meta.Triangles, meta.Colors, p3, p4, color);
		}

		public static void AddTetragonTo(List<Vector3> vertices, List<int> triangles, Vector3 p3, Vector3 p4)
		{
			AddTetragonTo(vertices, triangles, null, p3, p4, Color.white);
		}

		/// <summary>
		/// Continues a strip: the last two vertices added (p1, then p2) and the new p3, p4 make
		/// the quad p1-p3-p4-p2, so the next call continues from p3, p4.
		/// </summary>
		public static void AddTetragonTo(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 p3, Vector3 p4, Color color)
		{
			int index = vertices.Count;
			AddVertex(vertices, colors, p3, color);
			AddVertex(vertices, colors, p4, color);
			triangles.AddRange(new[] { index - 2, index, index + 1, index - 2, index + 1, index - 1 });
		}

		public static void AddTriangle(MetaMesh meta, Color color, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			int index = meta.Vertices.Count;
			AddVertex(meta.Vertices, meta.Colors, p1, color);
			AddVertex(meta.Vertices, meta.Colors, p2, color);
			AddVertex(meta.Vertices, meta.Colors, p3, color);
			meta.Triangles.AddRange(new[] { index, index + 1, index + 2 });
		}

		/// <summary>
		/// A triangle standing on its base (width at the bottom), whose apex is rounded with a
		/// circle of radius corner touching both sides.
		/// </summary>
		public static void AddTriangleWithRoundedTop(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			var apex = centre + new Vector3(0f, height / 2f);
			// Half the apex angle; the rounding circle sits on the axis, corner / sin below the apex.
			float halfAngle = Mathf.Atan2(width / 2f, height);
			var circleCentre = apex - new Vector3(0f, corner / Mathf.Sin(halfAngle));
			float sideNormalAngle = halfAngle * Mathf.Rad2Deg;
			var outline = new List<Vector3>();
			outline.Add(centre + new Vector3(width / 2f, -height / 2f));
			for (int i = 0; i <= CornerSegments; i++)
			{
				float angle = Mathf.Lerp(sideNormalAngle, 180f - sideNormalAngle, i / (float)CornerSegments);
				outline.Add(circleCentre + Polar(angle) * corner);
			}
			outline.Add(centre + new Vector3(-width / 2f, -height / 2f));
			AddConvex(meta.Vertices, meta.Triangles, meta.Colors, outline, color);
		}

		public static void AddRect(MetaMesh meta, Vector3 centre, float width, float height, Color color)
		{
			AddRoundedRect(meta, centre, width, height, 0f, color, false, false, false, false);
		}

		public static void AddRoundedRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			AddRoundedRect(meta, centre, width, height, corner, color, true, true, true, true);
		}

		public static void AddRoundedInTopRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			AddRoundedRect(meta, centre, width, height, corner, color, true, true, false, false);
		}

		public static void AddRoundedInBottomRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			AddRoundedRect(meta, centre, width, height, corner, color, false, false, true, true);
		}

		public static void AddRoundedInLeftRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			AddRoundedRect(meta, centre, width, height, corner, color, true, false, false, true);
		}

		public static void AddRoundedInRightRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color)
		{
			AddRoundedRect(meta, centre, width, height, corner, color, false, true, true, false);
		}

		#endregion

		#region Meshes

		public static Mesh CreateMeshFrom(MetaMesh meta)
		{
			var mesh = new Mesh();
			mesh.ApplyFor(meta);
			return mesh;
		}

		/// <summary>
		/// Replaces the mesh's vertices, triangles and colours with the MetaMesh's.
		/// </summary>
		public static void ApplyFor(this Mesh mesh, MetaMesh meta)
		{
			mesh.Clear();
			mesh.vertices = meta.Vertices.ToArray();
			mesh.colors = meta.Colors.ToArray();
			mesh.triangles = meta.Triangles.ToArray();
			mesh.RecalculateBounds();
		}

		/// <summary>
		/// Shows the mesh on the object with the material, adding the MeshFilter and MeshRenderer
		/// it lacks. A shared mesh goes in as the filter's shared mesh.
		/// </summary>
		public static void ApplyMeshFor(this Mesh mesh, GameObject go, Material material, bool isShared = false)
		{
			var filter = go.GetComponent<MeshFilter>();
			if (filter == null)
			{
				filter = go.AddComponent<MeshFilter>();
			}
			var renderer = go.GetComponent<MeshRenderer>();
			if (renderer == null)
			{
				renderer = go.AddComponent<MeshRenderer>();
			}
			if (isShared)
			{
				filter.sharedMesh = mesh;
			}
			else
			{
				filter.mesh = mesh;
			}
			renderer.sharedMaterial = material;
		}

		public static void ChangeVerticesColor(this Mesh mesh, Color color)
		{
			var colors = new Color[mesh.vertexCount];
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i] = color;
			}
			mesh.colors = colors;
		}

		/// <summary>
		/// Sets the alpha of every vertex colour, keeping the colours (white where there are none).
		/// </summary>
		public static void ChangeVerticesAlpha(this Mesh mesh, float alpha)
		{
			var colors = mesh.colors;
			if (colors.Length != mesh.vertexCount)
			{
				colors = new Color[mesh.vertexCount];
				for (int i = 0; i < colors.Length; i++)
				{
					colors[i] = Color.white;
				}
			}
			for (int i = 0; i < colors.Length; i++)
			{
				colors[i].a = alpha;
			}
			mesh.colors = colors;
		}

		/// <summary>
		/// A copy of the letter's mesh from Resources, so it can be recoloured on its own.
		/// </summary>
		public static Mesh LoadLetterMesh(char letter, LetterMeshValues.Font font)
		{
			return Object.Instantiate(Resources.Load<Mesh>(LetterMeshValues.GetMeshPathFor(letter, font)));
		}

		/// <summary>
		/// A white quad of the size; pivot (0, 0) puts its lower-left corner at the origin and
		/// (0.5, 0.5) its centre.
		/// </summary>
		public static Mesh CreateQuadMesh(Vector2 size, Vector2 pivot)
		{
			var left = -pivot.x * size.x;
			var bottom = -pivot.y * size.y;
			var meta = new MetaMesh();
			AddTetragon(meta, new Vector3(left, bottom), new Vector3(left, bottom + size.y), new Vector3(left + size.x, bottom + size.y), new Vector3(left + size.x, bottom), Color.white);
			var mesh = CreateMeshFrom(meta);
			mesh.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
			return mesh;
		}

		/// <summary>
		/// A white circle around the origin.
		/// </summary>
		public static Mesh CreateCircleMesh(float radius, int segments)
		{
			var meta = new MetaMesh();
			AddCircle(meta, Vector3.zero, radius, Color.white, segments);
			return CreateMeshFrom(meta);
		}

		#endregion

		#region Inner

		private static Vector3 Direction(Vector3 a, Vector3 b)
		{
			var direction = new Vector3(b.x - a.x, b.y - a.y, 0f);
			return direction.normalized;
		}

		/// <summary>
		/// The direction turned 90 degrees counter-clockwise (its left side).
		/// </summary>
		private static Vector3 Normal(Vector3 direction)
		{
			return new Vector3(-direction.y, direction.x, 0f);
		}

		/// <summary>
		/// Unit vector at a standard angle in degrees (from +X counter-clockwise).
		/// </summary>
		private static Vector3 Polar(float angle)
		{
			float radians = angle * Mathf.Deg2Rad;
			return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
		}

		private static void AddVertex(List<Vector3> vertices, List<Color> colors, Vector3 point, Color color)
		{
			vertices.Add(point);
			if (colors != null)
			{
				colors.Add(color);
			}
		}

		/// <summary>
		/// Adds the triangle clockwise as seen from -z, so it faces the camera.
		/// </summary>
		private static void AddFacingTriangle(List<Vector3> vertices, List<int> triangles, int a, int b, int c)
		{
			float cross = (vertices[b].x - vertices[a].x) * (vertices[c].y - vertices[a].y)
				- (vertices[b].y - vertices[a].y) * (vertices[c].x - vertices[a].x);
			if (cross > 0f)
			{
				triangles.AddRange(new[] { a, c, b });
			}
			else
			{
				triangles.AddRange(new[] { a, b, c });
			}
		}

		private static void AddQuad(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Color color)
		{
			AddConvex(vertices, triangles, colors, new List<Vector3> { p1, p2, p3, p4 }, color);
		}

		/// <summary>
		/// A convex polygon of the outline points (in order around it), as a fan from its first
		/// point.
		/// </summary>
		private static void AddConvex(List<Vector3> vertices, List<int> triangles, List<Color> colors, List<Vector3> outline, Color color)
		{
			int index = vertices.Count;
			foreach (var point in outline)
			{
				AddVertex(vertices, colors, point, color);
			}
			for (int i = 1; i < outline.Count - 1; i++)
			{
				AddFacingTriangle(vertices, triangles, index, index + i, index + i + 1);
			}
		}

		/// <summary>
		/// A fan from the centre over the arc from one angle to the other. fromYAxis measures the
		/// angles from +Y counter-clockwise, otherwise from +X.
		/// </summary>
		private static void AddSector(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 centre, float radius, float fromAngle, float toAngle, int segments, Color color, bool fromYAxis)
		{
			float offset = fromYAxis ? 90f : 0f;
			int index = vertices.Count;
			AddVertex(vertices, colors, centre, color);
			for (int i = 0; i <= segments; i++)
			{
				float angle = Mathf.Lerp(fromAngle, toAngle, i / (float)segments) + offset;
				AddVertex(vertices, colors, centre + Polar(angle) * radius, color);
			}
			for (int i = 1; i <= segments; i++)
			{
				AddFacingTriangle(vertices, triangles, index, index + i, index + i + 1);
			}
		}

		/// <summary>
		/// The part between two radii of the arc from one standard angle to the other.
		/// </summary>
		private static void AddBand(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 centre, float radiusIn, float radiusOut, float fromAngle, float toAngle, int segments, Color color)
		{
			int index = vertices.Count;
			for (int i = 0; i <= segments; i++)
			{
				var direction = Polar(Mathf.Lerp(fromAngle, toAngle, i / (float)segments));
				AddVertex(vertices, colors, centre + direction * radiusIn, color);
				AddVertex(vertices, colors, centre + direction * radiusOut, color);
			}
			for (int i = 0; i < segments; i++)
			{
				int inner = index + i * 2;
				AddFacingTriangle(vertices, triangles, inner, inner + 1, inner + 3);
				AddFacingTriangle(vertices, triangles, inner, inner + 3, inner + 2);
			}
		}

		/// <summary>
		/// Half a disc around the centre, bulging towards outward.
		/// </summary>
		private static void AddHalfDisc(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 centre, float radius, Vector3 outward, int segments, Color color)
		{
			float outwardAngle = Mathf.Atan2(outward.y, outward.x) * Mathf.Rad2Deg;
			AddSector(vertices, triangles, colors, centre, radius, outwardAngle - 90f, outwardAngle + 90f, segments, color, false);
		}

		/// <summary>
		/// A quarter of a disc around the centre, between the directions first and second.
		/// </summary>
		private static void AddQuarterDisc(List<Vector3> vertices, List<int> triangles, List<Color> colors, Vector3 centre, float radius, Vector3 first, Vector3 second, int segments, Color color)
		{
			float firstAngle = Mathf.Atan2(first.y, first.x) * Mathf.Rad2Deg;
			float secondAngle = Mathf.Atan2(second.y, second.x) * Mathf.Rad2Deg;
			// The shorter way round, so the quarter lies between the two directions.
			float delta = ((secondAngle - firstAngle) % 360f + 540f) % 360f - 180f;
			AddSector(vertices, triangles, colors, centre, radius, firstAngle, firstAngle + delta, segments, color, false);
		}

		/// <summary>
		/// The rectangle's outline with the chosen corners (top-left, top-right, bottom-right,
		/// bottom-left) rounded by radius corner.
		/// </summary>
		private static void AddRoundedRect(MetaMesh meta, Vector3 centre, float width, float height, float corner, Color color, bool topLeft, bool topRight, bool bottomRight, bool bottomLeft)
		{
			var outline = new List<Vector3>();
			float halfWidth = width / 2f;
			float halfHeight = height / 2f;
			AddRectCorner(outline, centre + new Vector3(-halfWidth, halfHeight), new Vector3(corner, -corner), topLeft ? corner : 0f, 180f);
			AddRectCorner(outline, centre + new Vector3(halfWidth, halfHeight), new Vector3(-corner, -corner), topRight ? corner : 0f, 90f);
			AddRectCorner(outline, centre + new Vector3(halfWidth, -halfHeight), new Vector3(-corner, corner), bottomRight ? corner : 0f, 0f);
			AddRectCorner(outline, centre + new Vector3(-halfWidth, -halfHeight), new Vector3(corner, corner), bottomLeft ? corner : 0f, 270f);
			AddConvex(meta.Vertices, meta.Triangles, meta.Colors, outline, color);
		}

		/// <summary>
		/// Adds a sharp corner point, or the quarter arc (clockwise, from the standard angle
		/// startAngle) of a corner rounded by radius.
		/// </summary>
		private static void AddRectCorner(List<Vector3> outline, Vector3 point, Vector3 inward, float radius, float startAngle)
		{
			if (radius <= 0f)
			{
				outline.Add(point);
				return;
			}
			var arcCentre = point + inward;
			for (int i = 0; i <= CornerSegments; i++)
			{
				outline.Add(arcCentre + Polar(startAngle - 90f * i / CornerSegments) * radius);
			}
		}

		#endregion
	}
}
