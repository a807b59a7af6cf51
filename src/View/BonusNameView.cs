/*
 * Runs the name mini game screen. It creates the paint, paper, panel, name and sticker managers,
 * wires their callbacks to its handlers, and builds the background, paper, panel, the user's name
 * and the sticker container. Choosing a brush for letters stores it so later letter touches paint
 * with it, while choosing one for the paper paints the paper at once and clears the stored brush.
 * When every letter is painted the accept button is enabled, and accepting turns on a quad
 * collider and finishes the game. Sharing pauses the stickers behind a parental gate and shares a
 * screenshot only if the gate is passed. Update hides the panel on a downward swipe in the lower
 * third of the screen and shows it on any other touch end.
 */
using System;
using UnityEngine;
using Velterel.Constants;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.BonusNameUtils;
using Velterel.View.Utils;
using Velterel.View.BonusNameConstants;
using Velterel.View.BonusNameManagers;
using Velterel.View.BonusNameItems;
using Velterel.View.BonusNameVO;
using Velterel.View.Components;
using Velterel.Model;

namespace Velterel.View
{
public class BonusNameView : BaseMiniGameView
{
        #region Inject
        [Inject]
        public ISocialFeaturesService SocialFeaturesService { get; set; }
        #endregion Inject
	
	private PaintManager _paintManager;
	private PaperManager _paperManager;
	private PanelManager _panelManager;
	private NameManager _nameManager;
	private StikersManager _stikersManager;

	/// <summary>
	/// Null means letter touches play a sound but paint nothing.
	/// </summary>
	private BrushVO _brush;
	
	private Vector2 _startTouchPos;
	
	/// <summary>
	/// True only while a touch that began in the lower third of the screen is being followed.
	/// </summary>
	private bool _detectingSlide = false;
	
	/// <summary>
	/// Switched on only when the accept button is pressed.
	/// </summary>
	[SerializeField] private GameObject _goQuadCollider;
	
	protected override MiniGame GetMiniGameValue ()
	{
		return MiniGame.BonusName;
	}
	
	protected override void InitGame ()
	{
		// The managers must exist first, because building the content calls into them.
		CreateManagers();
		CreateContent();
	}
	
	protected override void StartGame()
	{	
		// Replaces any earlier accept callback.
		_miniGameUI.OnAcceptClicked = () => {
			
			_goQuadCollider.SetActive(true);
			
			Finish( 0f );
		};
	}
	
	protected override void Start ()
	{
		base.Start ();
	}
	
	private void Update ()
	{
		// Touch y counts in pixels from the bottom of the screen, and Screen.height / 3 is integer
		// division, 360 for a height of 1080.
		if( TouchUtil.IsTouchBegin && TouchUtil.GetTouchPosition().y < Screen.height / 3 )
		{
			_startTouchPos = TouchUtil.GetTouchPosition();
			
			_detectingSlide = true;
		}
		//если palet_panel hide_palet_pos.y > palet_panel show_palet_pos.y + Screen.height / 8 (1/8 часть пикселей экрана)
		//и если abs( hide_palet_pos.x - show_palet_pos.x ) < Screen.width / 8
		//то запустить механизм hide_palet_panel
		else if( _detectingSlide && TouchUtil.IsTouchEnd && TouchUtil.GetTouchPosition().y < Screen.height / 3
			&& _startTouchPos.y - TouchUtil.GetTouchPosition().y > Screen.height / 8f
			&& Mathf.Abs( _startTouchPos.x - TouchUtil.GetTouchPosition().x ) < Screen.width / 8f )
		{
			// Reached when that touch also ends in the lower third, more than an eighth of the
			// screen height lower and less than an eighth of its width sideways; on 1920 by 1080
			// that is more than 135 px down and under 240 px across.
			_panelManager.HidePanel();
			
			_detectingSlide = false;
		}
		else if( TouchUtil.IsTouchEnd )
		{
			// Every other touch end, anywhere on the screen, stops the swipe and shows the panel
			// again.
			_detectingSlide = false;
			
			_panelManager.ShowPanel();
		}
		
		//стикеры движутся в свою сторону
		if( _stikersManager != null )
		{
			// Guarded because the manager only exists after CreateManagers.
			_stikersManager.Update();
		}
	}
	
	private void CreateManagers ()
	{
		//Создание менеджеров работающих на экране
		_paintManager = new PaintManager();
		
		// Paper, panel and name managers share one PaintManager, while the sticker manager gets
		// the paper manager.
		_paperManager = new PaperManager( transform, _paintManager );
		
		_panelManager = new PanelManager( transform, _paintManager );
		
		_nameManager = new NameManager( transform, _paintManager );
		
		_stikersManager = new StikersManager( transform, _paperManager );
		
		//добавление слушателей событий в менеджеры
		_panelManager.OnBrushSelected = BrushSelectedHandler;
		
		_panelManager.OnShareSelected = ShareSelectedHandler;
		
		_panelManager.OnStikerTouched = StikerTouchedHandler;
		
		_nameManager.OnLetterTouched = LetterTouchedHandler;
		
		_nameManager.OnAllLettersPainted = AllLettersPaintedHandler;
	}
	
