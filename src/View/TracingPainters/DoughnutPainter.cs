/*
 * Turns the points of a SplineCalculator into a static stroke mesh. After each successful
 * sub-guide it also adds short animated line particles, drawn into a second mesh. UpdateView
 * rebuilds the static mesh: it samples six offset curves at each time step, and PainterUtil then
 * builds bands from those rows. PainterUtil calls back for each row so that shine strips can
 * follow a sine-shifted middle edge. ReactOnSubGuideSuccess plays a sound and queues powders only
 * for the stretch traced since the previous success. UpdateAnimation redraws every queued powder
 * from scratch each frame.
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
	public class DoughnutPainter : ISplinePainter
	{
		private SplineCalculator _splineCalculator;
		/// <summary>
		/// _mesh holds the stroke that UpdateView rebuilds, and _meshAnimated holds the powders
		/// that ProcessAnimation rebuilds. UpdateView also clears the animated mesh, which stays
		/// empty until the next UpdateAnimation.
		/// </summary>
		private Mesh _mesh;
		private Mesh _meshAnimated;

		/// <summary>
		/// Holds one row per time step and one column per offset curve. Column 0 lies at +HalfThick
		/// and column 5 at -HalfThick; between them are the wavy middle edges and the lines shifted
		/// by SecondThick.
		/// </summary>
		private Vector2[,] _basePoints;
		/// <summary>
		/// Five colors, one fewer than the six point columns, passed to PainterUtil.UpdateBaseView
		/// together with those rows.
		/// </summary>
		private Color[] _baseColors = new Color[]
		{
			TracingValues.Painters.DoughnutPainter.ColorBase,
			TracingValues.Painters.DoughnutPainter.ColorMiddleBase,
			TracingValues.Painters.DoughnutPainter.ColorMiddleSecond,
			TracingValues.Painters.DoughnutPainter.ColorBase,
			TracingValues.Painters.DoughnutPainter.ColorSecond
		};
		/// <summary>
		/// Spline times for the end lengths. UpdateBasePoints sets them and OnBaseViewUpdatedAt
		/// reads them again, so they must be computed before UpdateBaseView runs.
		/// </summary>
		private float _endsTime0;
		private float _endsTime1;
		private float _endsTime2;
		private List<float> _shinesStartsTimes = new List<float>();
		private List<float> _shinesEndsTimes = new List<float>();
		/// <summary>
		/// Powders are only ever added. Each one stays in the list and keeps being redrawn in its
		/// final pose.
		/// </summary>
		private List<Powder> _powders = new List<Powder>();

		/// <summary>
		/// Index of the last spline point already covered by particles. Each success covers the
		/// span from here to the current last point.
		/// </summary>
		private int _lastSubGuideSuccessPoint = 0;
		private MeshUtil.MetaMesh _metaMesh;

		public DoughnutPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
		{
			_splineCalculator = splineCalculator;
			_mesh = mesh;
			_meshAnimated = meshAnimated;

			// One row per TimeStep across [0, 1], plus one for t = 0. For example, a step of 0.25
			// gives 5 rows.
			_basePoints = new Vector2[1 + (int)(1f / TracingValues.Painters.DoughnutPainter.TimeStep), 6];
		}

		void ISplinePainter.UpdateView()
		{
			_mesh.Clear();
			_meshAnimated.Clear();
			_metaMesh = new MeshUtil.MetaMesh();

			// With fewer than two points an empty MetaMesh is applied, so the stroke disappears.
			if (_splineCalculator.NumPoints > 1)
			{
				UpdateBasePoints();
				// Shine times are refreshed before UpdateBaseView because its per-row callback
				// reads them.
				PainterUtil.RecalculateShinesTimes(_splineCalculator,
													TracingValues.Painters.DoughnutPainter.TimeStep,
													0.5f,
													_shinesStartsTimes,
													_shinesEndsTimes);
				UpdateBaseView();
			}

			MeshUtil.ApplyFor(_mesh, _metaMesh);
		}

		void ISplinePainter.UpdateAnimation()
		{
			ProcessAnimation();
		}

		public void ReactOnSubGuideSuccess()
		{
			SoundService.PlaySound(
				string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Doughnut.ToString().ToLower()),
				SoundService.SoundType.SFX, priority: 2);

			// Stays true until a success moves the marker past point 0. It trims the first
			// sub-interval in AddAnimationContent.
			bool needFlashes = _lastSubGuideSuccessPoint == 0;

			// Converts the marker to spline time. With 21 points and the marker at 10, t0 = 10/20
			// = 0.5, and ten intervals up to t = 1 get particles. With one point or none, t0 is 0
			// and the count is zero or negative, so nothing is added.
			float t0 = _splineCalculator.NumPoints > 1 ? _lastSubGuideSuccessPoint * 1f / (_splineCalculator.NumPoints - 1) : 0f;
			AddAnimationContent(t0, 1f, _splineCalculator.NumPoints - 1 - _lastSubGuideSuccessPoint, needFlashes);

			_lastSubGuideSuccessPoint = _splineCalculator.NumPoints - 1;
		}

		private void UpdateBasePoints()
		{
			_endsTime0 = _splineCalculator.GetTimeFor(TracingValues.Painters.DoughnutPainter.EndsLength);
			_endsTime1 = _splineCalculator.GetTimeFor(TracingValues.Painters.DoughnutPainter.EndsSecondStart);
			_endsTime2 = _splineCalculator.GetTimeFor(TracingValues.Painters.DoughnutPainter.EndsSecondStart + TracingValues.Painters.DoughnutPainter.EndsSecondLength);

			int index = 0;
			float t = 0f;
			while (t <= 1f)
			{
				// Ends
				float endsFactor0 = PainterUtil.CalculateEndsFactor(t, _endsTime0, 0f);
				// endsFactor0 uses the span from 0 to _endsTime0 and scales columns 0, 4 and 5.
				// endsFactor1 uses the span from _endsTime1 to _endsTime2 and scales columns 1 to
				// 3.
				float endsFactor1 = PainterUtil.CalculateEndsFactor(t, _endsTime2, _endsTime1);

				// The wave is fed GetLengthFor(t) rather than t, so its period MiddleBorderPeriod
				// is measured along the spline.
				float borderMoved = GetMiddleInNormal(_splineCalculator.GetLengthFor(t));
				_basePoints[index, 0] = _splineCalculator.GetSplinePoint(t, TracingValues.Painters.DoughnutPainter.HalfThick * endsFactor0);
				// Columns 1 and 3 move apart by the same amount, so before the ends factor the
				// middle band is 2 × (MiddleHalfThick + borderMoved) wide. It is wider where the
				// sine is positive and narrower where it is negative. Columns 2 and 4 sit
				// SecondThick inward from columns 3 and 5.
				_basePoints[index, 1] = _splineCalculator.GetSplinePoint(t, (TracingValues.Painters.DoughnutPainter.MiddleHalfThick + borderMoved) * endsFactor1);
				_basePoints[index, 2] = _splineCalculator.GetSplinePoint(t, (-TracingValues.Painters.DoughnutPainter.MiddleHalfThick - borderMoved + TracingValues.Painters.DoughnutPainter.SecondThick) * endsFactor1);
				_basePoints[index, 3] = _splineCalculator.GetSplinePoint(t, (-TracingValues.Painters.DoughnutPainter.MiddleHalfThick - borderMoved) * endsFactor1);
				_basePoints[index, 4] = _splineCalculator.GetSplinePoint(t, (-TracingValues.Painters.DoughnutPainter.HalfThick + TracingValues.Painters.DoughnutPainter.SecondThick) * endsFactor0);
				_basePoints[index, 5] = _splineCalculator.GetSplinePoint(t, -TracingValues.Painters.DoughnutPainter.HalfThick * endsFactor0);

				++index;
				t += TracingValues.Painters.DoughnutPainter.TimeStep;
			}
		}

		/// <summary>
		/// x = MiddleBorderPeriod / 4 gives +MiddleBorderHeight, half a period gives 0, and three
		/// quarters gives -MiddleBorderHeight.
		/// </summary>
		private float GetMiddleInNormal(float x)
		{
			float arg = 2 * Mathf.PI * x / TracingValues.Painters.DoughnutPainter.MiddleBorderPeriod;
			return TracingValues.Painters.DoughnutPainter.MiddleBorderHeight * Mathf.Sin(arg);
		}

		private void UpdateBaseView()
		{
			PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
		}

		/// <summary>
		/// Maps the row index back to t = index / (rows - 1); for example, row 2 of 5 gives t =
		/// 0.5. It recomputes the same wave offset so the shines track the middle edge.
		/// </summary>
		private void OnBaseViewUpdatedAt(int index)
		{
			// Shines
			float t = index * 1f / (_basePoints.GetLength(0) - 1);
			float borderMoved = GetMiddleInNormal(_splineCalculator.GetLengthFor(t));
			PainterUtil.AddShinesAt(_basePoints,
									index,
									_shinesStartsTimes,
									_shinesEndsTimes,
									_splineCalculator,
									_metaMesh,
									_endsTime2,
									_endsTime1,
									TracingValues.Painters.DoughnutPainter.TimeStep,
									TracingValues.Painters.DoughnutPainter.ShineInNormal + borderMoved,
									TracingValues.Painters.DoughnutPainter.ColorShine,
									TracingValues.Painters.DoughnutPainter.ShineHalfThick,
									1f);
		}

		private void AddAnimationContent(float t0, float t1, int numPoints, bool isFirst)
		{
			// Each traced point gets an equal slice of [t0, t1]. With zero points the loop is
			// skipped.
			float intervalLength = numPoints > 0 ? (t1 - t0) / numPoints : 0f;
			for (int i = 0; i < numPoints; ++i)
			{
				float startTime;
				Vector2 pos;
				float angle;
				Color color;

				// On a first success the first slice starts half a slice in, and on every call the
				// last slice stops half a slice early. For example, four points over [0, 1] give
				// slices of 0.25, so the first is [0.125, 0.25] and the last is [0.75, 0.875].
				float subT0 = t0 + intervalLength * (isFirst && i == 0 ? 0.5f : i);
				float subT1 = t0 + intervalLength * (i + 1 == numPoints ? i + 0.5f : i + 1);
				for (int j = 0; j < 10; ++j)
				{
					GenerateContentValues(t0, t1, subT0, subT1, out startTime, out pos, out angle, out color);
					_powders.Add(new Powder(startTime, pos, angle, color));
				}
			}
		}

		private void GenerateContentValues(float t0, float t1, float subT0, float subT1, out float startTime, out Vector2 pos, out float angle, out Color color)
		{
			float t = Random.Range(subT0, subT1);

			// The delay grows from 0 at t0 to 0.5 s at t1, so the powders appear in order along
			// the new stretch.
			float timeDelay = 0.5f * Mathf.InverseLerp(t0, t1, t);

			var posInNormal = Random.Range(-0.3f, 0.3f);

			startTime = Time.time + timeDelay;
			pos = _splineCalculator.GetSplinePoint(t, posInNormal);
			// Half a turn is enough, because a line through its centre looks the same after
			// turning by π.
			angle = Random.Range(0f, Mathf.PI);
			// The integer Random.Range excludes its upper bound, so every color index drawn is
			// valid.
			color = TracingValues.Painters.DoughnutPainter.ColorsPowders[Random.Range(0, TracingValues.Painters.DoughnutPainter.ColorsPowders.Length)];
		}

		private void ProcessAnimation()
		{
			_meshAnimated.Clear();

			var metaMesh = new MeshUtil.MetaMesh();
			_powders.ForEach((ac) => AddPowder(metaMesh, ac));

			MeshUtil.ApplyFor(_meshAnimated, metaMesh);
		}

		private void AddPowder(MeshUtil.MetaMesh metaMesh, Powder powder)
		{
			// A powder still waiting out its delay is not drawn.
			float time = Time.time - powder.StartTime;
			if (time > 0f)
			{
				const float totalTime = 0.25f + 0.125f;

				// After 0.375 s the time is held, so the powder stays at angle StartAngle + π/4,
				// scale 1, with no height offset.
				time = time < totalTime ? time : totalTime;

				// Over the first 0.25 s the line turns by up to π/4 and grows to 4.5 × 0.25 =
				// 1.125 × PowderLength per side. It then shrinks back to 1.0 by 0.375 s.
				float angle = powder.StartAngle + Mathf.PI * (time < 0.25f ? time : 0.25f);
				float scaleIn = time < 0.25f ? time * 4.5f : 1.375f - time;

				// The height offset falls from 8 at time 0 to 0 at 0.25 s. For example, at 0.125 s
				// it is 8 × 4 × 0.125 = 4, so the powder drops into place.
				float prepareTime = 0.25f - time;
				prepareTime = prepareTime > 0f ? 4f * prepareTime : 0f;
				float heightPrepared = 8f * prepareTime;

				// The two ends lie opposite each other about Position, so the line is 2 ×
				// PowderLength × scaleIn long.
				float axis0X = Mathf.Cos(angle) * TracingValues.Painters.DoughnutPainter.PowderLength * scaleIn;
				float axis0Y = Mathf.Sin(angle) * TracingValues.Painters.DoughnutPainter.PowderLength * scaleIn + heightPrepared;
				float axis1X = Mathf.Cos(angle + Mathf.PI) * TracingValues.Painters.DoughnutPainter.PowderLength * scaleIn;
				float axis1Y = Mathf.Sin(angle + Mathf.PI) * TracingValues.Painters.DoughnutPainter.PowderLength * scaleIn + heightPrepared;


				MeshUtil.AddLine(metaMesh,
								 powder.Position + new Vector2(axis0X, axis0Y),
								 powder.Position + new Vector2(axis1X, axis1Y),
								 TracingValues.Painters.DoughnutPainter.PowderThick,
								 powder.Color,
								 true,
								 6);
			}
		}

		/// <summary>
		/// Values fixed when the powder is spawned.
		/// </summary>
		private class Powder
		{
			public Powder(float startTime, Vector2 position, float startAngle, Color color)
			{
				StartTime = startTime;
				Position = position;
				StartAngle = startAngle;
				Color = color;
			}

			public float StartTime { get; private set; }

			public Vector2 Position { get; private set; }

			public float StartAngle { get; private set; }

			public Color Color { get; private set; }
		}
	}
}
