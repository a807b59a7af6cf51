/*
 * Builds one main-menu letter tile from generated meshes: a bordered back plate, a coloured base
 * carrying the glyph, and two textured flaps. The flaps hold the draw and play buttons and slide
 * out when the tile expands. Init builds the pieces in a fixed order, because UpdatePurchaseState
 * and AddListeners read the glyph objects, flap meshes and gift that earlier steps create. Touches
 * arrive through TouchDispatcher components and leave through the four Action fields, while
 * PurchasesModel flags decide which glyph and locks show. Expand and Shrink share one DOTween
 * sequence field, so a new animation replaces the running one; tutorial tiles get only the back,
 * the base and the active glyph.
 */
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using System;
using UnityEngine;

namespace Velterel.View.MainMenuItems
{
	public class LetterItem : MonoBehaviour
	{
		#region Constants

		/// <summary>
		/// Side length of the square base in local units; the back plate adds Border on every side.
		/// </summary>
		public const float Size = 2.5f;
		public const float HalfSize = Size / 2.0f;

		/// <summary>
		/// Assigned as localScale to both glyph objects; Vector3 is a struct, so each assignment
		/// copies it.
		/// </summary>
		private static Vector3 Scale = new Vector3(1.5f, 1.5f, 1.5f);

		public const float Border = 0.2f;

		/// <summary>
		/// ShadowOffset lowers the back plate's shadow; InnerOffset is how much shorter the inner
		/// base rectangle is than the outer one.
		/// </summary>
		private const float ShadowOffset = 0.26f;
		private const float InnerOffset = 0.27f;

		private const float Corner = 0.15f;
		private static Color ColorLetter = ColorUtil.FromHex("f8faf5");
		private static Color ColorLetterContour = new Color(1f, 1f, 1f, 0.5f);
		private static Color ColorDisabled = new Color(0.7f, 0.7f, 0.7f);

		/// <summary>
		/// Each palette is read by index: [0] fills the outer base rectangle, [1] the inner one and
		/// [2] the two highlight lines; ColorsName[0] also colours the name-letter contour.
		/// </summary>
		private static Color[] ColorsTubTime = new Color[] { ColorUtil.FromHex("f4cc14"), ColorUtil.FromHex("fee101"), ColorUtil.FromHex("fff081") };
		private static Color[] ColorsClay = new Color[] { ColorUtil.FromHex("37abd0"), ColorUtil.FromHex("27c8f2"), ColorUtil.FromHex("93e4f9") };
		private static Color[] ColorsRobots = new Color[] { ColorUtil.FromHex("e093a7"), ColorUtil.FromHex("f9a1b9"), ColorUtil.FromHex("fbd0da") };
		private static Color[] ColorsPuzzle = new Color[] { ColorUtil.FromHex("e34d1a"), ColorUtil.FromHex("f95e26"), ColorUtil.FromHex("fcaf93") };
		private static Color[] ColorsName = new Color[] { ColorUtil.FromHex("fa9b01"), ColorUtil.FromHex("ffc001"), ColorUtil.FromHex("fef0c3") };

		/// <summary>
		/// Four palettes, cycled by alphabet position in GetLetterColors.
		/// </summary>
		private static Color[][] LetterColors = new Color[][]
		{
			ColorsTubTime,
			ColorsClay,
			ColorsRobots,
			ColorsPuzzle
		};

		#endregion

		#region Fields

		/// <summary>
		/// Start as empty lambdas so the tile can invoke them with no subscriber attached.
		/// </summary>
		public Action<LetterItem> OnTouched = (letterItem) => { };
		public Action<LetterItem> OnSelected = (letterItem) => { };

		/// <summary>
		/// Receive the letter string, and fire only when the matching feature is unlocked at the
		/// moment of the touch.
		/// </summary>
		public Action<string> OnWantPlay = (letter) => { };
		public Action<string> OnWantDraw = (letter) => { };

		#endregion

		#region Letter info

		public bool IsNameLetter { get { return _isNameLetter; } }
		private bool _isNameLetter;


		public string Letter { get { return _letter; } }
		private string _letter;


