/*
 * Runs a puzzle mini-game in which the player drags pieces of a letter back to their home
 * positions while two animated faces react. InitGame builds the container, letter, faces, hint and
 * background, then starts an intro coroutine that makes the scene interactable at its end;
 * StartGame maps the difficulty to an accuracy divisor. Each frame, while the game is
 * interactable, started and not finished, Update reads touch input to pick, drag and release
 * pieces, then drives the idle hint and the face animations. A release near the local origin
 * tweens the piece there and counts it; any other release tweens it back. Once every piece is
 * counted and the green face's animation completes, the final animations play and EndGame runs a
 * second later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Utils;
using DG.Tweening;
using Velterel.Utils;
using Velterel.Model;

namespace Velterel.View
{
	public class PuzzleView : BaseMiniGameView
	{
		private bool isDraggingLetter;
		/// <summary>
		/// Becomes true only at the end of PlayIntroAnimation, so input is ignored during the
		/// intro.
		/// </summary>
		private bool isInteractable;
		
		private GameObject _mainContainer;
		
		private const string pathToAssets = "Textures/MiniGames/Puzzle/";

		private GameObject lamp;
		private LetterParts letter;
		private Armature redFace;
		private Armature greenFace;

		private GameObject pointer0;
		private GameObject arrow0;

		private Transform dragObject;
		/// <summary>
		/// Pieces already counted as correct; picking one of these again is refused.
		/// </summary>
		private List<Transform> placedParts = new List<Transform>();
		
		private BoxCollider redFaceCollider;
		private BoxCollider greenFaceCollider;
		
		Sequence hintSequence;
		/// <summary>
		/// Seconds of idle time, counted in componentTime, before the pointer and arrow hint
		/// appear.
		/// </summary>
		private float hintTime = 7f;
		private float componentTime = 0f;
		/// <summary>
		/// Set once the puzzle is complete; it stops all per-frame input and visual updates.
		/// </summary>
		private bool stopComponent = false;
		private bool isPlayingHintAnimation;
		
		Sequence dragSequence;
		/// <summary>
		/// Snap tolerance is easyAccuracy / accuracyDifficulty on both axes: difficulty 1 gives 2/1
		/// = 2 units, difficulty 7 gives 2/5 = 0.4 units.
		/// </summary>
		float easyAccuracy = 2f;
		public float accuracyDifficulty;
		private Vector3 startDragValue;
		private Vector3 startPosition;
		/// <summary>
		/// True while a release tween runs; new pieces cannot be picked until the Y tween
		/// completes.
		/// </summary>
		bool _isTweenInProcess;
		int correctLettersCount;
		
		protected override MiniGame GetMiniGameValue()
		{
			return MiniGame.Puzzle;
		}

		protected override void InitGame()
		{
			CreateStartContent();
		}

		protected override void StartGame()
		{
			// Difficulties 2 and 3, and 5 and 6, share a divisor; values outside 1 to 7 leave
			// accuracyDifficulty unchanged.
			switch(_localizedDifficulty)
			{
			case 1:
				accuracyDifficulty = 1;
				break;
			case 2:
				accuracyDifficulty = 2;
				break;
			case 3:
				accuracyDifficulty = 2;
				break;
			case 4:
				accuracyDifficulty = 3;
				break;
			case 5:
				accuracyDifficulty = 4;
				break;
			case 6:
				accuracyDifficulty = 4;
				break;
			case 7:
				accuracyDifficulty = 5;
				break;
			}
		}
		
		private void Update()
		{
			if(!stopComponent && isInteractable && _isStarted && !_isFinished)
			{
				CheckUserActivity();
				UpdateCurrentVisualState();
			}
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// The faces are detached from WorldClock so it no longer advances their armatures
			// after this view is gone.
			WorldClock.Clock.Remove(redFace);
			WorldClock.Clock.Remove(greenFace);
			
			if(dragSequence != null)
			{
				dragSequence.Kill();
			}
			
			letter.OnDestroy();
		}
	
		private void CreateStartContent()
		{
			CreateMainContainer();
			CreateLetter();
			CreateRedFace();
			CreateGreenFace();
			CreateHint();

			StartCoroutine("PlayIntroAnimation");
			// On narrow views the whole container is scaled to 0.8; the drag code applies a 1.2
			// factor under the same width check.
			if (ViewValues.ViewWidth <= 17) _mainContainer.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
			CreateBackground();

		}
		
		private void CreateMainContainer()
		{
			_mainContainer = new GameObject("MiniGameContainer");
			_mainContainer.transform.SetParent(transform);
		}
		
		private void CreateBackground()
		{
			// The background is parented to this view, not the container, so the narrow-view scale
			// does not shrink it.
			ViewUtil.CreateFullScreenMesh("background", pathToAssets + "background", transform);

			lamp = ViewUtil.CreateSimpleMesh("lamp", pathToAssets + "lamp", _mainContainer.transform);
			lamp.transform.localPosition = new Vector3(4.558f, 3.406f, 7f);
			lamp.SetActive(false);
		}

		private void CreateLetter()
		{
			GameObject LettersContainer = new GameObject("letter");
			LettersContainer.transform.SetParent(_mainContainer.transform);
			letter = LettersContainer.AddComponent<LetterParts>();
			// The second argument is 1 for difficulty 1 to 2, 2 for 3 to 5, and 3 for anything
			// higher.
			letter.Init(_letter, _localizedDifficulty <= 2 ? 1 : (_localizedDifficulty <= 5) ? 2 : 3);
		}

		private void CreateRedFace()
		{
			string boneAnimationFolderPath = "BoneAnimations/MiniGames/Puzzle/";
			
			redFace = ViewUtil.CreateMeshedBoneAnimation(boneAnimationFolderPath + "RedFace/", "RedFace", false, false);

			// SetParent keeps the world position, but the next line replaces the local position
			// anyway.
			redFace.Display.UnityTransform.SetParent(_mainContainer.transform, true);
			redFace.Display.UnityTransform.localPosition = new Vector3(-4.65f, -0.31f, 3f);
			
			GameObject bg = ViewUtil.CreateSimpleMesh("red_face", pathToAssets + "bg_1", _mainContainer.transform);
			bg.transform.localPosition = new Vector3(-4.29f, 0.07f, 99f);
			
			Quaternion quat = redFace.Display.UnityTransform.localRotation;
			quat.eulerAngles = new Vector3(0f, 0f, 2.89f);
			redFace.Display.UnityTransform.localRotation = quat;
			
			// This collider only receives taps that trigger the red face's fun animation; its box
			// is offset from the armature's pivot.
			redFaceCollider = redFace.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
			redFaceCollider.center = new Vector3(0.35f, 4f, 0f);
			redFaceCollider.size = new Vector3(8.11f, 1.98f, 1f);
		}

		private void CreateGreenFace()
		{
			string boneAnimationFolderPath = "BoneAnimations/MiniGames/Puzzle/";
			
			greenFace = ViewUtil.CreateMeshedBoneAnimation(boneAnimationFolderPath + "GreenFace/", "GreenFace", false, false);
			
			greenFace.Display.UnityTransform.SetParent(_mainContainer.transform, true);
			greenFace.Display.UnityTransform.localPosition = new Vector3(2.1f, -2.09f, 3f);
			
			GameObject bg = ViewUtil.CreateSimpleMesh("green_face", pathToAssets + "bg_2", _mainContainer.transform);
			bg.transform.localPosition = new Vector3(4.23f, -0.31f, 99f);
			
			greenFaceCollider = greenFace.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
			greenFaceCollider.center = new Vector3(2.16f, -0.9f, 0f);
			greenFaceCollider.size = new Vector3(8.29f, 2.18f, 1f);
		}
		
		private void CreateHint()
		{
			// The pointer and arrow start hidden and are shown by UpdateCurrentVisualState after
			// the idle time.
			pointer0 = ViewUtil.CreateSimpleMesh("pointer_00", TexturePathes.Common.Hand, _mainContainer.transform);
			pointer0.transform.localPosition = new Vector3(-1.47f, 0f, 1f);
			pointer0.SetActive(false);
			arrow0 = ViewUtil.CreateSimpleMesh("arrow", "Textures/MiniGames/Clay/arrow_2", _mainContainer.transform);
			arrow0.transform.localPosition = new Vector3(4.45f, 3.62f, 0f);
			arrow0.SetActive(false);
		}

		private IEnumerator PlayIntroAnimation()
		{
			greenFace.Animation.GotoAndPlay("green_begin");
			// Red is held on its first frame while green starts, then plays 1.8 seconds later.
			redFace.GoFirstFrame("red_begin");

			yield return new WaitForSeconds(1.8f);
			
			redFace.Animation.GotoAndPlay("red_begin");
			
			yield return new WaitForSeconds(2.2f);
			
			letter.AnimateIntro();
			lamp.SetActive(true);
			
			yield return new WaitForSeconds(0.5f);
			
			// Random.Range with integers excludes the upper bound, so this picks sound 1 or 2.
			SoundService.PlaySound("sfx_puzzle_game_chew_0" + Random.Range(1, 3).ToString());
			
			yield return new WaitForSeconds(2f);

			// Interaction is enabled about 6.5 seconds after the intro starts (1.8 + 2.2 + 0.5 +
			// 2).
			isInteractable = true;
			
			letter.transform.localPosition = new Vector3(letter.transform.localPosition.x, letter.transform.localPosition.y, 5f);
		}

		private void CheckUserActivity()
		{
			if(TouchUtil.IsTouchBegin)
			{
				RaycastHit hitInfo;

				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

				if (Physics.Raycast(ray, out hitInfo))
				{
					// During a release tween no piece can be picked, but taps on the faces are
					// still handled below.
					if(!_isTweenInProcess)
					{
						for (int i = 0; i < letter.DraggableObjects.Count; i++)
						{
							BoxCollider[] letterPieceColliders = letter.DraggableObjects[i].GetComponentsInChildren<BoxCollider>();
	
							for (int j = 0; j < letterPieceColliders.Length; j++)
							{
								if (hitInfo.collider == letterPieceColliders[j])
								{
									// A tap on a placed piece returns here, so it also skips the
									// face checks.
									foreach(Transform item in placedParts)
									{
										if (item == letter.DraggableObjects[i])
										{
											return;
										}
									}
									
									dragObject = letter.DraggableObjects[i];
									SetLetterDragging(true);
									return;
								}
							}
						}
					}
					
					// Faces react only when the ray's first hit is their collider, so a piece in
					// front blocks the tap.
					if (hitInfo.collider == redFaceCollider)
					{
						SoundService.PlaySound("sfx_ui_confirm_02", SoundService.SoundType.SFX, 2);
						redFace.Animation.GotoAndPlay("red_fun");
					}
					
					if (hitInfo.collider == greenFaceCollider)
					{
						SoundService.PlaySound("sfx_ui_select_01", SoundService.SoundType.SFX, 3);
						greenFace.Animation.GotoAndPlay("green_fun");
					}
				}
			}
			else if(TouchUtil.IsTouchMove)
			{
				if(isDraggingLetter)
				{
					// Move events do nothing unless a piece was picked on touch begin.
					DragLetterPiece(TouchUtil.GetTouchPosition());
				}
			}
			else if(TouchUtil.IsTouchEnd)
			{
				if(isDraggingLetter)
				{
					SetLetterDragging(false);
				}
			}
		}
		
		private void UpdateCurrentVisualState()
		{
			if (!stopComponent)
			{
				// componentTime is never reset, so once it passes hintTime the hint reappears as
				// soon as a drag ends, until the first piece is placed.
				if(correctLettersCount <= 0 && !isDraggingLetter)
				{
					componentTime += Time.deltaTime;
					if(componentTime >= hintTime && !isPlayingHintAnimation)
					{
						pointer0.SetActive(true);
						// Positions are reset before each showing because the looping sequence
						// moves both objects.
						pointer0.transform.localPosition = new Vector3(-1.47f, 0f, 1f);
						arrow0.transform.localPosition = new Vector3(4.45f, 3.62f, 0f);
						TweensUtil.DoBump(pointer0.transform, () => 
						{
							arrow0.SetActive(true);
							Vector3 arrowLocalPosition = arrow0.transform.localPosition;
							
							hintSequence = DOTween.Sequence();
							hintSequence.Insert(0f, pointer0.transform.DOLocalMoveX(pointer0.transform.localPosition.x + 0.3f, 0.3f).SetEase(Ease.Linear));
							hintSequence.Insert(0f, pointer0.transform.DOLocalMoveY(pointer0.transform.localPosition.y - 0.3f, 0.3f).SetEase(Ease.Linear));
							hintSequence.Insert(0.3f, pointer0.transform.DOLocalMoveX(pointer0.transform.localPosition.x, 0.3f).SetEase(Ease.Linear));
							hintSequence.Insert(0.3f, pointer0.transform.DOLocalMoveY(pointer0.transform.localPosition.y, 0.3f).SetEase(Ease.Linear));
							
							hintSequence.Insert(0f, arrow0.transform.DOLocalMoveY(arrowLocalPosition.y + 1, 0.3f).SetEase(Ease.Linear));
							hintSequence.Insert(0.3f, arrow0.transform.DOLocalMoveY(arrowLocalPosition.y, 0.3f).SetEase(Ease.Linear));
							
							// A loop count of -1 repeats the bob until the sequence is killed in
							// the branch below.
							hintSequence.SetLoops(-1);
						});

						isPlayingHintAnimation = true;
					}
				}
				else
				{
					if(hintSequence != null)
					{
						hintSequence.Kill(true);
					}

					pointer0.SetActive(false);
					arrow0.SetActive(false);
					isPlayingHintAnimation = false;
				}
				
				// Each time a green animation finishes, green plays the final animation if all
				// pieces are placed, otherwise unhappy.
				if(greenFace.Animation.IsComplete)
				{
					// Compared against the piece count, so completion needs one correct placement
					// per draggable piece.
					if(correctLettersCount == letter.DraggableObjects.Count)
					{
						SoundService.PlaySound("sfx_puzzle_game_puzzle_complete");
						
						lamp.SetActive(false);
						greenFace.Animation.GotoAndPlay("green_final");
						redFace.Animation.GotoAndPlay("Red_final");
						
						stopComponent = true;
						// stopComponent halts Update's work at once; EndGame follows after one
						// second so the final animations can start.
						Invoke("EndGame", 1f);
					}
					else
					{
						greenFace.Animation.GotoAndPlay("green_unhappy");
					}
				}
			}
		}
		
		public void EndGame()
		{
            this.Finish(0);
			// The pieces are destroyed after Finish and the list is cleared.
			letter.DraggableObjects.ForEach(d => Destroy(d.gameObject));
			letter.DraggableObjects.Clear();
		}
		
		private void SetLetterDragging(bool isDragging)
		{
			isDraggingLetter = isDragging;

			// The select sound plays both when a piece is picked and when it is released.
			SoundService.PlaySound("sfx_puzzle_game_select_piece");
			
			if(!isDragging)
			{
				TweenPieceToClosestPosition();
			}
			else
			{
				if(dragSequence != null)
				{
					// Killing with completion jumps the previous tween to its end, so the start
					// position read below is its final position.
					dragSequence.Kill(true);
				}
				
				startDragValue = Camera.main.ScreenToWorldPoint(TouchUtil.GetTouchPosition());
				startPosition = dragObject.localPosition;
				if (ViewValues.ViewWidth <= 17)
				{
					// The start point is scaled by the same 1.2 factor that DragLetterPiece
					// applies to each later touch point, keeping both in one space.
					startDragValue = new Vector3(startDragValue.x * 1.2f, startDragValue.y * 1.2f, startDragValue.z);
				}
			} 
		}
		
		private void DragLetterPiece(Vector2 touchPosition)
		{
			float multiplier = 1;
			
			if (ViewValues.ViewWidth <= 17)
			{
				multiplier = 1.2f;
			}
			
			// The new position is startPosition + (current * multiplier - startDragValue); e.g. a
			// start at x 1.2 (1.0 scaled) and a touch now at world 2.0 give 2.4 - 1.2 = 1.2 added
			// to the start x.
			Vector3 worldPos = startDragValue - Camera.main.ScreenToWorldPoint(touchPosition) * multiplier;
			
			Vector3 currentDraggableObjectPosition = startPosition;
			
			float newX = currentDraggableObjectPosition.x - worldPos.x;
			float newY = currentDraggableObjectPosition.y - worldPos.y;
		
			// Z -5 draws the dragged piece in front of the others.
			dragObject.localPosition = new Vector3(newX, newY, -5f);
		}
		
		private void TweenPieceToClosestPosition()
		{
			_isTweenInProcess = true;
			dragSequence = DOTween.Sequence();
		
			// A piece's home is its local origin; both x and y must lie within plus or minus the
			// tolerance, e.g. 2/3 ≈ 0.67 at difficulty 4.
			if(dragObject.localPosition.x <= easyAccuracy/accuracyDifficulty && dragObject.localPosition.x >= -easyAccuracy/accuracyDifficulty)
			{
				if(dragObject.localPosition.y <= easyAccuracy/accuracyDifficulty && dragObject.localPosition.y >= -easyAccuracy/accuracyDifficulty)
				{
					UsersModel.IncrementUserSuccessMoves();
					SoundService.PlaySound("sfx_puzzle_game_correct_piece_0" + Random.Range(1, 3).ToString());
					
					correctLettersCount++;
					
					placedParts.Add(dragObject);

					greenFace.Animation.GotoAndPlay("green_success");
					redFace.Animation.GotoAndPlay("red_looking");
					
					dragSequence.Insert(0f, dragObject.DOLocalMoveX(0, 0.3f).SetEase(Ease.Linear));
					// _isTweenInProcess clears when the 0.3 second Y tween ends, before the 0.5
					// second Z tween finishes.
					dragSequence.Insert(0f, dragObject.DOLocalMoveY(0, 0.3f).SetEase(Ease.Linear).OnComplete(() => {_isTweenInProcess = false;}));
					dragSequence.Insert(0f, dragObject.DOLocalMoveZ(0, 0.5f).SetEase(Ease.Linear));
					
					return;
				}
			}
			
			UsersModel.IncrementUserFailMoves();
			SoundService.PlaySound("sfx_puzzle_game_wrong_piece_0" + Random.Range(1, 3).ToString());

			// A miss counts a failed move and sends the piece back to where this drag began.
			dragSequence.Insert(0f, dragObject.DOLocalMoveX(startPosition.x, 0.3f).SetEase(Ease.Linear));
			dragSequence.Insert(0f, dragObject.DOLocalMoveY(startPosition.y, 0.3f).SetEase(Ease.Linear).OnComplete(() => {_isTweenInProcess = false;}));
			dragSequence.Insert(0f, dragObject.DOLocalMoveZ(0, 0.5f).SetEase(Ease.Linear));
		}
	}
}
