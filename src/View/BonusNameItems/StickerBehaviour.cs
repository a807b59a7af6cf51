/*
 * Controls one sticker placed on the paper. One touch drags it, two touches or strong pressure
 * scale it, two touches also rotate it, and on release it is destroyed if it is off the paper or
 * too low on the screen. Init builds the mesh and collider and starts in dragging mode at the
 * current touch point, so a sticker made under a finger follows that finger. Update runs the drag
 * check and then the zoom and rotate check each frame, unless Deactivate has paused it. IsActived
 * is set from outside and only read here: OnActived fires when a touch begins on this sticker, and
 * move, zoom and rotate apply only while IsActived is true. Moves and zoom act on this object,
 * while rotation turns the inner sticker child.
 */
using System;
using Velterel.Constants;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameVO;
using Velterel.View.Utils;
using Velterel.Utils;
using Velterel.View.Components;
using UnityEngine;

namespace Velterel.View.BonusNameItems
{
	public class StickerBehaviour : MonoBehaviour
	{
		private StickerVO _sticker;
		
		private MeshCollider _paperCollider,
							 _stickerCollider;
		
		/// <summary>
		/// _boundsSize is the diagonal of the sticker mesh bounds at scale 1 and is the reference
		/// length for Zoom.
		/// </summary>
		private float	_boundsSize,
						_cameraPixelsToUnits;
		
		private Transform 	_transformSticker,
							_transformShadow;
		
		private bool _isDragging,
					 _isZoomRotate;
		
		private Vector2 _lastPosition;
		
		private float 	_lastDistance,
					 	_lastAngle;
		
		public Action<StickerBehaviour> OnActived = ( StickerBehaviour stickerBehaviour ) => { };
		
		public bool IsActived{ private get; set; }

        private bool _isInteractable = true;
		
		public void Init ( StickerVO sticker, MeshCollider paperCollider )
		{
			_cameraPixelsToUnits = ViewValues.CameraPixelsToUnits;
			
			this._sticker = sticker;
			
			this._paperCollider = paperCollider;
			
			CreateBase();
			
			// Records the current touch so that the first move delta is measured from where the
			// sticker was created.
			_isDragging = true;
			_lastPosition = TouchUtil.GetTouchPosition();
		}
		
		public void Deactivate()
		{
			_isInteractable = false;
		}
		
		public void Activate()
		{
			_isInteractable = true;
		}

		private void Update ()
		{
		    if (!_isInteractable)
		    {
                // Skips both checks, so a paused sticker ignores drags, zoom, rotation and the
                // removal test.
                return;
            }
            
			CheckDragging();
			
			CheckZoomAndRotate();
		}
		
		private void CreateBase ()
		{			
			GameObject sticker = ViewUtil.CreateSimpleMesh( "sticker", _sticker.Path, this.transform );
			
			_transformSticker = sticker.transform;
			_transformSticker.localScale = new Vector3( 1f, 1f, 1f );
			
			Bounds bounds = sticker.GetComponent<MeshRenderer>().bounds;
			
			_transformSticker.localPosition = new Vector3( -bounds.extents.x, bounds.extents.y, 0f );
			
			_stickerCollider = _transformSticker.gameObject.AddComponent<MeshCollider>();
			_stickerCollider.sharedMesh = sticker.GetComponent<MeshFilter>().mesh;
			
			// For a mesh with 3 by 4 bounds this diagonal is 5.
			_boundsSize = sticker.GetComponent<MeshFilter>().mesh.bounds.size.magnitude;
		}
		
		private void CheckDragging ()
		{
			if( TouchUtil.IsTouchBegin )
			{
				Vector2 pos = TouchUtil.GetTouchPosition();
				
				// Only a touch that begins on this sticker's own collider activates it and
				// restarts the drag.
				if( ColliderUtil.RaycastScreenPoint( _stickerCollider, pos.x, pos.y ) )
				{
					OnActived.Invoke( this );
					
					_isDragging = true;
					_lastPosition = pos;
				}
			}
			else if( TouchUtil.IsTouchMove )
			{
				// IsActived is also required, so a sticker still flagged as dragging from Init
				// stays still once another sticker is active.
				if( _isDragging && IsActived )
				{
					Vector2 currentPosition = TouchUtil.GetTouchPosition();
					
					Vector2 newPosition = currentPosition - _lastPosition;
					_lastPosition = currentPosition;
					
					// The pixel delta is turned into units; 20 px right with a factor of 0.01
					// moves 0.2 units.
					Translate( newPosition.x * _cameraPixelsToUnits, newPosition.y * _cameraPixelsToUnits );
				}
			}
			else if( TouchUtil.IsTouchEnd )
			{
				// Flattens z to 0 before the removal test uses localPosition.
				this.transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, 0f );
				
				// Any touch end reaches this, so every sticker runs the removal test whichever
				// sticker was touched.
				CheckIfNeedToRemove();
				
				_isDragging = false;
			}
		}
		
