/*
 * Builds one character of the shown name and lets it be painted. A space gets only an invisible
 * base mesh, which still gives it a Size, and no touch target. Any other character gets a tinted
 * base, a clear mask mesh with a collider and touch dispatcher, a fill mesh sized to the mask
 * bounds, and dashed guide lines. PaintIt hands the mask and fill meshes to PaintManager, scales
 * the letter up, and on the first paint hides the guides and recolours the base. Init must run
 * before Size, HalfSize or PaintIt.
 */
using System;
using UnityEngine;
using Velterel.Utils;
using Velterel.View.Utils;
using Velterel.View.BonusNameVO;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameUtils;
using Velterel.View.Components;
using Velterel.View.BonusNameManagers;
using Velterel.Constants;

namespace Velterel.View.BonusNameItems
{	
	public class Letter : MonoBehaviour
	{	
		private Mesh _meshBase;
		private Mesh _meshMask;
		private Mesh _meshFill;
		
		private GameObject _dashedLines; 
		
		private PaintManager _paintManager;
		
		/// <summary>
		/// Taken from the base mesh bounds in mesh units, so the transform's scale is not included.
		/// </summary>
		public Vector2 Size
		{
			get
			{
				return _meshBase.bounds.size;
			}
		}
		
		public Vector2 HalfSize
		{
			get
			{
				return _meshBase.bounds.extents;
			}
		}
		
		/// <summary>
		/// Set by the first PaintIt, so the one-time switch of guides and base colour runs only
		/// once.
		/// </summary>
		private bool _wasPainted;
		
		public Action<Letter> OnTouched = ( Letter letter ) => { };
		
		public void Init ( char letter, PaintManager paintManager )
		{			
			_paintManager = paintManager;
			
			if( letter.Equals( ' ' ) )
			{
				CreateBase( letter, true );
			}
			else
			{
				CreateBase( letter );
				
				CreateLetter( letter );
				
				CreateDashedLines( letter );
			}
		}
		
		public void PaintIt ( BrushVO brush )
		{
			// Passes 1 / LetterScale, 0.4 with the current values; BrushItem passes 1 for its
			// unscaled circle.
			_paintManager.PaintIt( _meshMask, _meshFill, brush, 1f / BonusNameValues.Letters.LetterScale );
			
			// Sets an absolute scale rather than multiplying, so painting the same letter again
			// does not make it grow any further.
			this.transform.localScale = new Vector3(  BonusNameValues.Letters.LetterScale, BonusNameValues.Letters.LetterScale, 1f );
			
			TweensUtil.DoSimpleScaleUnscale( this.transform );
			
			// Later paints only repaint the fill; the dashes stay hidden and the base keeps
			// ColorShadow.
			if( !_wasPainted )
			{
				_dashedLines.SetActive(false);
				
				MeshUtil.ChangeVerticesColor( _meshBase, BonusNameValues.Letters.ColorShadow );
				
				_wasPainted = true;
			}
		} 
		
		private void CreateBase (char letter, bool invisible = false )
		{			
			GameObject holder = new GameObject( "Base" );
			holder.transform.SetParent( this.transform, false );
			// z 0.8 puts the base behind the dashed lines at 0.6 on the local depth axis.
			holder.transform.localPosition = new Vector3( 0f, BonusNameValues.Letters.LetterBaseOffset, 0.8f );
			
			_meshBase = MeshUtil.LoadLetterMesh( letter, LetterMeshValues.Font.Burbank );
			
			MeshUtil.ApplyMeshFor( _meshBase, holder, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false );
			
			// MeshFilter.mesh gives the filter its own mesh instance, so the recolouring below and
			// in PaintIt changes only this letter.
			_meshBase = holder.GetComponent<MeshFilter>().mesh;
			
			MeshUtil.ChangeVerticesColor( _meshBase, invisible ? Color.clear : BonusNameValues.Letters.ColorBase );	
		}
		
		private void CreateLetter (char letter )
		{			
			_meshMask = MeshUtil.LoadLetterMesh( letter, LetterMeshValues.Font.Burbank );
			
			GameObject mask = BonusNameUtil.CreateMaskObject( _meshMask, this.transform, "Letter", 0.4f, 0f, Color.clear );
			
			// Reads back the filter's own instance for the same reason, and the collider and fill
			// bounds below use it.
			_meshMask = mask.GetComponent<MeshFilter>().mesh;
			
			MeshCollider colluder = mask.AddComponent<MeshCollider>();
			colluder.sharedMesh = _meshMask;
			
			TouchDispatcher dispatcher = mask.AddComponent<TouchDispatcher>();
			// Stores this letter as the dispatcher's data, which LetterTouchedHandler casts back.
			dispatcher.SetData( this );
			dispatcher.OnTouched = LetterTouchedHandler;
			
			// The fill object is sized from the mask bounds, so it covers the whole glyph.
			BonusNameUtil.CreateFillMeshAndObject( out _meshFill, this.transform, "Letter", 0.3f, 0f, _meshMask.bounds );
		}
		
		private void CreateDashedLines (char letter)
		{						
			// Ring and hole data for the glyph come from LetterMeshValues for the same font as the
			// base, so the dashes follow its outline.
			_dashedLines = LetterViewUtil.CreateDashedLinesFor( _meshBase, LetterMeshValues.GetRingsHolesDataFor( letter, LetterMeshValues.Font.Burbank ), BonusNameValues.Letters.ColorDashes, BonusNameValues.Letters.DashThick, BonusNameValues.Letters.DashLong, BonusNameValues.Letters.DashGap, 1f );			
			
			_dashedLines.transform.SetParent( this.transform, false );
			_dashedLines.transform.localPosition = new Vector3( 0f, BonusNameValues.Letters.LetterBaseOffset, 0.6f );
		}
		
		private void LetterTouchedHandler (object data)
		{
			// The cast holds because CreateLetter set this letter as the data.
			OnTouched.Invoke( (Letter)data );
		}
	}
}
