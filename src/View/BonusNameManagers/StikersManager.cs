/*
 * Places one sticker object per Add call at the current touch point, under a container on the
 * root, and tracks which sticker is active. CreateContainer must run before Add, and the paper
 * must already be built, because each sticker is parented to the container and given the paper's
 * collider. The newest or last reported sticker is flagged active at local z -30, and the previous
 * one returns to z 0.
 */
using System.Collections.Generic;
using Velterel.Utils;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameItems;
using Velterel.View.BonusNameVO;
using UnityEngine;

namespace Velterel.View.BonusNameManagers
{
	public class StikersManager
	{
		Transform _transformRoot;
		Transform _transformContainer;
		PaperManager _paperManager;

		/// <summary>
		/// Every sticker ever added, walked by ActivateStickers and DeactivateStickers.
		/// </summary>
		List<StickerBehaviour> _createdStickers = new List<StickerBehaviour>();
		
		StickerBehaviour _stickerActived;
		
		public StikersManager(Transform transformRoot, PaperManager paperManager)
		{
			_transformRoot = transformRoot;
			_paperManager = paperManager;
		}

		public MeshCollider PaperCollider { get; private set; }
		
		public void CreateContainer()
		{
			CreateContainerImpl();
		}

		public void Add(StickerVO sticker)
		{
			AddStickerObject(sticker);
		}

		public void Update()
		{
		}

		public void DeactivateStickers()
		{
			// Skips entries whose component or game object has been destroyed.
			foreach (var activedStikerBehaviour in _createdStickers)
			{
				if(activedStikerBehaviour == null || activedStikerBehaviour.gameObject == null)
					continue;
				
				activedStikerBehaviour.Deactivate();
			}

		}

		public void ActivateStickers()
		{
			foreach (var activedStikerBehaviour in _createdStickers)
			{
				if(activedStikerBehaviour == null || activedStikerBehaviour.gameObject == null)
					continue;
				
				activedStikerBehaviour.Activate();
			}
		}
		
		void CreateContainerImpl()
		{
			var gameObject = new GameObject("Stikers Container");
			_transformContainer = gameObject.transform;
			_transformContainer.SetParent(_transformRoot, false);
			_transformContainer.localPosition = new Vector3(0f, 0f, BonusNameValues.Stickers.Z);
		}


		void AddStickerObject(StickerVO sticker)
		{
			DeactivateLastActivedSticker();
			
			var gameObject = new GameObject("Sticker");

			gameObject.transform.SetParent(_transformContainer, false);
			
			// The touch point is converted with the main camera; its x and y become the local
			// position, and z -30 gives the new active sticker a depth distinct from settled
			// stickers at 0.
			var touchPosition = Camera.main.ScreenToWorldPoint(new Vector3(TouchUtil.GetTouchPosition().x, TouchUtil.GetTouchPosition().y));
			gameObject.transform.localPosition = new Vector3(touchPosition.x, touchPosition.y, -30f);

			_stickerActived = gameObject.AddComponent<StickerBehaviour>();
			_stickerActived.Init(sticker, _paperManager.PaperCollider);
			_stickerActived.OnActived = StickerActivedHandler;
			_stickerActived.IsActived = true;
			_createdStickers.Add(_stickerActived);
		}

		void DeactivateLastActivedSticker()
		{
			// Does nothing before the first sticker exists or after the active one is destroyed.
			if (_stickerActived != null && _stickerActived.gameObject != null && _stickerActived.gameObject.transform != null)
			{
				_stickerActived.gameObject.transform.localPosition = new Vector3(_stickerActived.transform.localPosition.x, _stickerActived.transform.localPosition.y, 0f);
				_stickerActived.IsActived = false;
			}
		}

		/// <summary>
		/// Invoked through OnActived when a placed sticker reports activation; the previous sticker
		/// is reset first so only one stays flagged at -30.
		/// </summary>
		void StickerActivedHandler(StickerBehaviour sticker)
		{
			DeactivateLastActivedSticker();
			
			_stickerActived = sticker;
			_stickerActived.IsActived = true;
			
			_stickerActived.transform.localPosition = new Vector3(_stickerActived.transform.localPosition.x, _stickerActived.transform.localPosition.y, -30f);
		}
	}
}