		/// <summary>
		/// True for name letters and for letters that are activated or traceable; set in
		/// UpdatePurchaseState and gates expansion in BaseTouchUpHandler.
		/// </summary>
		public bool IsActive { get { return _isActvied; } }
		private bool _isActvied;


		/// <summary>
		/// Transform of the active glyph, which both normal and tutorial tiles create.
		/// </summary>
		public Transform PianoTranform { get { return _letterActived.transform; } }

		#endregion

		#region Inner

		private bool _isTutorialLetter;
		/// <summary>
		/// Records whether the last animation started was Expand, so a base tap toggles between
		/// Expand and Shrink.
		/// </summary>
		private bool _isExpanded;

		private Transform _transformBase;
		private Transform _transformTop;
		private Transform _transformDraw;
		private Transform _transformBottom;
		private Transform _transformPlay;

		private Mesh _meshTop;
		private Mesh _meshDraw;
		private Mesh _meshBottom;
		private Mesh _meshPlay;

		private GameObject _letterActived;
		private GameObject _letterDeactived;
		private GameObject _drawLocked;
		private GameObject _playLocked;
		private GiftLetter _giftLetter;

		/// <summary>
		/// Single sequence shared by Expand and Shrink; each kills the previous one before building
		/// its own.
		/// </summary>
		private Sequence _expandTweenSequence;

		#endregion

		#region Init

		/// <summary>
		/// Call once after the component is added; the letter must be non-empty, since glyph lookup
		/// uses its first character.
		/// </summary>
		public void Init(string letter, bool isTutorialLetter = false)
		{
			_letter = letter;
			_isTutorialLetter = isTutorialLetter;
			_isNameLetter = UsersModel.IsNameLetter(_letter);

			// Back plate and base come first because both glyphs are parented to the base
			// transform.
			CreateBack();
			CreateBase();

			if (!_isTutorialLetter)
			{
				AddLetters();
				CreateTop();
				CreateBottom();
				// The gift must exist before AddListeners, which attaches a touch handler to it
				// for unplayed name letters.
				AddGiftLetterIfMust();
				// Runs after the glyphs and flap meshes exist, since it toggles and recolours
				// them.
				UpdatePurchaseState();
				AddListeners();
			}
			else
			{
				// Tutorial tiles get only the active glyph: no flaps, locks, gift or touch
				// handlers.
				AddActivedLetter();
			}

		}

		#endregion

		#region Public API

		/// <summary>
		/// Slides both flaps back behind the base and returns the scale to 1. The gift is hidden
		/// during the motion and only shown again once it completes, if the name game is unplayed.
		/// </summary>
		public void Shrink()
		{
			// Killed without completing, so the flaps slide back from wherever a running Expand
			// left them.
			if (_expandTweenSequence != null)
			{
				_expandTweenSequence.Kill();
			}

			if (_giftLetter != null)
			{
				_giftLetter.Hide();
			}

			_expandTweenSequence = DOTween.Sequence();

			// Both flaps return to their start offsets of ±1.45 over 0.6 s, while the bottom flap
			// drops back to z 2 almost at once.
			_expandTweenSequence.Insert(0f, _transformTop.DOLocalMoveY(-1.45f, 0.6f).SetEase(Ease.InBounce));
			_expandTweenSequence.Insert(0f, _transformBottom.DOLocalMoveY(1.45f, 0.6f).SetEase(Ease.InBounce));
			_expandTweenSequence.Insert(0f, _transformBottom.DOLocalMoveZ(2f, 0.01f).SetEase(Ease.Linear));
			_expandTweenSequence.Insert(0f, transform.DOScale(1f, 0.6f).SetEase(Ease.InBounce));

			_expandTweenSequence.OnComplete(() =>
			{
				// A resting tile sits at z -1; during the shrink it holds -3, between resting
				// tiles and an expanded one at -5.
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1f);

				if (_giftLetter != null && !UsersModel.HasUserPlayedNameGame())
				{
					_giftLetter.Show();
				}
			});

