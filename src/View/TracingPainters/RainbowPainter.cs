/*
 * Draws five colored stripes centred on a spline, with clusters of circles at both endpoints. For
 * two seconds after animation starts, it overlays a recolored copy on a second mesh. UpdateView
 * fills a six-column offset grid and draws the stripes and end clusters into the main mesh.
 * UpdateAnimation records the time of its first call and rebuilds the overlay each frame, using
 * colors from ProccessBurst and a front that sweeps along the stripes during the first second.
 * After two seconds the overlay is no longer rebuilt.
 */
using UnityEngine;
using Velterel.View.Utils;
using Velterel.View.TracingManagers;
using Velterel.View.TracingConstants;
using Velterel.View.TracingUtils;

namespace Velterel.View.TracingPainters
{
	public partial class RainbowPainter : ISplinePainter
	{
			private SplineCalculator _splineCalculator;

			private Mesh 	_mesh;
			private Mesh 	_meshAnimated;

			/// <summary>
			/// Six columns per sample bound the five stripes, one per entry in _baseColors.
			/// </summary>
			private Vector2[,] 	_basePoints;

			private Color[] _baseColors = { TracingValues.Painters.RainbowPainter.ColorRed, TracingValues.Painters.RainbowPainter.ColorOrange, TracingValues.Painters.RainbowPainter.ColorGreen, TracingValues.Painters.RainbowPainter.ColorBlue, TracingValues.Painters.RainbowPainter.ColorViolet };

			private bool _animationStarted;
			public float _animationStartTime;


			public RainbowPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
			{
					_splineCalculator = splineCalculator;

					_mesh = mesh;
					_meshAnimated = meshAnimated;

					_basePoints = new Vector2[1 + (int)(1/TracingValues.Painters.RainbowPainter.TimeStep), 6];
			}

			void ISplinePainter.UpdateView()
			{
					_mesh.Clear();

					var metaMesh = new MeshUtil.MetaMesh();

					UpdateBasePoints();

					UpdateBaseView(metaMesh);

					if (_splineCalculator.NumPoints > 1)
					{
							AddClouds(metaMesh);
					}

					MeshUtil.ApplyFor(_mesh, metaMesh);
			}

			void ISplinePainter.UpdateAnimation()
			{
					ProcessAnimation();
			}

			private void UpdateBasePoints()
			{
					var i = 0;
					var time = 0f;

					while (time <= 1f)
					{
							for (var j = 0; j < 6; ++j)
							{
									// Offsets are 2.5, 1.5, 0.5, −0.5, −1.5 and −2.5 times
									// StripesThick, giving a total width of 5·StripesThick centred
									// on the spline and not narrowed at the ends.
									_basePoints[i, j] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.RainbowPainter.StripesThick * (2.5f - 1 * j));
							}

							++i;
							time += TracingValues.Painters.RainbowPainter.TimeStep;
					}
			}

			private void UpdateBaseView(MeshUtil.MetaMesh metaMesh)
			{
					PainterUtil.UpdateBaseView(metaMesh, _basePoints, _baseColors, null);
			}

			private void AddClouds(MeshUtil.MetaMesh metaMesh)
			{
					// Clusters sit at the first and last stored point, oriented by that point's
					// tangent and normal.
					var lastIndex = _splineCalculator.NumPoints - 1;

					AddCloud(metaMesh, _splineCalculator.GetPointAt(0), _splineCalculator.GetTangentAt(0), _splineCalculator.GetNormalAt(0));
					AddCloud(metaMesh, _splineCalculator.GetPointAt(lastIndex), _splineCalculator.GetTangentAt(lastIndex), _splineCalculator.GetNormalAt(lastIndex));
			}

			private void AddCloud(MeshUtil.MetaMesh metaMesh, Vector2 start, Vector2 tangent, Vector2 normal)
			{
					// Cyan circles are added first, shifted slightly further along the tangent,
					// and then the white ones.
					MeshUtil.AddCircle(metaMesh, start - normal * 0.4f + tangent * 0.2f, 0.4f, TracingValues.Painters.RainbowPainter.ColorCyan, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.1f + tangent * 0.2f, 0.3f, TracingValues.Painters.RainbowPainter.ColorCyan, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.5f + tangent * 0.2f, 0.3f, TracingValues.Painters.RainbowPainter.ColorCyan, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.55f - tangent * 0.1f, 0.3f, TracingValues.Painters.RainbowPainter.ColorCyan, 12);

					MeshUtil.AddCircle(metaMesh, start - normal * 0.4f + tangent * 0.1f, 0.4f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.1f + tangent * 0.1f, 0.3f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.5f + tangent * 0.1f, 0.3f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
					MeshUtil.AddCircle(metaMesh, start - normal * 0.3f - tangent * 0.2f, 0.3f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.1f - tangent * 0.1f, 0.4f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
					MeshUtil.AddCircle(metaMesh, start + normal * 0.5f - tangent * 0.2f, 0.3f, TracingValues.Painters.RainbowPainter.ColorWhite, 12);
			}

			private void ProcessAnimation()
			{
				ProcessAnimationStartState();

				// Seconds since the first UpdateAnimation; once this reaches 2 nothing is rebuilt
				// and the overlay keeps its last frame.
				var time = Time.time - _animationStartTime;

				if (time < 2f)
				{
						_meshAnimated.Clear();

						var meshAnimated = new MeshUtil.MetaMesh();

						Color baseLerpColor = new Color(1, 1, 1);
						Color additiveColor = new Color(0, 0, 0);

						// size is the number of segments between rows, and end is the segment the
						// sweep has reached; for example, 20 segments at 0.5 s gives end 10.
						var size = _basePoints.GetLength(0) - 1;
						var end = (int)(size * time);

						// ProccessBurst overwrites both colors from the elapsed time, so the
						// initial values above are never used.
						ProccessBurst(time, out baseLerpColor, out additiveColor);

						for (var i = 0; i < size; ++i)
						{
								// During the first second, segments past end get a white
								// multiplier, showing plain base colors plus the additive term;
								// because i only grows, the multiplier stays white for the rest of
								// the loop. From 1 s on, every segment uses the burst color.
								if (time < 1f && i > end)
								{
										baseLerpColor = Color.white;
								}

								var points = _basePoints;

								for (var j = 0; j < points.GetLength(1) - 1; ++j)
								{
										// Each quad joins columns j and j+1 across rows i and i+1;
										// its color is baseLerpColor times the base color per
										// channel plus additiveColor, so white and black leave the
										// stripe color unchanged.
										MeshUtil.AddTetragon(
												meshAnimated,
												points[i, j + 1],
												points[i, j],
												points[i + 1, j],
												points[i + 1, j + 1],
												baseLerpColor * _baseColors[j] + additiveColor);
								}
						}

						// The end clusters are drawn into the overlay as well, so each animated
						// frame includes them.
						if (_splineCalculator.NumPoints > 1)
						{
								AddClouds(meshAnimated);
						}

						MeshUtil.ApplyFor(_meshAnimated, meshAnimated);
				}
		}

			private void ProcessAnimationStartState()
			{
				if (!_animationStarted)
				{
					_animationStartTime = Time.time;

					_animationStarted = true;
				}
			}
	}
}
