/*
 * Plays the short letter intro before a mini game, or a lock screen when the letter is not
 * available in the current activity set. Play stores the letter and two callbacks and checks
 * purchases. When the letter is available, it creates a fading background and runs a per-game
 * animation that ends through Finish, which fades the background out before calling _onFinish.
 * When it is locked, LockSubview's buttons either dispatch a request to open another mini game or
 * go through a parental gate and a store popup, after which availability is checked again and the
 * intro may start.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using strange.extensions.mediation.impl;
using Velterel.Model;
using Velterel.View.OutroManagers;
using Velterel.View.Utils;
using Velterel.Constants;
using Velterel.Controller;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.View.Components;
using Velterel.View.IntroSubviews;
using Velterel.Service;

namespace Velterel.View {
	public class Intro : EventView {
		
		//Dispatches
		
		//Services
		
		//Consts
		
		//Models
		private MiniGame _miniGame;
		private string _letter;
		/// <summary>
		/// Both callbacks default to no-op lambdas, so they can be called before Play assigns them.
		/// </summary>
		private System.Action _onFinish = ()=>{};
		private System.Action _onMiniGameLoaded = ()=>{};
		
		//Vars
		private BackgroundManager _backgroundManager;
		/// <summary>
		/// Bone animations created here, kept so OnDestroy can detach any still registered with the
		/// world clock.
		/// </summary>
		private List<Armature> _armatures = new List<Armature>();
		private ParentalGate _parentalGate;
		/// <summary>
		/// Set while a parental gate is open, so repeated unlock taps don't stack gates.
		/// </summary>
		private bool _parentalGateNow;
		
		//Components
		private IMiniGameUI _miniGameUI;
		
		[SerializeField] private LockSubview _lockSubview;
		
		//Methods
		
		//Public
		public void Play(MiniGame miniGame, 
		                 IMiniGameUI miniGameUI, 
		                 string letter, 
		                 System.Action OnFinish, 
		                 System.Action OnMiniGameLoaded) {
			_miniGame = miniGame;
			_miniGameUI =  miniGameUI;
			_letter = letter;
			_onFinish = OnFinish;
			_onMiniGameLoaded = OnMiniGameLoaded;

			if (CurrentActivityActive()) {
				PlayImpl();
			} else {
				CreateBackground();
				ShowLock();
			}
		}
		
		//Private
		#region Unity
		void OnDestroy() {
			_armatures.ForEach((Armature a)=> {Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(a);});
		}
		#endregion
		
		#region Impl
		private void PlayImpl() {
			// The loaded callback fires before any animation, including for mini games that have
			// no intro.
			_onMiniGameLoaded();
			
			if (_miniGame == MiniGame.Tracing) {
				CreateBackground();
				PlayTubTimeIntroImpl();
			} else if (_miniGame == MiniGame.Clay) {
				CreateBackground();
				PlayClayIntroImpl();
			} else if (_miniGame == MiniGame.Robots) {
				CreateBackground();
				PlayRobotsIntroImpl();
			} else {
				// PlayImpl creates no background on this branch, so _onFinish is called directly
				// instead of through Finish.
				_onFinish();
			}
		}
		
		private void CreateBackground() {
			_backgroundManager = new BackgroundManager(transform, this);
			_backgroundManager.FadeIn();
		}
		
		private void PlayClayIntroImpl() {
			GameObject go = ViewUtil.CreateSimpleMesh(_letter, TexturePathes.ClayDirectory + _letter, transform);
			go.transform.localScale = go.transform.localScale*3;
			
			//Just not to be in background :-)
			go.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
			
			Mesh m = go.GetComponent<MeshFilter>().mesh;
			// Fades in over 0.5 s and bumps, holding for 3 s. It then fades out and destroys the
			// mesh before finishing.
			FadingUtil.FadeMeshAlpha(m, this, 0.0f, 1.0f, 0.5f, ()=> {
				TweensUtil.DoBump(go.transform, ()=> {
					// A destroyed Unity object compares equal to null, so this skips the fade-out
					// if the view went away during the 3-second hold.
					if (this != null) {
						FadingUtil.FadeMeshAlpha(m, this, 1.0f, 0.0f, 0.5f, ()=> {
							UnityEngine.MonoBehaviour.Destroy(go);
							Finish();
						});
					}
				}, 
				               finishDelay: 3.0f, 
				               startDelay: 0.0f);
			});
		
		}
		
		private void PlayTubTimeIntroImpl() {
			GameObject go = MeshWithLetterViewUtil.CreateBubbleWithLetter(_letter, transform);
			go.transform.localScale = go.transform.localScale*3;
			
			//Just not to be in background :-)
			go.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
			
			Mesh m = go.GetComponent<MeshFilter>().mesh;
			TweensUtil.DoScaleUp(go.transform, ()=> {
				TweensUtil.DoBump(go.transform, ()=> {
					WaitForTouch(go, ()=> {
						Explode(go);
					});
				}, 
				               finishDelay: 0.0f,
				               startDelay: 0.0f);
			});
		}
		
		private void WaitForTouch(GameObject go, System.Action OnTouched) {
			// The collider gives the bubble or plate a surface for touches to hit.
			go.AddComponent<MeshCollider>();
			HandViewUtil.WaitForTouch(go, transform, OnTouched);
		}
		
		private void Explode(GameObject go, bool isRobots = false) {
			//Deactivate bubble
			TweensUtil.DoScaleDown(go.transform);
			
			if (isRobots) {
				Armature smokeArmature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.OutroDirectory + "Smoke/", 
				                                                            BoneAnimations.Names.OutroSmoke, 
				                                                            false, 
				                                                            false);
				smokeArmature.Display.UnityTransform.SetParent(transform, false);
				smokeArmature.Display.UnityTransform.localPosition = new Vector3(1, 0, -4);
				
				// Tracked until OnComplete fires, so an intro destroyed mid-animation still
				// removes it from the world clock.
				_armatures.Add(smokeArmature);
				
				String animName = BoneAnimations.MetaData.GetFor(BoneAnimations.Names.OutroSmoke).BaseAnimationName;
				smokeArmature.GoFirstFrame(animName);
				smokeArmature.Animation.GotoAndPlay(animName);
				smokeArmature.Animation.OnComplete = () => {
					_armatures.Remove(smokeArmature);
					Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(smokeArmature);
					UnityEngine.MonoBehaviour.Destroy(smokeArmature.Display.UnityTransform.gameObject);
					Finish();
				};
			} else {
				TypicalSplashManager tsManager = new TypicalSplashManager(transform, _armatures, this);
				tsManager.Play(_letter, Finish);
				// Integer Range excludes its upper bound, so the sound suffix is 1 or 2.
				SoundService.PlaySound("sfx_tubtime_bubble_pop_correct_0" + UnityEngine.Random.Range(1,3), SoundService.SoundType.SFX);
			}
		}
		
		private void PlayRobotsIntroImpl() {
			GameObject go = MeshWithLetterViewUtil.CreatePlateWithLetter(_letter, transform);
			
			//Just not to be in background :-)
			go.transform.localPosition = new Vector3(0.0f, 0.0f, -2.0f);
			
			Mesh m = go.GetComponent<MeshFilter>().mesh;
			TweensUtil.DoScaleUp(go.transform, ()=> {
				WaitForTouch(go, ()=> {
					Explode(go, true);
				});
			});
		}
		
		private void Finish() {
			_backgroundManager.FadeOut(()=> {_onFinish();});
		}
		
		//Lock
		private void ShowLock() {
			_lockSubview.Show(_letter, LockDrawHandler, LockGamesHandler, LockUnlockHandler);
		}
		
		private void LockDrawHandler() {
			// Both lock shortcuts open a game for the letter A at index 0, not for the locked
			// letter.
			dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new OpenMiniGame(MiniGame.Tracing, "A", 0));
		}
		
		private void LockGamesHandler() {
			dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new OpenMiniGame(ActivitiesSet.GetGameFor(0), "A", 0));
		}
		
		private void LockUnlockHandler() {
			if (_parentalGateNow == false) {
				// The gate is placed under the parent of the mini game UI, so _miniGameUI must be
				// a BaseMiniGameUIView.
				Transform root = (_miniGameUI as BaseMiniGameUIView).transform.parent;
				_parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, root, false);
				_parentalGate.OnFinished = ParentalGateFinishedHandler;
				_parentalGateNow = true;
			}
		}
		private void ParentalGateFinishedHandler(bool result) {
			// The gate is destroyed on either outcome; a failed gate only re-enables the lock
			// buttons.
			MonoBehaviour.Destroy(_parentalGate.gameObject);
			_parentalGateNow = false;
			if (result == true) {
				PopupSystem.Instance.Show(PopupType.Store, null, PurchasePopupFinishedHandler);
			} else {
				_lockSubview.MarkAsInteractible();
			}
		}
		
		private void PurchasePopupFinishedHandler(object result) {
			// Availability is checked again whatever the popup returned, and the intro only starts
			// if the letter is now unlocked.
			if (CurrentActivityActive()) {
				_lockSubview.Hide();
				PlayImpl();
			} else {
				_lockSubview.MarkAsInteractible();
			}
		}
		
		private bool CurrentActivityActive() {
			// Only the first character of _letter is checked, so it must be non-empty; sets other
			// than Games and Draw always count as locked.
			if (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games && PurchasesModel.IsLetterActived(_letter[0].ToString())) {
				return true;
			} else if (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Draw && PurchasesModel.IsTraceEnabled(_letter[0].ToString())) {
				return true;
			}
			
			return false;
		}
		#endregion
	}
}
