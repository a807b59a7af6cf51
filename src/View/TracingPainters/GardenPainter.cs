/*
 * Builds a stroke mesh from a SplineCalculator with bumpy outer edges, a shadow strip and rounded,
 * scalloped caps. On each successful sub-guide it spawns leaves and small and large flowers along
 * the newly traced stretch, in a second mesh. UpdateView rebuilds the static mesh from five offset
 * curves per time step, then appends caps at the first and last rows. ReactOnSubGuideSuccess
 * queues one item of each kind per new point, with a delay that grows along the stretch.
 * UpdateAnimation redraws all queued items every frame; leaves and mini flowers grow over 0.25 s
 * and settle by 0.375 s.
 */
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using System.Collections.Generic;
using UnityEngine;

namespace Velterel.View.TracingPainters
{
	public class GardenPainter : ISplinePainter
	{
		private SplineCalculator _splineCalculator;
		private Mesh _mesh;
		private Mesh _meshAnimated;

		/// <summary>
		/// Columns per row: 0 is the outer upper edge, 1 the upper middle edge, 2 the lower middle
		/// edge, 3 the outer lower edge, and 4 is column 3 moved by ShadowOffset.
		/// </summary>
		private Vector2[,] _basePoints;
		/// <summary>
		/// Four colors for the five columns, passed to PainterUtil.UpdateBaseView.
		/// </summary>
		private Color[] _baseColors = new Color[]
		{
			TracingValues.Painters.GardenPainter.ColorBorder,
			TracingValues.Painters.GardenPainter.ColorMiddle,
			TracingValues.Painters.GardenPainter.ColorBorder,
			TracingValues.Painters.GardenPainter.ColorShadow
		};
		/// <summary>
		/// Items are only added, and all of them are redrawn every frame, held in their final pose
		/// once their time stops.
		/// </summary>
		private List<AnimationContent> _flowers = new List<AnimationContent>();
		private List<AnimationContent> _miniFlowers = new List<AnimationContent>();
		private List<AnimationContent> _leafs = new List<AnimationContent>();

		/// <summary>
		/// Last spline point already decorated. Each success covers the span from here to the
		/// current last point.
		/// </summary>
		private int _lastSubGuideSuccessPoint = 0;

		public GardenPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
		{
			_splineCalculator = splineCalculator;
			_mesh = mesh;
			_meshAnimated = meshAnimated;

			// One row per TimeStep across [0, 1] plus one for t = 0, with five columns.
			_basePoints = new Vector2[1 + (int)(1f / TracingValues.Painters.GardenPainter.TimeStep), 5];
		}

		void ISplinePainter.UpdateView()
		{
			_mesh.Clear();
			_meshAnimated.Clear();

			var metaMesh = new MeshUtil.MetaMesh();

			// The caps read the first and last rows, so they are added only after the base points
			// are filled.
			if (_splineCalculator.NumPoints > 1)
			{
				UpdateBasePoints();
				UpdateBaseView(metaMesh);
				AddEnds(metaMesh);
			}

			MeshUtil.ApplyFor(_mesh, metaMesh);
		}

		void ISplinePainter.UpdateAnimation()
		{
			ProcessAnimation();
		}

		public void ReactOnSubGuideSuccess()
		{
			SoundService.PlaySound(
				string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Garden.ToString().ToLower()),
				SoundService.SoundType.SFX, priority: 2);

			// With 11 points and the marker at 5, t0 = 0.5 and five new intervals get items. One
			// point or none gives a count of zero or less, and nothing is queued.
			float t0 = _splineCalculator.NumPoints > 1 ? _lastSubGuideSuccessPoint * 1f / (_splineCalculator.NumPoints - 1) : 0f;
			AddAnimationContent(t0, 1f, _splineCalculator.NumPoints - 1 - _lastSubGuideSuccessPoint);

			_lastSubGuideSuccessPoint = _splineCalculator.NumPoints - 1;
		}

