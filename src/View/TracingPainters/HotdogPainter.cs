/*
 * Draws a layered band along a spline. The main mesh gets three offset strips, shine highlights
 * and two X-shaped crosses, and a second mesh carries a sine-wave line whose phase can drift over
 * time. UpdateView resamples the spline into a grid of offset points and refreshes the shine time
 * ranges. It then hands the grid to PainterUtil, which calls back per row index so shines are
 * added during the strip pass. Crosses and the wave are only added when the spline has more than
 * one point, and UpdateAnimation rebuilds just the wave mesh.
 */
using UnityEngine;
using System.Collections.Generic;
using Velterel.View.Utils;
using Velterel.View.TracingManagers;
using Velterel.View.TracingConstants;
using Velterel.View.TracingUtils;

namespace Velterel.View.TracingPainters {

	public class HotdogPainter : ISplinePainter
	{
			private SplineCalculator _splineCalculator;

			private Mesh 	_mesh;
			private Mesh 	_meshAnimated;

			/// <summary>
			/// One row per spline sample (time 0, TimeStep, 2·TimeStep, … up to 1) and four columns
			/// of side offsets; the three gaps between neighbouring columns match the three entries
			/// of _baseColors.
			/// </summary>
			private Vector2[,] 		_basePoints;

			private Color[] _baseColors = { TracingValues.Painters.HotdogPainter.ColorOrange, TracingValues.Painters.HotdogPainter.ColorDarkOrange, TracingValues.Painters.HotdogPainter.ColorShadow };

			private MeshUtil.MetaMesh 		_metaMesh;
			/// <summary>
			/// Time ranges filled by PainterUtil.RecalculateShinesTimes on each UpdateView and read
			/// by the per-index shine callback.
			/// </summary>
			private List<float>				_shinesStartsTimes 		= new List<float>();
			private List<float>				_shinesEndsTimes 			= new List<float>();

			public HotdogPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
			{
					_splineCalculator = splineCalculator;

					_mesh = mesh;
					_meshAnimated = meshAnimated;

					// Row count is one plus the truncated step count, so a TimeStep of 0.05 gives
					// 1 + 20 = 21 rows.
					_basePoints = new Vector2[1 + (int)(1/TracingValues.Painters.HotdogPainter.TimeStep), 4];
			}

			void ISplinePainter.UpdateView()
			{
				var endsTime = _splineCalculator.GetTimeFor(TracingValues.Painters.HotdogPainter.EndsLength);

				_mesh.Clear();
				_meshAnimated.Clear();

				_metaMesh = new MeshUtil.MetaMesh();

				UpdateBasePoints(endsTime);

				// Must run before UpdateBaseView, because OnBaseViewUpdatedAt reads these lists
				// while the strips are being built.
				PainterUtil.RecalculateShinesTimes(_splineCalculator, TracingValues.Painters.HotdogPainter.TimeStep, 0.3f, _shinesStartsTimes, _shinesEndsTimes);

				UpdateBaseView();

				// Crosses and the wave need at least two points; otherwise the animated mesh stays
				// empty after the Clear above until UpdateAnimation redraws it.
				if (_splineCalculator.NumPoints > 1)
				{
					AddCrosses();

					// false keeps the wave at its rest phase; only UpdateAnimation shifts it with
					// Time.time.
					UpdateMustard(false);
				}

				MeshUtil.ApplyFor(_mesh, _metaMesh);
			}

			void ISplinePainter.UpdateAnimation()
			{
				UpdateMustard(true);
			}

			private void UpdateBasePoints(float endsTime)
			{
					var i = 0;
					var time = 0f;

					while (time <= 1f)
					{
							// endsFactor scales every offset below, so the band's width near the
							// ends follows the factor PainterUtil derives from endsTime.
							var endsFactor = PainterUtil.CalculateEndsFactor(time, endsTime, 0f);

							// Columns, from one side across: +OrangeThickHalf, −OrangeThickHalf,
							// then a further DarkOrangeThick beyond that; column 3 is column 2
							// moved by the fixed ShadowOffset, which endsFactor does not scale.
							_basePoints[i, 0] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.HotdogPainter.OrangeThickHalf * endsFactor);
							_basePoints[i, 1] = _splineCalculator.GetSplinePoint(time, - TracingValues.Painters.HotdogPainter.OrangeThickHalf * endsFactor);
							_basePoints[i, 2] = _splineCalculator.GetSplinePoint(time, (- TracingValues.Painters.HotdogPainter.OrangeThickHalf - TracingValues.Painters.HotdogPainter.DarkOrangeThick) * endsFactor);
							_basePoints[i, 3] = 	_basePoints[i, 2] + TracingValues.Painters.HotdogPainter.ShadowOffset;

							++i;
							time += TracingValues.Painters.HotdogPainter.TimeStep;
					}
			}

			private void UpdateBaseView()
			{
					PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
			}