		private void CheckZoomAndRotate ()
		{
			if( Input.touchPressureSupported && IsActived )
			{
				if( Input.touchCount > 0 )
				{
					Touch t = Input.GetTouch(0);
					
					// Pressure is normalised to 0 to 1; above 0.5 the size grows each frame by
					// pressure times 0.2, for example 0.15 at 0.75, until MaxSize.
					float pressure = t.pressure / t.maximumPossiblePressure;
					
					if( pressure > 0.5f )
					{
						Zoom( pressure * 0.2f );
						
						// Returning here skips the two-finger check in the same frame.
						return;
					}
				}
			}
			
			//проверка зума и поворота
			if( Input.touchCount == 2 )
			{
				if( IsActived )
				{
					Vector2 distance = Input.GetTouch(1).position - Input.GetTouch(0).position;
					
					// The first frame of a two-finger gesture only records a baseline, so the
					// sticker does not jump.
					if( !_isZoomRotate )
					{
						_lastDistance = distance.magnitude;
						
						// Vector2.Angle is unsigned, 0 to 180, so angles below the x axis are
						// mirrored to give 0 to 360 counter-clockwise; the vector (0, -1) gives
						// 360 - 90 = 270.
						_lastAngle = distance.y >= 0 ? Vector2.Angle( Vector2.right, distance ) : 360 - Vector2.Angle( Vector2.right, distance );
						
						_isZoomRotate = true;
					}
					else
					{
						float newDistance = distance.magnitude;
						
						// The change in finger distance, in pixels, is turned into units and added
						// to the size.
						Zoom( ( newDistance - _lastDistance ) * _cameraPixelsToUnits );
						
						_lastDistance = newDistance;
						
						float newAngle = distance.y >= 0 ? Vector2.Angle( Vector2.right, distance ) : 360 - Vector2.Angle( Vector2.right, distance );
						
						Rotate( newAngle - _lastAngle );
						
						_lastAngle = newAngle;
					}
				}
			}
			else
			{
				// Any touch count other than two clears the flag, so the next two-finger gesture
				// takes a fresh baseline.
				_isZoomRotate = false;
			}
		}
		
		private void Rotate ( float angle )
		{
			_transformSticker.Rotate( 0f, 0f, angle );
		}

		private void Translate ( float x, float y )
		{
			this.transform.Translate( x, y, 0f );
		}
		
		private void Zoom ( float delta )
		{
			// Current size is the bounds diagonal times the x scale; x and y are always scaled
			// equally here.
			float currentSize = _boundsSize * this.transform.localScale.x;
			
			// Example: diagonal 2, scale 1 and delta 0.5 give size 2.5 and scale 1.25, with the
			// size clamped to 0.8 to 6.
			float newSize = Mathf.Clamp( currentSize + delta, BonusNameValues.Stickers.MinSize, BonusNameValues.Stickers.MaxSize );
			
			float newScale = newSize / _boundsSize;
			
			this.transform.localScale = new Vector3( newScale, newScale, 1F);
		}
		
		private void CheckIfNeedToRemove ()
		{
			// Removed when a ray from the local position along +Z misses the paper collider, or
			// when the world y is below -ViewHeightHalf + 2.
			bool removeIt = !ColliderUtil.Raycast( _paperCollider, new Ray( transform.localPosition, Vector3.forward ) ) || this.gameObject.transform.position.y < - ViewValues.ViewHeightHalf + 2f; 
			
			if( removeIt )
			{
				GameObject.Destroy( this.gameObject );
			}
		}
	}
}