		private void UpdateBasePoints()
		{
			int index = 0;
			float t = 0f;
			float middleLength = 0f;
			float borderLength = 0f;

			// Both previous points start at t = 0, so the first pass adds zero length and the wave
			// starts at phase 0.
			Vector2 lastMiddlePoint = _splineCalculator.GetSplinePoint(0f,  TracingValues.Painters.GardenPainter.MiddleHalfThick);
			Vector2 lastBorderPoint = _splineCalculator.GetSplinePoint(0f, -TracingValues.Painters.GardenPainter.MiddleHalfThick);
			while (t <= 1f)
			{
				Vector2 middlePoint = _splineCalculator.GetSplinePoint(t,  TracingValues.Painters.GardenPainter.MiddleHalfThick);
				Vector2 borderPoint = _splineCalculator.GetSplinePoint(t, -TracingValues.Painters.GardenPainter.MiddleHalfThick);

				// Each side accumulates the polyline length of its own offset curve. On a bend,
				// the two edges therefore get bumps spaced by their own lengths.
				middleLength += (middlePoint - lastMiddlePoint).magnitude;
				borderLength += (borderPoint - lastBorderPoint).magnitude;

				lastMiddlePoint = middlePoint;
				lastBorderPoint = borderPoint;

				// The bumps only push outward. Columns 0 and 1 move away from the spline by
				// middleMoved, columns 2 and 3 move the other way by borderMoved, and the border
				// strips keep a width of BorderWidth.
				float middleMoved = GetBorderInNormal(middleLength);
				float borderMoved = GetBorderInNormal(borderLength);

				_basePoints[index, 0] = _splineCalculator.GetSplinePoint(t,  TracingValues.Painters.GardenPainter.MiddleHalfThick + middleMoved + TracingValues.Painters.GardenPainter.BorderWidth);
				_basePoints[index, 1] = _splineCalculator.GetSplinePoint(t,  TracingValues.Painters.GardenPainter.MiddleHalfThick + middleMoved);
				_basePoints[index, 2] = _splineCalculator.GetSplinePoint(t, -TracingValues.Painters.GardenPainter.MiddleHalfThick - borderMoved);
				_basePoints[index, 3] = _splineCalculator.GetSplinePoint(t, -TracingValues.Painters.GardenPainter.MiddleHalfThick - borderMoved - TracingValues.Painters.GardenPainter.BorderWidth);
				// The shadow column copies the lower outer edge, shifted by a fixed vector.
				_basePoints[index, 4] = _basePoints[index, 3] + TracingValues.Painters.GardenPainter.ShadowOffset;

				++index;
				t += TracingValues.Painters.GardenPainter.TimeStep;
			}
		}

		/// <summary>
		/// Uses an absolute sine, so values lie in [0, BorderHeight] and a bump repeats every
		/// BorderPeriod / 2. x = BorderPeriod / 4 gives BorderHeight, and x = BorderPeriod / 2
		/// gives 0.
		/// </summary>
		private float GetBorderInNormal(float x)
		{
			float arg = 2 * Mathf.PI * x / TracingValues.Painters.GardenPainter.BorderPeriod;
			return Mathf.Abs(TracingValues.Painters.GardenPainter.BorderHeight * Mathf.Sin(arg));
		}

		private void UpdateBaseView(MeshUtil.MetaMesh metaMesh)
		{
			PainterUtil.UpdateBaseView(metaMesh, _basePoints, _baseColors, null);
		}

		private void AddEnds(MeshUtil.MetaMesh metaMesh)
		{
			AddEnd(metaMesh, 0);
			AddEnd(metaMesh, _basePoints.GetLength(0) - 1);
		}