			_isExpanded = false;
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -3f);
		}


		/// <summary>
		/// Example: a letter with tracing bought but not activated shows the active glyph, an
		/// unlocked draw button, and a play button at alpha 0.6 with its lock shown. Name letters
		/// always have play unlocked.
		/// </summary>
		public void UpdatePurchaseState()
		{
			_isActvied = _isNameLetter || PurchasesModel.IsLetterActived(_letter) || PurchasesModel.IsTraceEnabled(_letter);

			_letterActived.SetActive(_isActvied);
			_letterDeactived.SetActive(!_isActvied);
			
			bool isDrawEnabled = PurchasesModel.IsTraceEnabled(_letter);
			
			_drawLocked.SetActive(!isDrawEnabled);
			
			// Locked buttons are drawn at 0.6 alpha, unlocked ones at full alpha.
			MeshUtil.ChangeVerticesAlpha(_meshDraw, isDrawEnabled ? 1f : 0.6f);
			
			bool isPlayEnabled = PurchasesModel.IsLetterActived(_letter) || _isNameLetter;

			_playLocked.SetActive(!isPlayEnabled);
			MeshUtil.ChangeVerticesAlpha(_meshPlay, isPlayEnabled ? 1f : 0.6f);
		}

		#endregion

		#region Actions

		private void Expand()
		{
			if (_expandTweenSequence != null)
			{
				// Kill(true) completes the running sequence first, which also runs a pending
				// Shrink completion callback. The z of -5 and the gift Hide come after it, so they
				// override that callback's z of -1 and its gift Show.
				_expandTweenSequence.Kill(true);
			}

			_isExpanded = true;

			_expandTweenSequence = DOTween.Sequence();

			// The top flap slides from -1.45 to 1.1 and the bottom flap from 1.45 to -1.1 with a
			// bounce, while the tile grows to 1.15.
			_expandTweenSequence.Insert(0f, _transformTop.DOLocalMoveY(1.1f, 0.6f).SetEase(Ease.OutBounce));
			_expandTweenSequence.Insert(0f, _transformBottom.DOLocalMoveY(-1.1f, 0.6f).SetEase(Ease.OutBounce));
			// From 0.5 s the bottom flap comes forward from z 2 to z 1, ahead of the back plate at
			// z 1.5.
			_expandTweenSequence.Insert(0.5f, _transformBottom.DOLocalMoveZ(1f, 0.1f).SetEase(Ease.Linear));
			_expandTweenSequence.Insert(0f, transform.DOScale(1.15f, 0.6f).SetEase(Ease.OutBounce));

			// -5 is the lowest of the three depths a tile takes here (resting -1, shrinking -3).
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -5f);

			if (_giftLetter != null)
			{
				_giftLetter.Hide();
			}
		}

		#endregion

		#region Creation

		private void CreateBack()
		{
			// The back plate sits at z 1.5 and holds a shadow and a border rectangle, each 2.9
			// square (Size plus Border on both sides) with corner radius 0.35; the shadow is
			// shifted 0.26 down.
			var g = new GameObject("Back");
			g.transform.SetParent(this.transform, false);
			g.transform.localPosition = new Vector3(0, 0, 1.5f);

			var mesh = new Mesh();
			var meta = new MeshUtil.MetaMesh();

			var shadowColor = Colors.ColorShadow;
			var backColor = Colors.ColorBorder;

			var shadowCenter = Vector3.zero + new Vector3(0, -ShadowOffset, -2);
			var backCenter = Vector3.zero;

			MeshUtil.AddRoundedRect(meta, shadowCenter, Size + Border * 2f, Size + Border * 2f, Corner + Border, shadowColor);
			MeshUtil.AddRoundedRect(meta, backCenter, Size + Border * 2, Size + Border * 2, Corner + Border, backColor);

			MeshUtil.ApplyFor(mesh, meta);
			MeshUtil.ApplyMeshFor(mesh, g, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);
		}


		private void CreateBase()
		{
			var g = new GameObject("Base");
			_transformBase = g.transform;
			_transformBase.SetParent(this.transform, false);

			var mesh = new Mesh();
			var meta = new MeshUtil.MetaMesh();

			var colors = GetLetterColors();

			var outerCenter = Vector3.zero;
			// The inner rectangle is 2.23 tall and raised by 0.135, so its top meets the outer top
			// at 1.25 and its bottom stops at -0.98. That leaves a 0.27 band of colors[0] along
			// the bottom edge.
			var innerCenter = Vector3.zero + new Vector3(0, InnerOffset / 2f);

			// Two highlight strokes along y 1.03: a long one from x -1.03 to 0.65 and a short one
			// from 0.86 to 1.02, with a gap between them.
			var betweenLeftTopLeft = new Vector3(-1.03f, 1.03f);
			var betweenLeftTopRight = new Vector3(0.65f, 1.03f);
			var betweenRightTopLeft = new Vector3(0.86f, 1.03f);
			var betweenRightTopRight = new Vector3(1.02f, 1.03f);


			MeshUtil.AddRoundedRect(meta, outerCenter, Size, Size, Corner, colors[0]);
			MeshUtil.AddRoundedRect(meta, innerCenter, Size, Size - InnerOffset, Corner, colors[1]);

			MeshUtil.AddLine(meta.Vertices, meta.Triangles, meta.Colors, betweenLeftTopLeft, betweenLeftTopRight, 0.17f, colors[2], true, 12);
			MeshUtil.AddLine(meta.Vertices, meta.Triangles, meta.Colors, betweenRightTopLeft, betweenRightTopRight, 0.17f, colors[2], true, 12);

			MeshUtil.ApplyFor(mesh, meta);

			MeshUtil.ApplyMeshFor(mesh, g, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);
		}


		private void AddLetters()
		{
			AddActivedLetter();
			AddDeactivedLetter();
		}


		private void AddActivedLetter()
		{
			// The glyph mesh is looked up by the letter's first character only.
			var mesh = MeshUtil.LoadLetterMesh(_letter[0], LetterMeshValues.Font.Burbank);

			_letterActived = new GameObject("Actived");
			_letterActived.transform.SetParent(_transformBase, false);
			// Both glyph objects share this placement and scale, so switching between them needs
			// only SetActive.
			_letterActived.transform.localPosition = new Vector3(0, 0, -3);
			_letterActived.transform.localScale = Scale;

			MeshUtil.ApplyMeshFor(mesh, _letterActived, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);

			MeshUtil.ChangeVerticesColor(_letterActived.GetComponent<MeshFilter>().mesh, ColorLetter);

			// Name letters also get an outline in the name palette's first colour, one unit behind
			// the glyph.
			if (_isNameLetter)
			{
				var contour = new GameObject("contour");
				contour.transform.SetParent(_letterActived.transform, false);
				contour.transform.localPosition = new Vector3(0, 0, 1);

				var meshMeta = new MeshUtil.MetaMesh();

				LetterViewUtil.AddContour(meshMeta, mesh,
					LetterMeshValues.GetRingsHolesDataFor(_letter[0], LetterMeshValues.Font.Burbank),
					ColorsName[0],
					0.16f,
					1f
				);

				var meshContour = new Mesh();
				MeshUtil.ApplyFor(meshContour, meshMeta);

				MeshUtil.ApplyMeshFor(meshContour, contour, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);

			}
		}


		/// <summary>
		/// The locked glyph uses the same mesh tinted Colors.ColorTransparentLetter, with a
		/// half-transparent white dashed outline one unit behind it.
		/// </summary>
		private void AddDeactivedLetter()
		{
			var mesh = MeshUtil.LoadLetterMesh(_letter[0], LetterMeshValues.Font.Burbank);

			_letterDeactived = new GameObject("Deactived");
			_letterDeactived.transform.SetParent(_transformBase, false);
			_letterDeactived.transform.localPosition = new Vector3(0, 0, -3);
			_letterDeactived.transform.localScale = Scale;

			MeshUtil.ApplyMeshFor(mesh, _letterDeactived, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);
			MeshUtil.ChangeVerticesColor(_letterDeactived.GetComponent<MeshFilter>().mesh, Colors.ColorTransparentLetter);

			var dashedLines = LetterViewUtil.CreateDashedLinesFor(mesh,
				LetterMeshValues.GetRingsHolesDataFor(_letter[0], LetterMeshValues.Font.Burbank),
				ColorLetterContour,
				0.04f,
				0.12f,
				0.1f,
				1f
			);

			dashedLines.transform.SetParent(_letterDeactived.transform, false);
			dashedLines.transform.localPosition = new Vector3(0, 0, 1f);
		}


		private void CreateTop()
		{
			// The top flap starts at y -1.45, z 3; its draw button and lock are children, so they
			// travel with it during Expand and Shrink.
			var top = ViewUtil.CreateSimpleMesh("Top", "Textures/MainMenu/LettersImages/letter_button_active_top");

			_transformTop = top.transform;
			_transformTop.SetParent(this.transform, false);
			_transformTop.localPosition = new Vector3(0, -1.45f, 3);
			
			var draw = ViewUtil.CreateSimpleMesh("Draw", "Textures/MainMenu/LettersImages/letter_button_active_draw");
			
			_transformDraw = draw.transform;
			_transformDraw.SetParent(_transformTop);
			_transformDraw.localPosition = new Vector3(0, 1.26f, -1);
			
			_drawLocked = ViewUtil.CreateSimpleMesh("Lock", "Textures/MainMenu/LettersImages/lock_small");
			
			_drawLocked.transform.SetParent(_transformTop, false);
			
			// The lock's scale is divided by the flap's scale and by 1.15, the scale Expand gives
			// the tile. Once the tile is expanded these factors cancel, and the lock shows at its
			// created scale relative to the tile's parent.
			_drawLocked.transform.localScale = new Vector3(
				_drawLocked.transform.localScale.x / (_transformTop.localScale.x * 1.15f),
				_drawLocked.transform.localScale.y / (_transformTop.localScale.y * 1.15f),
				1
			);
			
			_drawLocked.transform.localPosition = new Vector3(0.57f, 1.74f, -1.5f);

			// Kept so UpdatePurchaseState can change the draw button's alpha.
			_meshTop = top.GetComponent<MeshFilter>().mesh;
			_meshDraw = draw.GetComponent<MeshFilter>().mesh;
		}


		private void CreateBottom()
		{
			// Mirrors CreateTop: the bottom flap starts at y 1.45 and holds the play button and
			// its lock.
			var bottom = ViewUtil.CreateSimpleMesh("Bottom", "Textures/MainMenu/LettersImages/letter_button_active_bottom");

			_transformBottom = bottom.transform;
			_transformBottom.SetParent(this.transform, false);
			_transformBottom.localPosition = new Vector3(0, 1.45f, 3);

			var play = ViewUtil.CreateSimpleMesh("Play", "Textures/MainMenu/LettersImages/letter_button_active_play");

			_transformPlay = play.transform;
			_transformPlay.SetParent(_transformBottom);
			_transformPlay.localPosition = new Vector3(0, -1.3f, -1);

			_playLocked = ViewUtil.CreateSimpleMesh("Lock", "Textures/MainMenu/LettersImages/lock_small");

			_playLocked.transform.SetParent(_transformBottom, false);

			_playLocked.transform.localScale = new Vector3(
				_playLocked.transform.localScale.x / (_transformBottom.localScale.x * 1.15f),
				_playLocked.transform.localScale.y / (_transformBottom.localScale.y * 1.15f),
				1
			);

			_playLocked.transform.localPosition = new Vector3(0.57f, -0.78f, -1.5f);

			_meshBottom = bottom.GetComponent<MeshFilter>().mesh;
			_meshPlay = play.GetComponent<MeshFilter>().mesh;
		}



		private void AddGiftLetterIfMust()
		{
			if (_isNameLetter)
			{
				// Only name letters get a gift, labelled with the upper-cased user name and hidden
				// at once if the name game has been played.
				_giftLetter = ViewUtil.Instantinate<GiftLetter>(GamePrefabPathes.GiftLetter, this.transform, false);
				_giftLetter.transform.localPosition = new Vector3(0, 0, -3);
				_giftLetter.Init(UsersModel.GetUserName().ToUpper());

				if (UsersModel.HasUserPlayedNameGame())
				{
					_giftLetter.Hide();
				}
			}
		}

		#endregion

		#region Handlers

		private void AddListeners()
		{
			// A base tap toggles expansion; draw and play taps check purchases again before
			// firing.
			AddListener<BoxCollider2D>(_transformBase, BaseTouchUpHandler);
			AddListener<CircleCollider2D>(_transformDraw, DrawTouchUpHandler);
			AddListener<CircleCollider2D>(_transformPlay, PlayTouchUpHandler);

			// _giftLetter is non-null here because AddGiftLetterIfMust creates it for every name
			// letter before this runs.
			if (_isNameLetter && !UsersModel.HasUserPlayedNameGame())
			{
				AddListener<BoxCollider2D>(_giftLetter.GetComponentInChildren<MeshFilter>().transform, GiftTouchUpHandler);
			}
		}

		/// <summary>
		/// Adds a collider of type T and then a TouchDispatcher to the button object; only the base
		/// also reports the initial press, which raises OnTouched.
		/// </summary>
		private void AddListener<T>(Transform _tranformButton, Action<object> Handler) where T : Collider2D
		{
			_tranformButton.gameObject.AddComponent<T>();
			var dispatcher = _tranformButton.gameObject.AddComponent<TouchDispatcher>();
			dispatcher.ActivateAdditionalChecking();
			dispatcher.OnTouchUp = Handler;

			if (_tranformButton == _transformBase)
			{
				dispatcher.OnTouched = BaseTouchedHandler;
			}
		}
		
		private void BaseTouchedHandler(object data)
		{
			OnTouched(this);
		}


		/// <summary>
		/// Inactive letters skip the voice-over and expansion but still raise OnSelected.
		/// </summary>
		private void BaseTouchUpHandler(object data)
		{
			if (_isActvied)
			{
				// Sound names follow "{language}_letter_{letter}": language code "en" and letter
				// "B" give "en_letter_B", while "Ñ" uses "ene" in place of the character.
				if (Letter == "Ñ")
				{
					SoundService.PlaySound(string.Format("{0}_letter_{1}", LocalizationModel.CurrentLanguageCode, "ene"), SoundService.SoundType.VoiceOver);
				}
				else
				{
					SoundService.PlaySound(string.Format("{0}_letter_{1}", LocalizationModel.CurrentLanguageCode, Letter), SoundService.SoundType.VoiceOver);
				}

				if (_isExpanded)
				{
					Shrink();
				}
				else
				{
					Expand();
				}
			}

			OnSelected(this);
		}

		private void DrawTouchUpHandler(object data)
		{
			// Checked against PurchasesModel rather than the lock state, so a purchase made since
			// the last UpdatePurchaseState already counts.
			if (PurchasesModel.IsTraceEnabled(_letter))
			{
				OnWantDraw(_letter);
			}
			else
			{
				// With purchases enabled the buy popup appears; otherwise a coming-soon popup
				// appears.
				PopupSystem.Instance.Show(OptionsModel.PurchasesEnabled ? PopupType.BuyTraceConfirmation : PopupType.ComingSoon);
			}
		}

		private void PlayTouchUpHandler(object data)
		{
			if ((PurchasesModel.IsLetterActived(_letter) || _isNameLetter))
			{
				OnWantPlay(_letter);
			}
			else
			{
				PopupSystem.Instance.Show(OptionsModel.PurchasesEnabled ? PopupType.BuyConfirmation : PopupType.ComingSoon);
			}
		}

		/// <summary>
		/// Always expands, even from the expanded state, where the new sequence targets the same
		/// end positions.
		/// </summary>
		private void GiftTouchUpHandler(object data)
		{
			Expand();
			OnSelected(this);
		}

		#endregion

		#region Helper

		private Color[] GetLetterColors()
		{
			// Name letters and "Ñ" use the name palette. Any other letter takes a palette by its
			// position in Config.UsualAlphabet, cycling through four: index 5 gives 5 % 4 = 1,
			// ColorsClay.
			if (_isNameLetter || Letter.Equals("Ñ"))
			{
				return ColorsName;
			}

			var index = Array.FindIndex(Config.UsualAlphabet, (s) => { return s.Equals(_letter); });
			return LetterColors[index % 4];
		}


		#endregion
	}
}
