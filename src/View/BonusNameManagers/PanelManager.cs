/*
 * Builds a panel at the bottom of the view and runs it: a base strip, three content drawers (paper
 * brushes, letter brushes and stickers) and a row of four tabs. CreatePanel has to run once before
 * any other call. It fills the per-tab arrays that the handlers later read by tab index. Touches
 * come back through TouchDispatcher and item callbacks into the handlers. These swap tab depth and
 * colours, switch the visible drawer, slide the panel, and report choices through the public
 * Action fields. The last tab does not switch drawers: it hides the panel and raises
 * OnShareSelected.
 */
using System;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameItems;
using Velterel.View.BonusNameVO;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.BonusNameManagers
{
	public class PanelManager
	{
		/// <summary>
		/// The fields start as empty lambdas, so they can be invoked without a null check before
		/// anything subscribes. The bool is true only when the brush came from tab 1, the letters
		/// drawer.
		/// </summary>
		public Action<BrushVO, bool> OnBrushSelected = (BrushVO brush, bool isForLetter) => { };
		public Action<StickerVO> OnStikerTouched = (StickerVO stricker) => { };
		public Action OnShareSelected = () => { };

		private Transform _transformRoot;
		private PaintManager _paintManager;
		private Transform _transformPanel;
		/// <summary>
		/// Index of the tab drawn as active. It starts at 0, matching tab 0 and content 0, which
		/// are created active.
		/// </summary>
		private int _indexTab;
		/// <summary>
		/// Set only in tween OnComplete callbacks, so while a slide runs, Show and Hide still see
		/// the old value and can start a second tween.
		/// </summary>
		private bool _isPanelActivated;
        /// <summary>
        /// The arrays below are sized 4, so this count must not exceed their length.
        /// </summary>
        private int _tabCount = 4;
		private Transform[] _tabTransforms = new Transform[4];
		private Transform[] _contentTransforms = new Transform[4];
		private Mesh[] _tabBorderMeshes = new Mesh[4];
		private Mesh[] _tabBaseMeshes = new Mesh[4];
		private Mesh _meshArcShine;
		private Mesh _meshArcShadow;
		/// <summary>
		/// Remembered selection per drawer. Both are set to the first brush during AddContents, and
		/// stay null if BrushVO.Brushes is empty.
		/// </summary>
		private BrushItem _brushItemForPaperSelected;
		private BrushItem _brushItemForLettersSelected;

		public PanelManager(Transform transformRoot, PaintManager paintManager)
		{
			_transformRoot = transformRoot;
			_paintManager = paintManager;
		}

		public void CreatePanel()
		{
			GameObject panel = new GameObject(BonusNameValues.Panel.Name);
			_transformPanel = panel.transform;
			_transformPanel.SetParent(_transformRoot, false);
			// The origin sits on the bottom edge of the view and the base hangs below it, so the
			// panel starts hidden. Only the tabs, which grow upward from just below the origin,
			// show above the edge.
			_transformPanel.localPosition = new Vector3(0, -ViewValues.ViewHeightHalf, BonusNameValues.Panel.Z);
			// The contents are added before the tabs, and LoadCommonColorMeshes inside AddContents
			// must run before any brush item is built.
			AddBase();
			AddContents();
			AddTabs();
		}

		public void ShowPanel()
		{
			if (!_isPanelActivated)
            {
				// Rising by PanelHeight brings the whole base, border strip included, onto the
				// screen.
				_transformPanel.DOLocalMoveY(-ViewValues.ViewHeightHalf + BonusNameValues.Panel.PanelHeight, BonusNameValues.Panel.TweenDuration).OnComplete(() =>
				{
					_isPanelActivated = true;
				});
            }
		}

		public void HidePanel()
        {
			if (_isPanelActivated)
			{
				_transformPanel.DOLocalMoveY(-ViewValues.ViewHeightHalf, BonusNameValues.Panel.TweenDuration).OnComplete(() =>
				{
					_isPanelActivated = false;
				});
			}
		}

		/// <summary>
		/// Both quads hang from their top-centre. The border quad is Borders high, and the base
		/// quad sits Borders lower and is that much shorter.
		/// </summary>
		private void AddBase()
		{
			GameObject borderBase = ViewUtil.CreateQuadWith(BonusNameValues.Panel.BaseName, BonusNameValues.Panel.ColorActivedBorder, ViewValues.ViewWidth, BonusNameValues.Panel.Borders
					, new Vector2(0.5f, 0.0f));
			borderBase.transform.SetParent(_transformPanel, false);
			borderBase.transform.localPosition = new Vector3(0, 0, BonusNameValues.Panel.ContentLocalZ);
			GameObject panelBase = ViewUtil.CreateQuadWith(BonusNameValues.Panel.BaseName, BonusNameValues.Panel.ColorActivedBase, ViewValues.ViewWidth, BonusNameValues.Panel.PanelHeight - BonusNameValues.Panel.Borders, new Vector2(0.5f, 0.0f));
			panelBase.transform.SetParent(_transformPanel, false);
			panelBase.transform.localPosition = new Vector3(0, -BonusNameValues.Panel.Borders, BonusNameValues.Panel.ContentLocalZ);
 		}

		private void AddContents()
		{
			// The arc meshes have to be loaded first, because AddBrushItems hands them to every
			// BrushItem.
			LoadCommonColorMeshes();
			AddBackDrawersContent();
			AddLetterDrawersContent();
			AddStickersContent();
		}

		private void LoadCommonColorMeshes()
		{
			_meshArcShadow = Resources.Load<Mesh>(MeshPathes.Common.ArcShadow);
			_meshArcShine = Resources.Load<Mesh>(MeshPathes.Common.ArcShine);
		}

		private void AddBackDrawersContent()
		{
			AddContentContainer(0, true, GetBrushesTotalWidth());
			AddBrushItems(_contentTransforms[0], out _brushItemForPaperSelected);
		}

		private void AddLetterDrawersContent()
		{
			AddContentContainer(1, false, GetBrushesTotalWidth());
			AddBrushItems(_contentTransforms[1], out _brushItemForLettersSelected);
		}

		private void AddStickersContent()
		{
			float widthInside = GetStickersTotalWidth();
			AddContentContainer(2, false, widthInside);
			AddStickerItems(_contentTransforms[2]);
		}

		private void AddSharesContent()
		{
			AddContentContainer(3, false, 0);
			AddShareContent(_contentTransforms[3]);
		}

		/// <summary>
		/// The container's origin is at the view's left edge, halfway down the panel, and items are
		/// laid out at positive x from there. The collider covers x from 0 to width. A Scroller is
		/// added only when the content is wider than the view. Its limits run from ViewWidthHalf -
		/// width, where the right end meets the view's right edge, to -ViewWidthHalf. For example,
		/// a view width of 10 and a content width of 14 give a range of -9 to -5.
		/// </summary>
		private void AddContentContainer(int index, bool isActived, float width = 0)
		{
			GameObject content = new GameObject(BonusNameValues.Panel.ContentName);
			_contentTransforms[index] = content.transform;
			_contentTransforms[index].SetParent(_transformPanel, false);
			_contentTransforms[index].localPosition = new Vector3(-ViewValues.ViewWidthHalf, -BonusNameValues.Panel.PanelHeight / 2 );
			content.SetActive(isActived);
			BoxCollider2D boxCollider = content.AddComponent<BoxCollider2D>();
			boxCollider.offset = new Vector2(width / 2, 0);
			boxCollider.size = new Vector2(width, BonusNameValues.Panel.PanelHeight);
			if (width > ViewValues.ViewWidth)
            {
				Scroller scroller = content.AddComponent<Scroller>();
				scroller.Init(content.transform, ViewValues.ViewWidthHalf - width, -ViewValues.ViewWidthHalf);
			}
		}

		private void AddBrushItems(Transform transformContainer, out BrushItem firstBrushItem)
		{
			firstBrushItem = null;
			for (int i = 0; i < BrushVO.Brushes.Count; i++)
			{
				GameObject brush = new GameObject("Brush");
				brush.transform.SetParent(transformContainer, false);
				// Each brush centre is a gap before every brush plus half a width. With BrushWidth
				// 2 and BrushGap 1, the centres are 2 and 5, so the brushes cover [1,3] and [4,6].
				// This is consistent with GetBrushesTotalWidth. A y of -Borders/2 moves the items
				// down by half the border strip, and z of -1 puts them in front of the base.
				brush.transform.localPosition = new Vector3(BonusNameValues.Panel.BrushWidth * (i + 0.5f) + BonusNameValues.Panel.BrushGap * (i + 1), -BonusNameValues.Panel.Borders * 0.5f, -1);
				BrushItem brushItem = brush.AddComponent<BrushItem>();
				brushItem.Init(BrushVO.Brushes[i], _paintManager, _meshArcShine, _meshArcShadow);
				brushItem.OnTouched = BrushTouchedHandler;
				// In both drawers the first brush is preselected and remembered through the out
				// parameter.
				if (i == 0)
                {
					firstBrushItem = brushItem;
					firstBrushItem.Select();
                }
			}
		}

		private void AddStickerItems(Transform transformContainer)
        {
			for (int i = 0; i < StickerVO.Stickers.Count; i++) 
			{
				GameObject sticker = new GameObject("Sticker");
				sticker.transform.SetParent(transformContainer, false);
				// With BrushWidth 2 and BrushGap 1, the sticker x positions are 3, 6, 9 and so on.
				sticker.transform.localPosition = new Vector3((BonusNameValues.Panel.BrushWidth + BonusNameValues.Panel.BrushGap) * (i + 1), -BonusNameValues.Panel.Borders * 0.5f, -1);
				StickerItem stickerItem = sticker.AddComponent<StickerItem>();
				stickerItem.Init(StickerVO.Stickers[i]);
				stickerItem.OnTouched = StickerTouchedHandler;
			}
		}

		private void AddShareContent(Transform transformContainer)
        {
			GameObject shareIcon = ViewUtil.CreateSimpleMesh("shareIcon", "Textures/MiniGames/Name/tab_3", transformContainer);
			shareIcon.transform.localPosition = new Vector3(ViewValues.ViewWidthHalf, 0);
			// The collider reuses the icon's own mesh, so touches hit exactly its drawn shape.
			shareIcon.AddComponent<MeshCollider>().sharedMesh = shareIcon.GetComponent<MeshFilter>().mesh;
			TouchDispatcher touch = shareIcon.AddComponent<TouchDispatcher>();
			touch.OnTouched = (object obj) =>
			{
				TweensUtil.DoBump(shareIcon.transform, OnShareSelected, startDelay: 0f, finishDelay: 0f);
			};
		}

		private float GetBrushesTotalWidth()
		{
			// Adds n widths and n + 1 gaps, a gap on each side of every brush. For example, 5
			// brushes of width 2 with gap 1 give 10 + 6 = 16.
			return BonusNameValues.Panel.BrushWidth * BrushVO.Brushes.Count + BonusNameValues.Panel.BrushGap * (BrushVO.Brushes.Count + 1);
        }

		private float GetStickersTotalWidth()
        {
			return BonusNameValues.Panel.BrushWidth * StickerVO.Stickers.Count + BonusNameValues.Panel.BrushGap * (StickerVO.Stickers.Count + 1);
        }

		private void AddTabs() 
		{
			float tabWidth = BonusNameValues.Panel.TabWidth;
			float tabHeightBorder = BonusNameValues.Panel.Borders;
			float tabWidthWithGap = BonusNameValues.Panel.TabWidth + BonusNameValues.Panel.TabGap;
			// The tab row is centred on x = 0. For example, 4 tabs of width 3 with gap 1 give 15,
			// half 7.5, and the loop places the centres at -6, -2, 2 and 6.
			float totalWidth = BonusNameValues.Panel.TabWidth * _tabCount + BonusNameValues.Panel.TabGap * (_tabCount - 1);
			float totalWidthHalf = totalWidth / 2;
			for (int i = 0; i < _tabCount; i++) 
			{
				GameObject tab = new GameObject(BonusNameValues.Panel.TabName);
				_tabTransforms[i] = tab.transform;
				_tabTransforms[i].SetParent(_transformPanel, false);
				_tabTransforms[i].localPosition = new Vector3(-totalWidthHalf + tabWidth / 2 + tabWidthWithGap * i, 
					-tabHeightBorder,
					i == 0 ? BonusNameValues.Panel.ActivedTabLocalZ : BonusNameValues.Panel.DeactivedTabLocalZ);
				GameObject borderQuad = new GameObject(BonusNameValues.Panel.TabName);
				borderQuad.transform.SetParent(_tabTransforms[i], false);
				// The border sits 0.1 behind the base quad, so the smaller base draws over it and
				// leaves the rim visible.
				borderQuad.transform.localPosition = new Vector3(0, 0, 0.1f);
				GameObject baseQuad = new GameObject(BonusNameValues.Panel.TabName);
				baseQuad.transform.SetParent(_tabTransforms[i], false);
				GameObject tabIcon = ViewUtil.CreateSimpleMesh("tabIcon" + i, "Textures/MiniGames/Name/tab_" + i, _tabTransforms[i]);
				tabIcon.transform.localPosition = new Vector3(0, 0.6f, 0);

				_tabBorderMeshes[i] = CreateTabMesh(tabWidth, BonusNameValues.Panel.TabHeight, BonusNameValues.Panel.CornersRadius);
				_tabBorderMeshes[i].ApplyMeshFor(borderQuad, CustomMaterials.OnlyVerticesColorMaterial);
				_tabBorderMeshes[i].ChangeVerticesColor(i == 0 ? BonusNameValues.Panel.ColorActivedBorder : BonusNameValues.Panel.ColorDeactivedBorder);

				// The base is narrower by 2 * Borders, shorter by Borders and rounder by Borders
				// less. Both meshes start at y = 0, so the border rim shows on the sides and top
				// only.
				_tabBaseMeshes[i] = CreateTabMesh(tabWidth - 2 * tabHeightBorder, BonusNameValues.Panel.TabHeight - BonusNameValues.Panel.Borders, BonusNameValues.Panel.CornersRadius - BonusNameValues.Panel.Borders);
				_tabBaseMeshes[i].ApplyMeshFor(baseQuad, CustomMaterials.OnlyVerticesColorMaterial);
				_tabBaseMeshes[i].ChangeVerticesColor(i == 0 ? BonusNameValues.Panel.ColorActivedBase : BonusNameValues.Panel.ColorDeactivedBase);

				// Only the base quad gets a collider, so a touch must land inside the rim to reach
				// the dispatcher.
				baseQuad.AddComponent<MeshCollider>().sharedMesh = _tabBaseMeshes[i];
				TouchDispatcher touch = baseQuad.AddComponent<TouchDispatcher>();
				// The tab index is stored as the touch data, and TabTouchedHandler reads it back
				// with an int cast.
				touch.SetData(i);

                // The last tab slides the panel down without checking _isPanelActivated. It raises
                // OnShareSelected only after the tween ends. Random.Range(1, 3) on ints excludes
                // the maximum, so it picks 1 or 2.
                if (i == _tabCount - 1)
                {
					touch.OnTouched = (object obj) =>
					{
						SoundService.PlaySound("sfx_ui_confirm_0" + UnityEngine.Random.Range(1, 3), SoundService.SoundType.SFX);
                        SoundService.PlaySound("sfx_ui_boing", SoundService.SoundType.SFX);
                        TweensUtil.DoBump(tabIcon.transform, startDelay: 0f, finishDelay: 0f);
						_transformPanel.DOLocalMoveY(-ViewValues.ViewHeightHalf, BonusNameValues.Panel.TweenDuration).OnComplete(() =>
						{
							OnShareSelected();
							_isPanelActivated = false;
						});
					};
				}
				else
                {
					touch.OnTouched = TabTouchedHandler;
				}
			}
		}

		/// <summary>
		/// Builds a tab outline. A rectangle runs from y = 0 up to height - radius, with a top
		/// strip between the corners. MeshUtil.AddCorner fills each top corner around the centre
		/// points at x = ±(halfWidth - radius), using SegmentsPerCorner segments.
		/// </summary>
		private Mesh CreateTabMesh(float width, float height, float radius) 
		{
			Mesh mesh = new Mesh();
			List<Vector3> vertices = new List<Vector3>();
			List<int> tris = new List<int>();
			float halfWidth = width / 2;
			vertices.Add(new Vector3(-halfWidth, 0));
			vertices.Add(new Vector3(-halfWidth, height - radius));
			vertices.Add(new Vector3(-halfWidth + radius, height - radius));
			vertices.Add(new Vector3(-halfWidth + radius, height));
			vertices.Add(new Vector3(halfWidth - radius, height));
			vertices.Add(new Vector3(halfWidth - radius, height - radius));
			vertices.Add(new Vector3(halfWidth, height - radius));
			vertices.Add(new Vector3(halfWidth, 0));
			// Six triangles. 0-1-2, 0-2-5 and 0-5-7 cover the left column and the lower body,
			// 7-5-6 the right column, and 2-3-4 and 2-4-5 the top strip. The two corner squares
			// are left for AddCorner.
			int[] trisUpdated = { 0, 1, 2, 0, 2, 5, 0, 5, 7, 7, 5, 6, 2, 3, 4, 2, 4, 5 };
			tris.AddRange(trisUpdated);

			MeshUtil.AddCorner(vertices, tris, -halfWidth + radius, height - radius, 0f, 0f, 90f, radius, BonusNameValues.Panel.SegmentsPerCorner);
			MeshUtil.AddCorner(vertices, tris, halfWidth - radius, height - radius, 0f, 270f, 360f, radius, BonusNameValues.Panel.SegmentsPerCorner);

			mesh.vertices = vertices.ToArray();
			mesh.triangles = tris.ToArray();
			return mesh;
		}

		private void TabTouchedHandler(object data)
		{
			// Random.Range(1, 4) on ints gives 1, 2 or 3.
			SoundService.PlaySound("sfx_ui_tab_select_0" + UnityEngine.Random.Range(1, 4), SoundService.SoundType.SFX);
			int idToIndex = (int)data;
			// The old active tab moves back by the z difference and the new one moves forward by
			// it. If the same tab is touched again, the two steps cancel, and the colour and
			// SetActive pairs below also end with it active.
			_tabTransforms[_indexTab].localPosition += new Vector3(0, 0, BonusNameValues.Panel.DeactivedTabLocalZ - BonusNameValues.Panel.ActivedTabLocalZ);
			_tabTransforms[idToIndex].localPosition += new Vector3(0, 0, BonusNameValues.Panel.ActivedTabLocalZ - BonusNameValues.Panel.DeactivedTabLocalZ);

			_tabBorderMeshes[_indexTab].ChangeVerticesColor(BonusNameValues.Panel.ColorDeactivedBorder);
			_tabBorderMeshes[idToIndex].ChangeVerticesColor(BonusNameValues.Panel.ColorActivedBorder);

			_tabBaseMeshes[_indexTab].ChangeVerticesColor(BonusNameValues.Panel.ColorDeactivedBase);
			_tabBaseMeshes[idToIndex].ChangeVerticesColor(BonusNameValues.Panel.ColorActivedBase);

			_contentTransforms[_indexTab].gameObject.SetActive(false);
			_contentTransforms[idToIndex].gameObject.SetActive(true);
			_indexTab = idToIndex;

			// Touching a drawer tab also slides the panel up if it is hidden.
			ShowPanel();
			// After the switch, the drawer's remembered brush is reported again. Tab 1 reports the
			// letter brush with true, and tabs 0 and 2 report the paper brush with false.
			if (_indexTab == 1)
            {
				OnBrushSelected(_brushItemForLettersSelected.Brush, true);
            }
            else
            {
				OnBrushSelected(_brushItemForPaperSelected.Brush, false);
			}
		}

		void BrushTouchedHandler(BrushItem brushItem)
		{
			SoundService.PlaySound("sfx_ui_confirm_0" + UnityEngine.Random.Range(1, 4), SoundService.SoundType.SFX);
			BrushVO brush = brushItem.Brush;
			// The choice is reported before the swap. Tab 0 updates the paper selection, and any
			// other index updates the letters selection.
			OnBrushSelected(brush, _indexTab == 1);
			if (_indexTab == 0)
            {
				_brushItemForPaperSelected.Deselect();
				_brushItemForPaperSelected = brushItem;
				_brushItemForPaperSelected.Select();
            }
            else
            {
				_brushItemForLettersSelected.Deselect();
				_brushItemForLettersSelected = brushItem;
				_brushItemForLettersSelected.Select();
			}
		}

		/// <summary>
		/// Passes on the touched item's sticker data without changing any panel state.
		/// </summary>
		void StickerTouchedHandler(StickerItem stickerItem)
		{
			OnStikerTouched(stickerItem.Sticker);
		}
	}
}