		/// <summary>
		/// Draws a rounded cap as triangle fans from the centre of the row. First comes the full
		/// width from column 3 to column 0 in the border color, then the middle from column 2 to
		/// column 1 in the middle color.
		/// </summary>
		private void AddEnd(MeshUtil.MetaMesh metaMesh, int index)
		{
			// The axis runs across the stroke from column 3 to column 0. Its perpendicular points
			// along the stroke and is reversed at the last row, so the two caps bulge in opposite
			// directions.
			Vector2 axis = _basePoints[index, 0] - _basePoints[index, 3];
			Vector2 normal = new Vector2(-axis.y, axis.x).normalized;
			if (index != 0) normal = -normal;

			Vector2 center = (_basePoints[index, 3] + _basePoints[index, 0]) / 2f;
			Vector2 tempCenter1 = _basePoints[index, 3];
			Vector2 tempCenter1Middle = _basePoints[index, 2];
			for (int i = 1; i <= 5; ++i)
			{
				Vector2 outPoint = Vector2.Lerp(_basePoints[index, 3], _basePoints[index, 0], i * 0.2f);
				// Each outline point is pushed along the normal by 0.36 minus its squared distance
				// from the centre, giving a parabola. A point 0.3 from the centre moves 0.27, and
				// one 0.6 away does not move.
				Vector2 tempCenter0 = outPoint + normal * (0.36f - (outPoint - center).sqrMagnitude);

				Vector2 axisBorder = tempCenter0 - tempCenter1;
				Vector2 normalBorder = new Vector2(-axisBorder.y, axisBorder.x).normalized;
				// Each span between consecutive pushed points is split into four and bowed
				// sideways, forming a scallop.
				Vector2 externalPoint = tempCenter1;
				Vector2 temp = (tempCenter1 + tempCenter0) / 2f;
				float powSqRatio = axisBorder.sqrMagnitude / 4f;
				for (int j = 1; j <= 4; ++j)
				{
					Vector2 innerPoint = Vector2.Lerp(tempCenter1, tempCenter0, j / 4f);

					Vector2 direction = normalBorder * (index == 0 ? 4 : -4);
					// The bow depth is 4 × (span length squared / 4 − squared distance from the
					// span midpoint). It is 0 at both ends of the span, and at j = 2, the
					// midpoint, it is 4 × L² / 4 = L² for a span of length L.
					float lengthDecrease = (float)(powSqRatio - (innerPoint - temp).sqrMagnitude);

					Vector2 borderRenderPoint = innerPoint + direction * lengthDecrease;
					// Each fan triangle joins the cap centre to the previous and current outline
					// points. The vertex order and the bow sign flip at the last row, together
					// with the normal.
					MeshUtil.AddTriangle(metaMesh, TracingValues.Painters.GardenPainter.ColorBorder, center, index == 0 ? externalPoint : borderRenderPoint, index == 0 ? borderRenderPoint : externalPoint);

					// The current point starts the next triangle, so the fan has no gaps.
					externalPoint = borderRenderPoint;
				}

				// The next span starts where this one ended.
				tempCenter1 = tempCenter0;
			}

			// middle part
			for (int i = 1; i <= 4; ++i)
			{
				// The middle fan uses four steps and a smaller bulge of 0.16, so a point 0.2 from
				// the centre moves 0.12. It still fans from the centre of the full row.
				Vector2 outPoint = Vector2.Lerp(_basePoints[index, 2], _basePoints[index, 1], i * 0.25f);
				Vector2 tempCenter0 = outPoint + normal * (0.16f - (outPoint - center).sqrMagnitude);

				Vector2 axisBorder = tempCenter0 - tempCenter1Middle;
				Vector2 normalBorder = new Vector2(-axisBorder.y, axisBorder.x).normalized;
				Vector2 externalPoint = tempCenter1Middle;
				Vector2 temp = (tempCenter1Middle + tempCenter0) / 2f;
				float powSqRatio = axisBorder.sqrMagnitude / 4f;
				for (int j = 1; j <= 4; ++j)
				{
					Vector2 innerPoint = Vector2.Lerp(tempCenter1Middle, tempCenter0, j / 4f);

					Vector2 direction = normalBorder * (index == 0 ? 4 : -4);
					float lengthDecrease = (float)(powSqRatio - (innerPoint - temp).sqrMagnitude);

					Vector2 borderRenderPoint = innerPoint + direction * lengthDecrease;
					MeshUtil.AddTriangle(metaMesh, TracingValues.Painters.GardenPainter.ColorMiddle, center, index == 0 ? externalPoint : borderRenderPoint, index == 0 ? borderRenderPoint : externalPoint);

					externalPoint = borderRenderPoint;
				}

				tempCenter1Middle = tempCenter0;
			}
		}

