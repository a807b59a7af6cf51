/*
 * Shows one sticker choice as a touchable mesh scaled by Sticker.Scale and reports it through
 * OnTouched; Init builds it.
 */
using System;
using Velterel.Constants;
using Velterel.View.BonusNameVO;
using Velterel.View.Utils;
using Velterel.View.Components;
using UnityEngine;

namespace Velterel.View.BonusNameItems
{
	public class StickerItem : MonoBehaviour
	{
		public StickerVO Sticker { get; private set; }
		
		public Action<StickerItem> OnTouched = ( StickerItem stickerItem ) => { };
		
		public void Init ( StickerVO sticker )
		{
			this.Sticker = sticker;
			
			CreateBase();
		}
		
		private void CreateBase ()
		{			
			GameObject sticker = ViewUtil.CreateSimpleMesh( "sticker", Sticker.Path, this.transform );
			
			Bounds bounds = sticker.GetComponent<MeshRenderer>().bounds;
			
			// The renderer bounds are read before scaling, so the offset is multiplied by
			// Sticker.Scale; extents of (1, 0.5) at scale 2 give (-2, 1).
			sticker.transform.localPosition = new Vector3( -bounds.extents.x * Sticker.Scale, bounds.extents.y * Sticker.Scale, 0f );
			sticker.transform.localScale = new Vector3( Sticker.Scale, Sticker.Scale, 1f );
			
			// The collider uses the unscaled mesh, and the transform's scale then applies to it as
			// well.
			sticker.AddComponent<MeshCollider>().sharedMesh = sticker.GetComponent<MeshFilter>().mesh;
			
			TouchDispatcher dispatcher = sticker.AddComponent<TouchDispatcher>();
			dispatcher.OnTouched = TouchedHandler;
		}
		
		private void TouchedHandler (object data)
		{
			OnTouched.Invoke( this );
		}
	}
}
