/*
 * Shows the lock screen for a letter: a panel with the letter drawn as a filled mesh with a dashed
 * contour, an unlock button, and one shortcut button. Show stores the three callbacks and scales
 * the panel in, then the buttons. A single _isInteractible flag gates all three touch handlers.
 * Any accepted tap clears it, and it is set again when the unlock button finishes appearing or
 * when MarkAsInteractible is called from outside.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.View.Components;
using Velterel.Model;
using Velterel.View.Utils;
using Velterel.Service;

namespace Velterel.View.IntroSubviews {
	public class LockSubview : MonoBehaviour {
		//Dispatches
		
		//Services
		
		//Consts
		
		//Models
		
		//Vars
		private System.Action _onDrawClicked = ()=>{};
		private System.Action _onGamesClicked = ()=>{};
		private System.Action _onUnlockClicked = ()=>{};
		private string _nextLetter;
		/// <summary>
		/// Starts false, so taps are ignored until the unlock button has scaled in.
		/// </summary>
		private bool _isInteractible;
		
		//Components
		[SerializeField] private GameObject _gameObjectLocked;
		[SerializeField] private GameObject _gameObjectUnlock;
		[SerializeField] private GameObject _gameObjectDraw;
		[SerializeField] private GameObject _gameObjectGames;
		
		[SerializeField] private TouchDispatcher _touchDispatcherGames;
		[SerializeField] private TouchDispatcher _touchDispatcherDraw;
		[SerializeField] private TouchDispatcher _touchDispatcherUnlock;
		
		/// <summary>
		/// Built once; later Show calls reuse it even if the letter differs.
		/// </summary>
		private GameObject _gameObjectLetter;
		
		//Constants
		private static Color ColorLetterContour = ColorUtil.FromHex("fbde92", 255);
		private static Color ColorLetterFill = ColorUtil.FromHex("fa9b01", 255);
		
		//Properties
		
		//Methods
		
		//Public
		
		public void Show(string nextLetter, 
		                 System.Action OnDrawClicked,
		                 System.Action OnGamesClicked,
		                 System.Action OnUnlockClicked) {
			_nextLetter = nextLetter;
			_onDrawClicked = OnDrawClicked;
			_onGamesClicked = OnGamesClicked;
			_onUnlockClicked = OnUnlockClicked;
			
			CreateLetterIfNotYet();
			
			ShowImpl();
		}
		
		public void MarkAsInteractible() {
			_isInteractible = true;
		}
		
		public void Hide() {
			HideImpl();
		}
		
		//Private
		#region Unity
		private void Start() {
			// Handlers are wired once here; Show only swaps the callbacks they end up calling.
			_touchDispatcherGames.OnTouched = GamesTouchedHandler;
			_touchDispatcherDraw.OnTouched = DrawTouchedHandler;
			_touchDispatcherUnlock.OnTouched = UnlockTouchedHandler;
		}
		#endregion
		
		#region Impl
		private void CreateLetterIfNotYet() {
			if (_gameObjectLetter == null) {
				// Only the first character of the letter picks the mesh.
				Mesh letterMesh = MeshUtil.LoadLetterMesh(_nextLetter[0], Constants.LetterMeshValues.Font.Burbank);
				
				_gameObjectLetter = new GameObject("Letter Deactived");
				_gameObjectLetter.transform.SetParent(_gameObjectLocked.transform, false);
				
				_gameObjectLetter.transform.localPosition = new Vector3(0, 1.7f, -2);
				
				MeshUtil.ApplyMeshFor(letterMesh, _gameObjectLetter, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial, false);
				// Recolouring the vertices under the vertex-colour-only material paints the whole
				// letter in the fill colour.
				MeshUtil.ChangeVerticesColor(_gameObjectLetter.GetComponent<MeshFilter>().mesh, ColorLetterFill);
				
				
				GameObject lettersContour = LetterViewUtil.CreateDashedLinesFor(letterMesh, 
				                                                                Constants.LetterMeshValues.GetRingsHolesDataFor(_nextLetter[0], Constants.LetterMeshValues.Font.Burbank),
				                                                                ColorLetterContour,
				                                                                dashThick: 0.04f,
				                                                                dashLong: 0.07f,
				                                                                dashGap: 0.1f,
				                                                                scale: 1.0f);
				lettersContour.transform.SetParent(_gameObjectLetter.transform, false);
				// One unit further forward in local Z than the fill, so the dashed contour draws
				// over it.
				lettersContour.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
		
		private void ShowImpl() {		
			// Buttons appear only after the panel finishes scaling up.
			Activate(_gameObjectLocked, ActivateButtons);
		}
		
		private void ActivateButtons() {
			// In the Games set the Draw button is shown, and in any other set the Games button,
			// matching HideImpl and CallDrawOrGames.
			bool showGames = ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games;
			
			Activate(_gameObjectUnlock, MarkAsInteractible);
			Activate(showGames ? _gameObjectDraw : _gameObjectGames);
		}
		
		private void CallUnlock() {
			_onUnlockClicked();
		}
		
		private void CallDrawOrGames() {
			HideImpl();
			bool showGames = ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games;
			
			// The 0.325 s wait lets the hide animation play before the callback opens another
			// screen. In the Games set this calls the draw callback, otherwise the games callback.
			StartCoroutine(CallAfterDelayCoroutine(showGames ? _onDrawClicked : _onGamesClicked));
		}
		
		private void HideImpl() {
			Deactivate(_gameObjectLocked);
			Deactivate(_gameObjectUnlock);
			Deactivate(ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games ? _gameObjectDraw : _gameObjectGames);
		}
		
		//Callbacks
		private void GamesTouchedHandler(object data) {
			// Clearing the flag first blocks every button until it is set again, so a double tap
			// can't fire twice.
			if (_isInteractible) {
				_isInteractible = false;
				SoundService.PlaySound("sfx_ui_boing", SoundService.SoundType.SFX);
				TweensUtil.DoBump(_gameObjectGames.transform, ()=> {CallDrawOrGames();});
			}
		}
		private void DrawTouchedHandler(object data) {
			if (_isInteractible) {
				_isInteractible = false;
				SoundService.PlaySound("sfx_ui_boing", SoundService.SoundType.SFX);
				TweensUtil.DoBump(_gameObjectDraw.transform, ()=> {CallDrawOrGames();});
			}
		}
		private void UnlockTouchedHandler(object data) {
			if (_isInteractible) {
				_isInteractible = false;
				SoundService.PlaySound("sfx_ui_boing", SoundService.SoundType.SFX);
				TweensUtil.DoBump(_gameObjectUnlock.transform, ()=> {CallUnlock();});
			}
		}
		#endregion
		
		#region Helpers
		/// <summary>
		/// Scale is reset to one before the tween so a half-finished scale-down doesn't carry into
		/// the scale-up; a null callback becomes a no-op.
		/// </summary>
		private void Activate(GameObject go,
		                      System.Action onFinished = null) {
			go.SetActive(true);
			go.transform.localScale = Vector3.one;
			TweensUtil.DoScaleUp(go.transform, onFinished == null ? ()=> {} : onFinished);
		}
		
		private void Deactivate(GameObject go) {
			go.transform.localScale = Vector3.one;
			// The object is deactivated only after the scale-down finishes, so the shrink stays
			// visible.
			TweensUtil.DoScaleDown(go.transform, ()=> {go.SetActive(false);});
		}
		#endregion
		
		#region Impl
		private IEnumerator CallAfterDelayCoroutine(System.Action Callback	) {
			yield return new WaitForSeconds(0.325f);
			Callback();
		}
		#endregion
	}
}