	private void CreateContent ()
	{		
		//фон		
		WaveBackgroundViewUtil.CreateWaveBackground( transform );
		
		CreateBackgroundElements();
		
		//создание лаймовой бумаги
		_paperManager.CreatePaper();
		
		//панель с палитрой и стикерами, с кнопкой "поделиться"
		_panelManager.CreatePanel();
		
		//имя
		_nameManager.Place( UsersModel.GetUserName() );
		
		//контейнер для стикеров - он один на всю фигню, и они его не меняют
		_stikersManager.CreateContainer();
	}
	
	private void CreateBackgroundElements ()
	{
		//дополнительные декорации
		GameObject container_left = new GameObject( "leftAdditionalElements" );
		container_left.transform.SetParent( transform );
		// The containers sit on the left and right view edges at z 50, and their children are
		// placed relative to those edges, such as -12.27 + 10.56 = -1.71 for the first left
		// element.
		container_left.transform.localPosition = new Vector3( -ViewValues.ViewWidthHalf, 0f, 50f );
		
		GameObject container_right = new GameObject( "rightAdditionalElements" );
		container_right.transform.SetParent( transform );
		container_right.transform.localPosition = new Vector3( ViewValues.ViewWidthHalf, 0f, 50f );

		GameObject left_1 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg1", "Textures/MiniGames/Name/bg_0", container_left.transform );
		left_1.transform.localPosition = new Vector3( -12.27f + 10.56f, 3.25f, 0f );
		
		GameObject left_2 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg2", "Textures/MiniGames/Name/bg_1", container_left.transform );
		left_2.transform.localPosition = new Vector3( -13.04f + 10.56f, -3.12f, 0f );
		
		GameObject left_3 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg3", "Textures/MiniGames/Name/bg_2", container_left.transform );
		left_3.transform.localPosition = new Vector3( -13.38f + 10.56f, -4.7f, 0f );
		
		GameObject right_1 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg4", "Textures/MiniGames/Name/bg_3", container_right.transform );
		right_1.transform.localPosition = new Vector3( 1.33f, 2.74f, 0f );
		
		GameObject right_2 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg5", "Textures/MiniGames/Name/bg_4", container_right.transform );
		right_2.transform.localPosition = new Vector3( 6.12f, -1.45f, 0f );
		
		GameObject right_3 = Velterel.View.Utils.ViewUtil.CreateSimpleMesh( "bg6", "Textures/MiniGames/Name/bg_5", container_right.transform );
		right_3.transform.localPosition = new Vector3( 1.97f, -4.02f, 0f );
	}
	
	private void BrushSelectedHandler (BrushVO brush, bool isForLetter)
	{
		if( isForLetter )
		{
			// A brush for letters is kept for later letter touches and nothing is painted yet.
			_brush = brush;
		}
		else
		{
			// A paper brush paints the paper and clears the letter brush, so letters stay
			// unpainted until a letter brush is chosen again.
			_brush = null;
			
			_paperManager.PaintBy( brush );
		}
	}

	private void StikerTouchedHandler (StickerVO sticker)
	{
		// Random.Range with ints excludes the upper bound, so the sound name ends in 01 to 05.
		SoundService.PlaySound (string.Concat("sfx_name_game_color_letter_0", UnityEngine.Random.Range(1, 6).ToString()));
		
		_stikersManager.Add( sticker );
	}

	private void LetterTouchedHandler (Letter letter)
	{
		
		SoundService.PlaySound (string.Concat("sfx_name_game_color_letter_0", UnityEngine.Random.Range(1, 6).ToString()));
		
		// The sound plays on every letter touch; painting needs a stored letter brush.
		if( _brush != null )
		{
			_nameManager.Paint( letter, _brush );
		}
	}

	private void AllLettersPaintedHandler ()
	{
		_miniGameUI.ActivateAcceptButton();
	}
	
	private void ShareSelectedHandler ()
	{
		// Stickers ignore touches while the gate is open.
		_stikersManager.DeactivateStickers();
		
		ParentalGate gateParental = Velterel.View.Utils.ViewUtil.Instantinate<ParentalGate>( UIPrefabPathes.Common.ParentalGate, _miniGameUI.transform );
		
		gateParental.OnFinished = ( bool result ) => 
		{
			// The gate is removed and the stickers resume whatever the result.
			GameObject.Destroy( gateParental.gameObject );
			
			_stikersManager.ActivateStickers();
			
			if( result )
			{
				// Both outcomes are logged, and only a passed gate shares the screenshot with the
				// user's name.
				AnalyticsService.Log("ParentalGatePassed", "ShareNameMiniGameTarget", string.Empty);
				
				SocialFeaturesService.ShareCurrentScreenshot(UsersModel.GetUserName());
			}
			else
			{
				AnalyticsService.Log("ParentalGateFailed", "ShareNameMiniGameTarget", string.Empty);
			}
		};
	}
}
}
