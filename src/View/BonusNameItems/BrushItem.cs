/*
 * Builds one round brush control: a circle that PaintManager paints with the brush's look, a touch
 * collider on it, a hidden selection ring, and shadow and shine arcs from meshes handed in. Init
 * must run before anything else, because it sets Brush and creates every child, including the ring
 * that Select and Deselect only switch on and off. A touch released on the circle reports this
 * item through OnTouched.
 */
using UnityEngine;
using Velterel.View.Utils;
using Velterel.View.BonusNameVO;
using Velterel.View.BonusNameManagers;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameUtils;
using Velterel.View.Components;
using System;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.BonusNameItems
{
	public class BrushItem : MonoBehaviour
	{
		public BrushVO Brush { get; private set; }
		private PaintManager _paintManager;
		
		private Mesh _meshArcShine;
		private Mesh _meshArcShadow;
		
		private GameObject _selected;
		
		/// <summary>
		/// Starts as an empty delegate, so a touch before any handler is assigned does nothing
		/// instead of failing on null.
		/// </summary>
		public System.Action<BrushItem> OnTouched = (BrushItem brushItem) => {};
		
		public void Init( BrushVO brush, PaintManager paintManager, Mesh meshArcShine, Mesh meshArcShadow )
		{
			this.Brush = brush;
			
			_paintManager = paintManager;
			
			_meshArcShine = meshArcShine;
			_meshArcShadow = meshArcShadow;
			
			// The circle has to exist before Deselect runs, since Deselect reads _selected;
			// calling it first would throw.
			CreateSelectionCircle();
			
			// Hides the ring straight away, so every brush starts unselected.
			Deselect();
			
			CreateBase();
			
			CreateShadow();
			
			CreateShine();
		}
		
		public void Select ()
		{
			_selected.SetActive( true );
		}
		
		public void Deselect ()
		{
			_selected.SetActive( false );
		}

		#region Create
		private void CreateSelectionCircle ()
		{
			_selected = new GameObject( "Selection Circle" );
			_selected.transform.SetParent( this.transform, false );
			_selected.transform.localPosition = new Vector3( 0f, 0f, 0.6f );
			
			// Radius 1.51 / 2 = 0.755 with 32 segments, larger than the 0.635 brush circle, so
			// only its rim shows around the brush.
			Mesh mesh = MeshUtil.CreateCircleMesh( BonusNameValues.Panel.BrushSelectedWidth / 2, 32 );
			
			MeshUtil.ChangeVerticesColor( mesh, BonusNameValues.Panel.ColorSelected );	
			
			MeshUtil.ApplyMeshFor( mesh, _selected, CustomMaterials.OnlyVerticesColorMaterial, false );
		}
		
		private void CreateBase ()
		{
			Mesh mesh = MeshUtil.CreateCircleMesh( BonusNameValues.Panel.BrushWidth / 2, 32 );
			
			// The bounds are read below to size the fill object, so they must match the new
			// vertices first.
			mesh.RecalculateBounds();
			
			// The mask is given a clear colour; the visible brush comes from the fill object that
			// PaintManager paints.
			GameObject basis = BonusNameUtil.CreateMaskObject( mesh, this.transform, "Brush", 0.4f, 0f, Color.clear );
			
			CircleCollider2D collider = basis.AddComponent<CircleCollider2D>();
			// Matches the drawn circle, so touches count on exactly the visible disc.
			collider.radius = BonusNameValues.Panel.BrushWidth / 2;
			
			TouchDispatcher dispatcher = basis.AddComponent<TouchDispatcher>();
			dispatcher.ActivateAdditionalChecking();
			// Fires when the touch is released, unlike Letter, which listens to OnTouched.
			dispatcher.OnTouchUp = BrushTouchedHandler;
			
			Mesh fillMesh;
			BonusNameUtil.CreateFillMeshAndObject( out fillMesh, this.transform, "Brush", 0.3f, 0f, mesh.bounds );
			
			// Factor 1 because the brush item is never rescaled, whereas Letter passes 1 /
			// LetterScale.
			_paintManager.PaintIt( mesh, fillMesh, this.Brush, 1f );
		}
		
		private void CreateShadow ()
		{
			GameObject shadow = new GameObject( "shadow" );
			shadow.transform.SetParent( this.transform, false );
			// With BrushWidth 1.27 the shadow sits at y = 0.635 - 0.35 = 0.285.
			shadow.transform.localPosition = new Vector3( 0f, BonusNameValues.Panel.BrushWidth / 2 - 0.35f, 0f );
			
			MeshUtil.ApplyMeshFor( _meshArcShadow, shadow, CustomMaterials.OnlyVerticesColorMaterial, true );
		}

		private void CreateShine ()
		{
			GameObject shine = new GameObject( "shine" );
			shine.transform.SetParent( this.transform, false );
			// Placed at the lower edge of the circle, y = -0.635, and at z 0.8.
			shine.transform.localPosition = new Vector3( 0f, -BonusNameValues.Panel.BrushWidth / 2, 0.8f );
			
			MeshUtil.ApplyMeshFor( _meshArcShine, shine, CustomMaterials.OnlyVerticesColorMaterial, true );
		}
		#endregion Create
		
		#region Interaction
		/// <summary>
		/// The dispatcher's data is ignored; listeners always get this item.
		/// </summary>
		private void BrushTouchedHandler (object data)
		{
			OnTouched.Invoke( this );
		}
		#endregion Interaction
	}
}