		/// <summary>
		/// Every slice spans its full width with no half-slice trimming. Each point gets one leaf,
		/// one mini flower and one flower, each at its own random spot.
		/// </summary>
		private void AddAnimationContent(float t0, float t1, int numPoints)
		{
			float intervalLength = numPoints > 0 ? (t1 - t0) / numPoints : 0f;
			for (int i = 0; i < numPoints; ++i)
			{
				float startTime;
				Vector2 pos;
				float angle;
				float scale;

				float subT0 = t0 + intervalLength * i;
				float subT1 = t0 + intervalLength * (i + 1);

				GenerateContentValues(t0, t1, subT0, subT1, out startTime, out pos, out angle, out scale);
				_leafs.Add(new AnimationContent(startTime, pos, angle, scale));

				GenerateContentValues(t0, t1, subT0, subT1, out startTime, out pos, out angle, out scale);
				_miniFlowers.Add(new AnimationContent(startTime, pos, angle, scale));

				GenerateContentValues(t0, t1, subT0, subT1, out startTime, out pos, out angle, out scale);
				_flowers.Add(new AnimationContent(startTime, pos, angle, scale));
			}
		}

		private void GenerateContentValues(float t0, float t1, float subT0, float subT1, out float startTime, out Vector2 pos, out float angle, out float scale)
		{
			float t = Random.Range(subT0, subT1);

			// The delay is 0 s at t0 and rises to 0.5 s at t1, so items pop up in order along the
			// stretch.
			float timeDelay = 0.5f * Mathf.InverseLerp(t0, t1, t);

			// Items may sit up to 0.65 to either side of the spline.
			var posInNormal = Random.Range(-0.65f, 0.65f);

			startTime = Time.time + timeDelay;
			pos = _splineCalculator.GetSplinePoint(t, posInNormal);
			angle = Random.Range(0f, Mathf.PI);
			// A per-item size factor between 0.6 and 1.2, applied to every drawing of that item.
			scale = Random.Range(0.6f, 1.2f);
		}

		private void ProcessAnimation()
		{
			_meshAnimated.Clear();

			// Leaves are added first, then mini flowers, then flowers, each kind in spawn order.
			var metaMesh = new MeshUtil.MetaMesh();
			_leafs.ForEach((ac) => AddLeaf(metaMesh, ac));
			_miniFlowers.ForEach((ac) => AddMiniFlower(metaMesh, ac));
			_flowers.ForEach((ac) => AddFlower(metaMesh, ac));

			MeshUtil.ApplyFor(_meshAnimated, metaMesh);
		}

