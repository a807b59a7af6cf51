/*
 * Builds a rounded paper sheet as a stencil mask mesh with a collider, adds a fill quad and a
 * stencil-clear quad behind it, and parents a separate folded-corner mesh to the sheet.
 * CreatePaper must run first: it sizes the sheet from the view size minus the margins, then builds
 * the sheet, the corner and its placement in that order, because every mesh step reads the size
 * fields. PaintBy later recolours the corner and passes the mask and fill meshes to the shared
 * PaintManager.
 */
using Velterel.Constants;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameUtils;
using Velterel.View.BonusNameVO;
using Velterel.View.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Velterel.View.BonusNameManagers
{
	public class PaperManager
	{
		Transform _transformRoot;
		PaintManager _paintManager;

		GameObject _gameObjectPaper;
		GameObject _gameObjectCorner;

		Mesh _meshMask;
		Mesh _meshFill;
		Mesh _meshCorner;

		float _paperHeight;
		float _paperWidth;
		float _cornersRadius;
		Vector2 _cornerSize;

		float _halfPaperHeight;
		float _halfPaperWidth;

		public PaperManager(Transform transformRoot, PaintManager paintManager)
		{
			_transformRoot = transformRoot;

			_paintManager = paintManager;
		}

		/// <summary>
		/// Null until CreatePaper runs; it shares the mask mesh, so touches hit the same outline
		/// that is drawn.
		/// </summary>
		public MeshCollider PaperCollider { get; private set; }

		public void CreatePaper()
		{
			InitPaperValues();
			CreatePaperMeshAndObject();
			CreateCornerMeshAndObject();
			PlaceCornerOnPaper();
		}

		public void PaintBy(BrushVO brush)
		{
			// A brush whose first colour equals the paper's base colour restores the default
			// corner colour; any other brush tints the corner halfway to white, e.g. red (1,0,0)
			// gives (1,0.5,0.5).
			var colorCorner = brush.ColorFirst == BonusNameValues.Paper.ColorBase ? BonusNameValues.Paper.ColorCornerBase : Color.Lerp(brush.ColorFirst, Color.white, 0.5f);
			MeshUtil.ChangeVerticesColor(_meshCorner, colorCorner);
			_paintManager.PaintIt(_meshMask, _meshFill, brush, BonusNameValues.Paper.FillScale);
		}

		void InitPaperValues()
		{
			_paperHeight = ViewValues.ViewHeight - BonusNameValues.Paper.ScreenTotalMargin.y;
			_paperWidth = ViewValues.ViewWidth - BonusNameValues.Paper.ScreenTotalMargin.x;
			_cornersRadius = BonusNameValues.Paper.CornersRadius;
			_cornerSize = BonusNameValues.Paper.CornerSize;

			_halfPaperHeight = _paperHeight / 2f;
			_halfPaperWidth = _paperWidth / 2f;
		}

		void CreatePaperMeshAndObject()
		{
			_meshMask = CreatePaperMesh();
			// The mask is built first because its bounds size the fill and stencil-clear quads,
			// which sit 0.1 and 0.2 lower in local z with the same name and rotation.
			_gameObjectPaper = BonusNameUtil.CreateMaskObject(_meshMask, _transformRoot, BonusNameValues.Paper.PaperName, BonusNameValues.Paper.PaperZ, BonusNameValues.Paper.RotationZ, BonusNameValues.Paper.ColorBase);
			PaperCollider = _gameObjectPaper.AddComponent<MeshCollider>();
			PaperCollider.sharedMesh = _meshMask;

			BonusNameUtil.CreateFillMeshAndObject(out _meshFill, _transformRoot, BonusNameValues.Paper.PaperName, BonusNameValues.Paper.PaperZ - 0.1f, BonusNameValues.Paper.RotationZ, _meshMask.bounds);
			BonusNameUtil.CreateStencilClearMeshAndObject(_transformRoot, BonusNameValues.Paper.PaperName, BonusNameValues.Paper.PaperZ - 0.2f, BonusNameValues.Paper.RotationZ, _meshMask.bounds);
		}

		Mesh CreatePaperMesh()
		{
			var mesh = new Mesh();
			var vertices = new List<Vector3>();
			var triangles = new List<int>();

			AddBasePaperContour(vertices, triangles);

			// Each call is centred on the inner point of a square notch left by the base contour:
			// top-left, top-right, bottom-right. The bottom-left corner is cut diagonally instead
			// of rounded.
			MeshUtil.AddCorner(vertices, triangles, -_halfPaperWidth + _cornersRadius, _halfPaperHeight - _cornersRadius, 0f, 0f, 90f, _cornersRadius, BonusNameValues.Paper.SegmentsPerCorner);
			MeshUtil.AddCorner(vertices, triangles, _halfPaperWidth - _cornersRadius, _halfPaperHeight - _cornersRadius, 0f, 0f, -90f, _cornersRadius, BonusNameValues.Paper.SegmentsPerCorner);
			MeshUtil.AddCorner(vertices, triangles, _halfPaperWidth - _cornersRadius, -_halfPaperHeight + _cornersRadius, 0f, 180f, 270f, _cornersRadius, BonusNameValues.Paper.SegmentsPerCorner);

			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();

			return mesh;
		}

		/// <summary>
		/// Twelve outline vertices run clockwise from the top-left; three corners lose a square of
		/// side _cornersRadius and the bottom-left uses _cornerSize. The triangle table below
		/// refers to indices 0 to 11 directly, so inserting a vertex shifts every index.
		/// </summary>
		void AddBasePaperContour(List<Vector3> vertices, List<int> triangles)
		{
			vertices.Add(new Vector3(-_halfPaperWidth, _halfPaperHeight - _cornersRadius));
			vertices.Add(new Vector3(-_halfPaperWidth + _cornersRadius, _halfPaperHeight - _cornersRadius));
			vertices.Add(new Vector3(-_halfPaperWidth + _cornersRadius, _halfPaperHeight));
			vertices.Add(new Vector3(_halfPaperWidth - _cornersRadius, _halfPaperHeight));
			vertices.Add(new Vector3(_halfPaperWidth - _cornersRadius, _halfPaperHeight - _cornersRadius));
			vertices.Add(new Vector3(_halfPaperWidth, _halfPaperHeight - _cornersRadius));
			vertices.Add(new Vector3(_halfPaperWidth, -_halfPaperHeight + _cornersRadius));
			vertices.Add(new Vector3(_halfPaperWidth - _cornersRadius, -_halfPaperHeight + _cornersRadius));
			vertices.Add(new Vector3(_halfPaperWidth - _cornersRadius, -_halfPaperHeight));
			vertices.Add(new Vector3(-_halfPaperWidth + _cornerSize.x, -_halfPaperHeight));
			vertices.Add(new Vector3(-_halfPaperWidth + _cornerSize.x, -_halfPaperHeight + _cornerSize.y));
			vertices.Add(new Vector3(-_halfPaperWidth, -_halfPaperHeight + _cornerSize.y));

			// The last triangle, 9, 11, 10, covers only the inner half of the bottom-left cut
			// rectangle, leaving a diagonal edge from vertex 11 to vertex 9 where the corner mesh
			// lies.
			var basePaperContourTriangles = new[]
			{
				11, 0, 1, 11, 1, 10,
				9, 10, 8, 8, 10, 7, 10, 1, 4, 10, 4, 7, 7, 4, 5, 7, 5, 6, 1, 2, 3,  1, 3, 4,
				9, 11, 10
			};

			triangles.AddRange(basePaperContourTriangles);
		}

		void CreateCornerMeshAndObject()
		{
			_meshCorner = CreateCornerMesh();
			MeshUtil.ChangeVerticesColor(_meshCorner, BonusNameValues.Paper.ColorCornerBase);
			
			_gameObjectCorner = new GameObject();
			_gameObjectCorner.gameObject.name = BonusNameValues.Paper.CornerName;

			var meshRenderer = _gameObjectCorner.AddComponent<MeshRenderer>();
			// This material shows only vertex colours, so the corner is recoloured by changing its
			// vertices.
			meshRenderer.sharedMaterial = Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial;

			var meshFilter = _gameObjectCorner.AddComponent<MeshFilter>();
			meshFilter.mesh = _meshCorner;
		}

		Mesh CreateCornerMesh()
		{
			var mesh = new Mesh();
			var vertices = new List<Vector3>();
			var triangles = new List<int>();

			// The base edge is the cut diagonal, laid along x from minus to plus half its length;
			// the top edge sits at midY, giving a trapezoid. Example, size (3,4), radius 1:
			// diagonal 5, cathetX ≈ 2.857, cathetY ≈ 2.143, height ≈ 2.80, midY ≈ 2.24, top x ≈
			// -0.214 and 0.786.
			var diagonalLenght = _cornerSize.magnitude;
			var halfDiagonalLenght = diagonalLenght / 2f;
			var cathetX = diagonalLenght * _cornerSize.y / (_cornerSize.x + _cornerSize.y);
			var cathetY = diagonalLenght * _cornerSize.x / (_cornerSize.x + _cornerSize.y);
			var heightToHypotinuse = Mathf.Sqrt(Mathf.Pow(_cornerSize.y, 2f) - Mathf.Pow(cathetX, 2f));
			var midY = heightToHypotinuse * (1 - _cornersRadius / diagonalLenght);

			vertices.Add(new Vector3(-halfDiagonalLenght, 0f));
			vertices.Add(new Vector3(-halfDiagonalLenght + cathetX * midY / heightToHypotinuse, midY));
			vertices.Add(new Vector3(halfDiagonalLenght - cathetY * midY / heightToHypotinuse, midY));
			vertices.Add(new Vector3(halfDiagonalLenght, 0f));

			var cornerBaseContourTriangles = new[]
			{
				0, 1, 2, 0, 2, 3
			};

			triangles.AddRange(cornerBaseContourTriangles);

			// Lowering the centre by radius·√3/2, the distance from a circle's centre to a chord
			// spanning 60 degrees, matches the -30 to 30 range passed to AddCorner.
			var arcRadius = _cornersRadius;
			var arcArmCenterX = (vertices[1].x + vertices[2].x) / 2f;
			var arcArmCenterY = midY - arcRadius * Mathf.Sqrt(3f) / 2f;

			MeshUtil.AddCorner(vertices, triangles, arcArmCenterX, arcArmCenterY, 0f, -30f, 30f, arcRadius, BonusNameValues.Paper.SegmentsPerCorner);

			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();

			return mesh;
		}

		void PlaceCornerOnPaper()
		{
			// The corner is moved to the midpoint of the cut diagonal, e.g. (-hw+1.5, -hh+2) for
			// size (3,4), and rotated by minus the size's angle (about 53.13 degrees there) so its
			// base lies along that diagonal.
			_gameObjectCorner.transform.SetParent(_gameObjectPaper.transform, false);
			_gameObjectCorner.transform.localPosition = new Vector3(-_halfPaperWidth + _cornerSize.x / 2f, -_halfPaperHeight + _cornerSize.y / 2f, BonusNameValues.Paper.CornerLocalZ);
			var angle = Vector2.Angle(Vector2.right, _cornerSize);
			_gameObjectCorner.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);
		}
	}
}
