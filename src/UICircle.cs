/*
 * Draws a filled disc or a ring on a UI canvas as a fan of quads, one per angular step, up to
 * fillPercent of a full turn. The radius comes from the target rect's width and pivot, divided by
 * startSizePercent and multiplied by sizeFactor. A sizeFactor equal to startSizePercent therefore
 * reproduces the rect-based radius. FixedUpdate watches sizeFactor and rebuilds the mesh when it
 * changes, because assigning it does not mark the graphic dirty.
 */
using UnityEngine.EventSystems;
using System;

using UnityEngine.UI;	
using UnityEngine;


[ExecuteInEditMode]
public class UICircle : Graphic
{
	[SerializeField]
	private Texture m_Texture;

	[SerializeField]
	private RectTransform _targetRect;

	[Range(0, 100)]
	public int fillPercent = 0;

	public float sizeFactor { get => _sizeFactor; set => _sizeFactor = value; }

	[Range(0, 1)]
	public float startSizePercent = 0.05f;

	public bool fill = true;
	public int thikness = 5;
	[Range(0, 360)]
	public int segments = 360;

	public float _sizeFactor = 0;
	private float _prevSizeFactor = 0;

	public override Texture mainTexture
	{
		get
		{
			return m_Texture == null ? s_WhiteTexture : m_Texture;
		}
	}

	public Texture texture
	{
		get
		{
			return m_Texture;
		}
		set
		{
			if (m_Texture == value)
				return;
			m_Texture = value;
			SetVerticesDirty();
			SetMaterialDirty();
		}
	}

	private void FixedUpdate()
	{
		if (_prevSizeFactor != sizeFactor)
		{
			SetVerticesDirty();
			SetMaterialDirty();
			_prevSizeFactor = sizeFactor;
		}
	}

	protected UIVertex[] SetVbo(Vector2[] vertices, Vector2[] uvs)
	{
		// Only the first vertices.Length slots are filled; the one caller here passes four points
		// and four UVs.
		var vbo = new UIVertex[4];
		for (var i = 0; i < vertices.Length; i++)
		{
			var vert = UIVertex.simpleVert;
			vert.color = color;
			vert.position = vertices[i];
			vert.uv0 = uvs[i];
			vbo[i] = vert;
		}
		return vbo;
	}

	protected override void OnPopulateMesh(Mesh toFill)
    {
		RectTransform rectTransform;
		if (_targetRect != null)
			rectTransform = _targetRect;
		else
			rectTransform = this.rectTransform;
		// Example: pivot.x 0.5, width 200 and thikness 5 give outer -100 and inner -95. With
		// startSizePercent 0.05, fullOuter is -2000, and sizeFactor 0.05 brings outer back to
		// -100.
		var outer = -rectTransform.pivot.x * rectTransform.rect.width;
		var inner = -rectTransform.pivot.x * rectTransform.rect.width + thikness;

		float fullOuter = 1 / startSizePercent * outer;
		outer = fullOuter * sizeFactor;

		toFill.Clear();
		var vh = new VertexHelper(toFill);

		UIVertex v = UIVertex.simpleVert;

		var vPrev = Vector2.zero;
		var vPrevInner = Vector2.zero;

		Vector2 uv0 = new Vector2(0.0f, 0.0f);
		Vector2 uv1 = new Vector2(0.0f, 1f);
		Vector2 uv2 = new Vector2(1f, 1f);
		Vector2 uv3 = new Vector2(1f, 0.0f);

		var percents = (float)fillPercent / 100f;
		var angle = (360/ (float)segments);
		// Example: segments 360 and fillPercent 50 give an angle of 1 degree and (361 * 0.5)
		// truncated to 180 quads, half a turn.
		int fillSegments = (int)((segments + 1) * percents);
		for (int i = 0; i < fillSegments;i++)
		{
			var cosX = Mathf.Cos(Mathf.Deg2Rad * (i * angle));
			var sinX = Mathf.Sin(Mathf.Deg2Rad * (i * angle));

			var cos = outer * cosX;
			var sin = inner * cosX;

			uv0 = new Vector2(0.0f, 1f);
			uv1 = new Vector2(1f, 1f);
			uv2 = new Vector2(1f, 0.0f);
			uv3 = new Vector2(0.0f, 0.0f);

			// Each quad joins the previous outer point to the new one. With fill, both inner
			// corners sit at the centre; otherwise they trace the inner ring. The first quad
			// starts from the zero vectors.
			var v0 = vPrev;
			var v1 = new Vector2(outer * cosX, outer * sinX);
			var v2 = Vector2.zero;
			var v3 = Vector2.zero;
			if (fill)
			{
				v2 = Vector2.zero; // zero
				v3 = Vector2.zero; // zero
			}
			else
			{
				v2 = new Vector2(inner * cosX, inner * sinX);
				v3 = vPrevInner;
			}

			
			vPrev = v1;
			vPrevInner = v2;

			//Circle
			vh.AddUIVertexQuad(SetVbo(new[]
				{
				v0,
				v1,
				v2,
				v3
			}, new[] { uv0, uv1, uv2, uv3 }));

		}

		// The mesh is written only when at least one quad exists; otherwise toFill stays as
		// cleared above.
		if (vh.currentVertCount > 3)
			vh.FillMesh(toFill);
	}
}
