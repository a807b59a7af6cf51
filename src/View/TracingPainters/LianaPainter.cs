/*
 * Draws a two-tone stem along a spline with randomly placed leaves that sway once animation
 * begins. The leaf layout is generated once in the constructor. Each UpdateView maps every leaf's
 * distance to a spline time and direction, rebuilds the offset grid, and writes leaves and stem
 * strips into one mesh. UpdateAnimation plays a sound on its first call and records that moment.
 * From then on it rebuilds the same mesh with each leaf's angle oscillating over the elapsed time,
 * reusing the grid and leaf data from the latest UpdateView.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Velterel.Service;
using Velterel.View.Utils;
using Velterel.View.TracingManagers;
using Velterel.View.TracingConstants;
using Velterel.View.TracingUtils;

namespace Velterel.View.TracingPainters
{

	public class LianaPainter : ISplinePainter
	{
			/// <summary>
			/// X is a distance along the spline fed to GetTimeFor, Rotation is in degrees and Speed
			/// scales the sway rate (0 keeps the leaf still); Time, Tangent and Normal are
			/// refreshed on every UpdateView.
			/// </summary>
			public class Leaf
			{
					public Leaf(float x, float rotation, float speed)
					{
							X = x;
							Rotation = rotation;
							Speed = speed;
					}

					public float X { get; private set; }
					public float Rotation { get; private set; }
					public float Speed { get; private set; }
					public float Time { get; set; }
					public Vector2 Tangent { get; set; }
					public Vector2 Normal { get; set; }
			}

			private SplineCalculator _splineCalculator;

			private Mesh 					_mesh;
			private Mesh 					_meshAnimated;

			/// <summary>
			/// Three columns per sample: the two outer edges at ±BaseHalf and an inner line
			/// SecondThick in from the negative edge, giving two strips for the two base colors.
			/// </summary>
			private Vector2[,] 		_basePoints;
			private float 				_endsTime;

			private Color[] 	_baseColors = { TracingValues.Painters.LianaPainter.ColorBase, TracingValues.Painters.LianaPainter.ColorSecond };

			private List<Leaf> 	_leafs = new List<Leaf>();

			private MeshUtil.MetaMesh 	_metaMesh;

			private bool			_animationStarted;
			private float 		_animationStartTime;
			/// <summary>
			/// Seconds since the first UpdateAnimation; it stays 0 before that, so UpdateView draws
			/// every leaf at Rotation − 8°.
			/// </summary>
			private float 		_animationTime;

			public LianaPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
			{
					_splineCalculator = splineCalculator;

					_mesh = mesh;
					_meshAnimated = meshAnimated;

					_basePoints = new Vector2[1 + (int)(1/TracingValues.Painters.LianaPainter.TimeStep), 3];

					// Leaves are random but generated only here, so one painter keeps the same
					// layout across redraws.
					GenerateLeafs();
			}

			void ISplinePainter.UpdateView()
			{
					_endsTime = _splineCalculator.GetTimeFor(TracingValues.Painters.LianaPainter.EndsLength);

					_mesh.Clear();

					_metaMesh = new MeshUtil.MetaMesh();

					// Leaf values must be refreshed before AddLeafs, which reads Time, Tangent and
					// Normal.
					RecalulateLeafsValues();

					UpdateBasePoints();

					AddLeafs();

					UpdateBaseView();

					MeshUtil.ApplyFor(_mesh, _metaMesh);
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
							var endsFactor = PainterUtil.CalculateEndsFactor(time, _endsTime, 0f);

							_basePoints[i, 0] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.LianaPainter.BaseHalf * endsFactor);
							_basePoints[i, 1] = _splineCalculator.GetSplinePoint(time, (- TracingValues.Painters.LianaPainter.BaseHalf + TracingValues.Painters.LianaPainter.SecondThick) * endsFactor);
							_basePoints[i, 2] = _splineCalculator.GetSplinePoint(time, - TracingValues.Painters.LianaPainter.BaseHalf * endsFactor);

							++i;
							time += TracingValues.Painters.LianaPainter.TimeStep;
					}
			}

			private void UpdateBaseView()
			{
					PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, null);
			}

			private void GenerateLeafs()
			{
					// Two groups of leaves, with rotations near 0° and near 180°; a second leaf at
					// the same spot is turned by the given delta range from the first.
					GenerateLeafsFor(-15f, 55f, -30f, -20f);
					GenerateLeafsFor(125f, 195f, 20f, 30f);
			}

			private void GenerateLeafsFor(float minAngle, float maxAngle, float minDeltaAngle, float maxDeltaAngle)
			{
					// Positions start at distance 1 and advance by 0.8–1 while below 25, which
					// gives 24 to 30 spots per group, each with one or two leaves.
					for (var x = 1f; x < 25f; x += UnityEngine.Random.Range(0.8f, 1f))
					{
							var numLeafs = UnityEngine.Random.value > 0.5f ? 2 : 1;
							var rotation = UnityEngine.Random.Range(minAngle, maxAngle);

							for (var index = 0; index < numLeafs; ++index)
							{
									var leafRotation 	= rotation + index * UnityEngine.Random.Range(minDeltaAngle, maxDeltaAngle);
									// About half the leaves get speed 0 and never sway.
									var speed 				= UnityEngine.Random.value > 0.5f ? 0f : UnityEngine.Random.Range(4f, 5f);

									var leaf = new Leaf(x, leafRotation, speed);

									_leafs.Add(leaf);
							}
					}
			}

			private void RecalulateLeafsValues()
			{
					_leafs.ForEach(leaf =>
					{
							leaf.Time = _splineCalculator.GetTimeFor(leaf.X);
							// The difference points toward the previous sample, so Tangent runs
							// backward along the spline; Normal is that direction turned 90°
							// clockwise.
							leaf.Tangent = (_splineCalculator.GetSplinePoint(leaf.Time - TracingValues.Painters.LianaPainter.TimeStep, 0) - _splineCalculator.GetSplinePoint(leaf.Time, 0)).normalized;
							leaf.Normal = new Vector2(leaf.Tangent.y, -leaf.Tangent.x);
					});
			}

			private void AddLeafs()
			{
					_leafs.ForEach(leaf =>
					{
							// Leaves beyond time 0.99 are not drawn but stay in the list, and can
							// appear again once a later UpdateView maps them lower.
							if (leaf.Time <= 0.99f) AddLeaf(leaf);
					});
			}

			private void AddLeaf(Leaf leaf)
			{
					// PingPong runs 0→1→0, so the angle swings ±8° around Rotation; with Rotation
					// 30 it moves between 22° and 38°.
					var angle 						= leaf.Rotation + (Mathf.PingPong(_animationTime * leaf.Speed, 1f) - 0.5f) * 16;
					var radAngle 					= angle * Mathf.PI / 180;
					// At 0° the leaf points along Normal and at 90° along the backward Tangent;
					// beyond 90° the base shifts to the other side (−0.15) and the two half colors
					// swap.
					var normal 						= leaf.Normal * Mathf.Cos(radAngle) + leaf.Tangent * Mathf.Sin(radAngle);
					var binormal 					= new Vector2(-normal.y, normal.x);
					var endsFactor 				= PainterUtil.CalculateEndsFactor(leaf.Time, _endsTime, 0f);
					var point 						= _splineCalculator.GetSplinePoint(leaf.Time, endsFactor * (angle > 90 ? -0.15f : 0.15f));
					// The leaf is an ellipse with semi-axes LeafHalfWidth along its direction and
					// LeafHalfHeight across it; the centre is one half-width out, so the base
					// point lies on the ellipse and p0 is the far tip.
					var center 						= point + normal * TracingValues.Painters.LianaPainter.LeafHalfWidth;
					var p0 								= center + normal * TracingValues.Painters.LianaPainter.LeafHalfWidth;

					int numTriangles = 10;

					// Triangles fan out from the base point. This loop covers one half of the
					// outline (angles 0 to π) and the next loop the other half (π to 2π), ten
					// triangles each, so the two halves can take different colors.
					for (var i = 1; i <= numTriangles; ++i)
					{
							float upAngle = Mathf.PI * i / numTriangles;

							var p1 = center + normal * TracingValues.Painters.LianaPainter.LeafHalfWidth * Mathf.Cos(upAngle) + binormal * TracingValues.Painters.LianaPainter.LeafHalfHeight * Mathf.Sin(upAngle);

							MeshUtil.AddTriangle(_metaMesh, angle > 90 ? TracingValues.Painters.LianaPainter.ColorLeafSecond : TracingValues.Painters.LianaPainter.ColorLeafFirst, point, p1, p0);

							p0 = p1;
					}

					for (var i = 1; i <= numTriangles; ++i)
					{
							float upAngle = Mathf.PI + Mathf.PI * i / numTriangles;

							var p1 = center + normal * TracingValues.Painters.LianaPainter.LeafHalfWidth * Mathf.Cos(upAngle) + binormal * TracingValues.Painters.LianaPainter.LeafHalfHeight * Mathf.Sin(upAngle);

							MeshUtil.AddTriangle(_metaMesh, angle > 90 ? TracingValues.Painters.LianaPainter.ColorLeafFirst : TracingValues.Painters.LianaPainter.ColorLeafSecond, point, p1, p0);

							p0 = p1;
					}
			}

			private void ProcessAnimation()
			{
				ProcessAnimationStartState();

				// Relies on _basePoints, _endsTime and leaf values from the most recent
				// UpdateView; only the sway angle changes per frame.
				_animationTime = Time.time - _animationStartTime;

				_mesh.Clear();

				_metaMesh = new MeshUtil.MetaMesh();

				AddLeafs();
				UpdateBaseView();

				MeshUtil.ApplyFor(_mesh, _metaMesh);
			}

			private void ProcessAnimationStartState()
			{
				if (!_animationStarted)
				{
					// The sound key is built from the Liana type name in lower case, and the guard
					// above makes it play once per painter.
					SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Liana.ToString().ToLower()), SoundService.SoundType.SFX, 2, false);

					_animationStartTime = Time.time;
					_animationStarted = true;
				}
			}
	}

}