		private void AddLeaf(MeshUtil.MetaMesh metaMesh, AnimationContent content)
		{
			// Items whose delay has not yet passed are skipped.
			float time = Time.time - content.StartTime;
			if (time > 0f)
			{
				const float totalTime = 0.25f + 0.125f;

				time = time < totalTime ? time : totalTime;

				// The envelope rises as 4.5 × time to 1.125 at 0.25 s, then falls as 1.375 − time
				// to 1.0 at 0.375 s, where the time is held.
				float scale = time < 0.25f ? time * 4.5f : 1.375f - time;
				// The leaf length is fixed at 0.3 × Scale from the centre. Only the width
				// animates, through offAxis, which is the axis turned 90° and scaled by 0.7 ×
				// envelope. At rest the half-width is 0.21 × Scale.
				Vector2 axis = new Vector2(Mathf.Cos(content.StartAngle) * 0.3f * content.Scale,
										   Mathf.Sin(content.StartAngle) * 0.3f * content.Scale);
				Vector2 offAxis = new Vector2(-axis.y, axis.x) * 0.7f * scale;
				Vector2 p0 = content.Position + axis;
				Vector2 p1 = p0;
				Vector2 p2 = p0;
				Vector2 p3 = content.Position + axis * 0.6f;
				Vector2 p4 = content.Position + axis * 0.6f;
				// Eight steps of π/8 walk both halves of an ellipse from the axis tip to the
				// opposite tip. Each step adds a triangle from the centre on each side, both for
				// the outer border-colored ellipse and for the inner middle-colored one at 0.6
				// size.
				for (int i = 1; i <= 8; ++i)
				{
					float angle = i * Mathf.PI / 8f;
					Vector2 np0 = content.Position + Mathf.Cos(angle) * axis + Mathf.Sin(angle) * offAxis;
					Vector2 np1 = content.Position + Mathf.Cos(angle) * axis - Mathf.Sin(angle) * offAxis;
					Vector2 np2 = content.Position + Mathf.Cos(angle) * 0.6f * axis + Mathf.Sin(angle) * 0.6f * offAxis;
					Vector2 np3 = content.Position + Mathf.Cos(angle) * 0.6f * axis - Mathf.Sin(angle) * 0.6f * offAxis;

					MeshUtil.AddTriangle(metaMesh,
										 TracingValues.Painters.GardenPainter.ColorBorder,
										 p1,
										 content.Position,
										 np0);
					MeshUtil.AddTriangle(metaMesh,
										 TracingValues.Painters.GardenPainter.ColorBorder,
										 np1,
										 content.Position,
										 p2);
					MeshUtil.AddTriangle(metaMesh,
										 TracingValues.Painters.GardenPainter.ColorMiddle,
										 p3,
										 content.Position,
										 np2);
					MeshUtil.AddTriangle(metaMesh,
										 TracingValues.Painters.GardenPainter.ColorMiddle,
										 np3,
										 content.Position,
										 p4);

					// The new points become the previous points for the next step's triangles.
					p1 = np0;
					p2 = np1;
					p3 = np2;
					p4 = np3;
				}
			}
		}