			/// <summary>
			/// Called by PainterUtil.UpdateBaseView with a row index; endsTime is recomputed here
			/// because UpdateView holds it only in a local.
			/// </summary>
			private void OnBaseViewUpdatedAt(int index)
			{
				var endsTime = _splineCalculator.GetTimeFor(TracingValues.Painters.HotdogPainter.EndsLength);

				PainterUtil.AddShinesAt(
							_basePoints,
							index,
							_shinesStartsTimes,
							_shinesEndsTimes,
							_splineCalculator,
							_metaMesh,
							endsTime,
							0f,
							TracingValues.Painters.HotdogPainter.TimeStep,
							TracingValues.Painters.HotdogPainter.ShineInNormal,
				 		  TracingValues.Painters.HotdogPainter.ColorShine,
							TracingValues.Painters.HotdogPainter.ShineHalfThick,
							1f);
			}

			private void AddCrosses()
			{
					AddCross(_metaMesh, _splineCalculator.GetTimeFor(TracingValues.Painters.HotdogPainter.CrossPosition));
					AddCross(_metaMesh, _splineCalculator.GetTimeForReverse(TracingValues.Painters.HotdogPainter.CrossPosition));
			}

			private void AddCross(MeshUtil.MetaMesh metaMesh, float time)
			{
					var middle = _splineCalculator.GetSplinePoint(time, 0);
					// A forward difference over 0.01 of spline time gives the direction, and the
					// normal is that direction turned 90° counter-clockwise.
					var tangent = (_splineCalculator.GetSplinePoint(time + 0.01f, 0) - middle).normalized;
					var normal = new Vector2(-tangent.y, tangent.x);
					// p1–p2 and p3–p4 are the two diagonals of a rectangle spanning CrossHalf.y
					// along the spline and CrossHalf.x across it, so the two lines form an X; the
					// whole X is moved half a DarkOrangeThick toward the negative-normal side.
					var p1 = middle + tangent * TracingValues.Painters.HotdogPainter.CrossHalf.y - normal * TracingValues.Painters.HotdogPainter.CrossHalf.x - normal * TracingValues.Painters.HotdogPainter.DarkOrangeThick / 2;
					var p2 = middle - tangent * TracingValues.Painters.HotdogPainter.CrossHalf.y + normal * TracingValues.Painters.HotdogPainter.CrossHalf.x - normal * TracingValues.Painters.HotdogPainter.DarkOrangeThick / 2;
					var p3 = middle - tangent * TracingValues.Painters.HotdogPainter.CrossHalf.y - normal * TracingValues.Painters.HotdogPainter.CrossHalf.x - normal * TracingValues.Painters.HotdogPainter.DarkOrangeThick / 2;
					var p4 = middle + tangent * TracingValues.Painters.HotdogPainter.CrossHalf.y + normal * TracingValues.Painters.HotdogPainter.CrossHalf.x - normal * TracingValues.Painters.HotdogPainter.DarkOrangeThick / 2;

					MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, p1, p2, TracingValues.Painters.HotdogPainter.CrossThick, TracingValues.Painters.HotdogPainter.ColorDarkOrange, true, 10);
					MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, p3, p4, TracingValues.Painters.HotdogPainter.CrossThick, TracingValues.Painters.HotdogPainter.ColorDarkOrange, true, 10);
			}

			private void UpdateMustard(bool isAnimated)
			{
					var totalLength = _splineCalculator.GetTotalLength();
					var p1Time = _splineCalculator.GetTimeFor(TracingValues.Painters.HotdogPainter.MustardPosition);
					var p2Time = _splineCalculator.GetTimeForReverse(TracingValues.Painters.HotdogPainter.MustardPosition);
					// Converts the wave period from length into spline time, treating time as
					// proportional to length: MustardPeriod 2 on a spline of length 20 gives 0.1,
					// so there is one full wave per tenth of the spline.
					var timePeriod = TracingValues.Painters.HotdogPainter.MustardPeriod / totalLength;

					_meshAnimated.Clear();

					var metaMeshAnimated = new MeshUtil.MetaMesh();

					// The wave runs from MustardPosition after the start to MustardPosition before
					// the end, and the lambda supplies each sample's sideways offset.
					PainterUtil.AddCustomPath(
							_splineCalculator,
							metaMeshAnimated,
							0,
							TracingValues.Painters.HotdogPainter.TimeStep,
							p1Time,
							p2Time,
							TracingValues.Painters.HotdogPainter.ColorLightOrange ,
							TracingValues.Painters.HotdogPainter.MustardHalfThick,
							t => { return GetMustardInNormal(t, timePeriod, isAnimated); });

					MeshUtil.ApplyFor(_meshAnimated, metaMeshAnimated);
			}

			private float GetMustardInNormal(float time, float timePeriod, bool isAnimated)
			{
					// Example: time 0.025 with timePeriod 0.1 gives an angle of π/2, which is the
					// crest at MustardHeight.
					var angle = time * 2 * Mathf.PI / timePeriod;

					// Subtracting a growing term moves each crest toward larger time, so the wave
					// travels toward the spline's end.
					if (isAnimated) angle -= TracingValues.Painters.HotdogPainter.MustardAnimationSpeed * Time.time;

					return TracingValues.Painters.HotdogPainter.MustardHeight * Mathf.Sin(angle);
			}
	}

}