		private void AddMiniFlower(MeshUtil.MetaMesh metaMesh, AnimationContent content)
		{
			float time = Time.time - content.StartTime;
			if (time > 0f)
			{
				const float totalTime = 0.25f + 0.125f;

				time = time < totalTime ? time : totalTime;

				// Here the envelope is multiplied by the item's Scale, so the whole drawing grows
				// and settles.
				float scale = content.Scale * (time < 0.25f ? time * 4.5f : 1.375f - time);

				// Four points on a circle of radius 0.1 × scale, at StartAngle plus 0, 30, 60 and
				// 90 degrees. The three lines between them, added after the disc, trace a quarter
				// arc.
				Vector2 p0 = new Vector2(Mathf.Cos(content.StartAngle) * 0.1f * scale,
										 Mathf.Sin(content.StartAngle) * 0.1f * scale);
				Vector2 p1 = new Vector2(Mathf.Cos(content.StartAngle + Mathf.PI / 6f) * 0.1f * scale,
										 Mathf.Sin(content.StartAngle + Mathf.PI / 6f) * 0.1f * scale);
				Vector2 p2 = new Vector2(Mathf.Cos(content.StartAngle + Mathf.PI / 3f) * 0.1f * scale,
										 Mathf.Sin(content.StartAngle + Mathf.PI / 3f) * 0.1f * scale);
				Vector2 p3 = new Vector2(Mathf.Cos(content.StartAngle + Mathf.PI  / 2f) * 0.1f * scale,
										 Mathf.Sin(content.StartAngle + Mathf.PI / 2f) * 0.1f * scale);

				MeshUtil.AddCircle(metaMesh, content.Position, scale * 0.18f, TracingValues.Painters.GardenPainter.ColorCircle, 12);
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, p0 + content.Position, p1 + content.Position, 0.06f * scale, TracingValues.Painters.GardenPainter.ColorCircleLine, true, 6);
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, p1 + content.Position, p2 + content.Position, 0.06f * scale, TracingValues.Painters.GardenPainter.ColorCircleLine, true, 6);
				MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, p2 + content.Position, p3 + content.Position, 0.06f * scale, TracingValues.Painters.GardenPainter.ColorCircleLine, true, 6);
			}
		}

		private void AddFlower(MeshUtil.MetaMesh metaMesh, AnimationContent content)
		{
			float time = Time.time - content.StartTime;
			if (time > 0f)
			{
				const float totalTime = 0.25f + 0.125f;

				time = time < totalTime ? time : totalTime;

				float startAngle = content.StartAngle;
				float diffAngle = Mathf.PI;
				float d = 0.25f;
				// The time is clamped a second time, to 0.25 s. The angle therefore turns by up to
				// π/4, and the scale reaches 4.5 × 0.25 = 1.125 × Scale and stays there. This
				// equals the other branch at exactly 0.25.
				time = time < d ? time : d;
				float angle = startAngle + diffAngle * time;
				float scale = content.Scale * (time < 0.25f ? time * 4.5f : 1.375f - time);

				// Four petals sit 0.2 × scale from the centre at quarter-turn spacing. Each is a
				// disc of radius 0.18 × scale, and a centre disc of 0.15 × scale is added last.
				float p0x = Mathf.Cos(angle) * 0.2f * scale;
				float p0y = Mathf.Sin(angle) * 0.2f * scale;
				float p1x = Mathf.Cos(angle + Mathf.PI / 2f) * 0.2f * scale;
				float p1y = Mathf.Sin(angle + Mathf.PI / 2f) * 0.2f * scale;
				float p2x = Mathf.Cos(angle + Mathf.PI) * 0.2f * scale;
				float p2y = Mathf.Sin(angle + Mathf.PI) * 0.2f * scale;
				float p3x = Mathf.Cos(angle + Mathf.PI * 1.5f) * 0.2f * scale;
				float p3y = Mathf.Sin(angle + Mathf.PI * 1.5f) * 0.2f * scale;

				MeshUtil.AddCircle(metaMesh, new Vector2(p0x, p0y) + content.Position, scale * 0.18f, TracingValues.Painters.GardenPainter.ColorFlower, 12);
				MeshUtil.AddCircle(metaMesh, new Vector2(p1x, p1y) + content.Position, scale * 0.18f, TracingValues.Painters.GardenPainter.ColorFlower, 12);
				MeshUtil.AddCircle(metaMesh, new Vector2(p2x, p2y) + content.Position, scale * 0.18f, TracingValues.Painters.GardenPainter.ColorFlower, 12);
				MeshUtil.AddCircle(metaMesh, new Vector2(p3x, p3y) + content.Position, scale * 0.18f, TracingValues.Painters.GardenPainter.ColorFlower, 12);

				MeshUtil.AddCircle(metaMesh, content.Position, scale * 0.15f, TracingValues.Painters.GardenPainter.ColorFlowerCenter, 12);
			}
		}

		/// <summary>
		/// Values fixed when an item is spawned, shared by all three item kinds.
		/// </summary>
		private class AnimationContent
		{
			public AnimationContent(float startTime, Vector2 position, float startAngle, float scale)
			{
				StartTime = startTime;
				Position = position;
				StartAngle = startAngle;
				Scale = scale;
			}

			public float StartTime { get; private set; }

			public Vector2 Position { get; private set; }

			public float StartAngle { get; private set; }

			public float Scale { get; private set; }
		}
	}
}
