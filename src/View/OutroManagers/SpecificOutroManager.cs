/*
 * Plays a short outro animation for one letter or name under a root transform, picking the
 * animation from ActivitiesSet.CurrentMiniGame, and reports completion through a callback. Play
 * stores the letter and callback in fields, then dispatches. Each PlayFor method builds its own
 * object and animates it with either a DOTween sequence or a coroutine, and that object is
 * destroyed when its animation ends. Completion is reported separately by FinishAfterCoroutine
 * after a fixed delay for each game, not when the animation ends. All coroutines run on the
 * supplied MonoBehaviour.
 */
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.Utils;
using System;
using System.Collections;
using UnityEngine;


namespace Velterel.View.OutroManagers
{
	public class SpecificOutroManager
	{
		private Transform _rootTransform;
		private MonoBehaviour _monoBehaviour;
		
		private string _letterOrName;
		/// <summary>
		/// Starts as an empty delegate and Play replaces it with the caller's callback.
		/// FinishAfterCoroutine reads this field only when its delay expires, so a second Play
		/// before then changes which callback the first run invokes.
		/// </summary>
		private Action _onFinished = delegate {};

		
		public SpecificOutroManager(Transform rootTransform, MonoBehaviour monoBehaviour)
		{
			_rootTransform = rootTransform;
			_monoBehaviour = monoBehaviour;
		}


		public void Play(string letterOrName, Action OnFinished)
		{
			_letterOrName = letterOrName;
			_onFinished = OnFinished;			
			PlayImpl(ActivitiesSet.CurrentMiniGame);
		}


		/// <summary>
		/// Each delay is fixed and can be shorter than the animation. For example, the TubTime
		/// sequence runs 1.2 + 1.2 + 1.6 = 4.0 s and its scale tweens extend to 4.15 s, yet
		/// completion fires at 3.8 s, so callers cannot assume the outro object is gone. An
		/// unhandled mini-game gets no animation and finishes synchronously.
		/// </summary>
		private void PlayImpl(MiniGame miniGame)
		{
			switch (miniGame)
			{
				case MiniGame.TubTime:
					PlayForTubTime();
					_monoBehaviour.StartCoroutine(FinishAfterCoroutine(3.8f));
					break;
				case MiniGame.Clay:
					PlayForClay();
					_monoBehaviour.StartCoroutine(FinishAfterCoroutine(1.6f));
					break;
				case MiniGame.Robots:
					PlayForRobots();
					_monoBehaviour.StartCoroutine(FinishAfterCoroutine(0.5f));
					break;	
				case MiniGame.Puzzle:
					PlayForPuzzle();
					_monoBehaviour.StartCoroutine(FinishAfterCoroutine(0.9f));
					break;	
				case MiniGame.Tracing:
					PlayForTracing();
					_monoBehaviour.StartCoroutine(FinishAfterCoroutine(0.5f));
					break;		
				default:
					_onFinished();
					break;
			}
		}


		#region PlayFor for each minigame

		private void PlayForTubTime()
		{
			var bubbleObject = MeshWithLetterViewUtil.CreateBubbleWithLetter(_letterOrName, _rootTransform);
			
			Transform t = bubbleObject.transform;
			t.localPosition = new Vector3(0, 0, -1.5f);
			var normalScale = t.localScale;
			
			// The appended moves drift the bubble through two points and back to centre in 4.0 s.
			// The inserted scale tweens run on their own timeline: the bubble grows to 2.4x at
			// once, then at 4.0 s shrinks to 1.6x and bursts to 3x in 0.05 s just before the pop
			// callback.
			var seq = DG.Tweening.DOTween.Sequence();
			seq.Append (t.DOLocalMove (new Vector3 (-0.32f, 0.2f, -1.5f), 1.2f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append (t.DOLocalMove (new Vector3 (0.36f, 0.56f, -1.5f), 1.2f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append (t.DOLocalMove (new Vector3 (0, 0, -1.5f), 1.6f)
				.SetEase(DG.Tweening.Ease.Linear));

			seq.Insert(0f, t.DOScale(new Vector3(normalScale.x * 2.4f, normalScale.y * 2.4f, 1), 0.1f));
			seq.Insert(4, t.DOScale(new Vector3(normalScale.x * 1.6f, normalScale.y * 1.6f, 1), 0.1f));
			seq.Insert(4.1f, t.DOScale(new Vector3(normalScale.x * 3f, normalScale.y * 3f, 1), 0.05f));

			// With int arguments, Random.Range excludes the upper bound, so the appended number is
			// 1 or 2 and one of two pop sounds is picked.
			seq.AppendCallback(() =>
			{
				SoundService.PlaySound("sfx_tubtime_bubble_pop_correct_0" + UnityEngine.Random.Range(1, 3));
				UnityEngine.Object.Destroy(bubbleObject);	
			});
		}


		private void PlayForClay()
		{
			var letterObject = ViewUtil.CreateSimpleMesh(_letterOrName, TexturePathes.ClayDirectory + _letterOrName, _rootTransform);
			
			Transform t = letterObject.transform;
			t.localPosition = new Vector3(0, 0, -1.5f);
			var normalScale = t.localScale;
			
			// Squash and stretch. The eight appended scale steps take 0.1 + 5×0.3 + 2×0.15 = 1.9
			// s, alternating slightly different x and y factors, then pop to 5x and collapse to
			// 0.85x before the object is destroyed.
			var seq = DG.Tweening.DOTween.Sequence();
			seq.Append(t.DOScale(new Vector3(normalScale.x * 3.4f, normalScale.y * 3.4f, 1), 0.1f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 3.4f, normalScale.y * 3.5f, 1), 0.3f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 3.5f, normalScale.y * 3.3f, 1), 0.3f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 3.4f, normalScale.y * 3.5f, 1), 0.3f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 3.5f, normalScale.y * 3.3f, 1), 0.3f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 2.6f, normalScale.y * 2.6f, 1), 0.3f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 5f, normalScale.y * 5f, 1), 0.15f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Append(t.DOScale(new Vector3(normalScale.x * 0.85f, normalScale.y * 0.85f, 1), 0.15f)
				.SetEase(DG.Tweening.Ease.Linear));

			// Two hops of height 0.4 are inserted at 0.1, 0.4, 0.7 and 1.0 s to line up with the
			// 0.3 s scale steps. They end back at y 0 by 1.3 s.
			seq.Insert (0.1f, t.DOLocalMoveY (0.4f, 0.3f));
			seq.Insert (0.4f, t.DOLocalMoveY (0, 0.3f));
			seq.Insert (0.7f, t.DOLocalMoveY (0.4f, 0.3f));
			seq.Insert (1f, t.DOLocalMoveY (0, 0.3f));

			seq.AppendCallback(() =>
			{
				UnityEngine.Object.Destroy(letterObject);	
			});
		}


		private void PlayForRobots()
		{
			TextMesh text;
			var plateObject = MeshWithLetterViewUtil.CreatePlateWithLetter(_letterOrName, _rootTransform, out text);
			
			Transform t = plateObject.transform;
			t.localPosition = new Vector3(0, 0, -1.5f);

			// The mesh is handed to the coroutine so that its vertex alpha fades together with the
			// text colour.
			var plateMesh = plateObject.GetComponent<MeshFilter>().mesh;
			_monoBehaviour.StartCoroutine(PlayForRobotsCoroutine(plateObject, plateMesh, text));
		}


		private void PlayForPuzzle()
		{
			string letterSideImageName = _letterOrName + "_5";
			var sideObject = ViewUtil.CreateSimpleMesh("Puzzle", TexturePathes.PuzzleDirectory + letterSideImageName, _rootTransform);
			
			Transform t = sideObject.transform;
			// The piece starts tilted and offset to the side. On views 17 wide or narrower it
			// starts closer and at 0.8 scale, and normalScale is read afterwards, so every later
			// multiplier is relative to that smaller size.
			t.localRotation = Quaternion.Euler(0, 0, 357);
			t.localPosition = new Vector3(4.3f, 0.51f, -1.5f);
			if (ViewValues.ViewWidth <= 17)
			{
				t.localPosition = new Vector3(3.55f, 0.27f, -1.5f);
				t.localScale = new Vector3(0.8f, 0.8f, 1f);
			}
			var normalScale = t.localScale;
			
			var seq = DG.Tweening.DOTween.Sequence();
			// Over 0.9 s the piece moves to centre, straightens and grows to 1.4x. It then dips to
			// 1.26x, bulges to 1.7x and shrinks to 0.65x, finishing at 1.2 s, when the callback
			// destroys it.
			seq.Append (t.DOLocalMove(new Vector3 (0, 0, -1.5f), 0.9f)
				.SetEase(DG.Tweening.Ease.Linear));
			seq.Insert (0f, t.DOScale(new Vector3 (normalScale.x * 1.4f, normalScale.y * 1.4f, 1), 0.9f));
			seq.Insert (0f, t.DOLocalRotate (Vector3.zero, 0.9f));

			seq.Insert (0.9f, t.DOScale(new Vector3 (normalScale.x * 1.26f, normalScale.y * 1.26f, 1), 0.1f));
			seq.Insert(1f, t.DOScale(new Vector3 (normalScale.x * 1.7f, normalScale.y * 1.7f, 1), 0.1f));
			seq.Insert(1.1f, t.DOScale(new Vector3 (normalScale.x * 0.65f, normalScale.y * 0.65f, 1), 0.1f));			

			seq.AppendCallback(() =>
			{
				UnityEngine.Object.Destroy(sideObject);	
			});
		}


		private void PlayForTracing()
		{
			// Only the first character of the name is used, cased to match TracingView.IsUpper, so
			// the string must be non-empty.
			Mesh mesh = MeshUtil.LoadLetterMesh(
				TracingView.IsUpper ? _letterOrName.ToUpper()[0] : _letterOrName.ToLower()[0], 
				LetterMeshValues.Font.VAG
			);

			var letterObject = new GameObject("Letter");
			(letterObject.AddComponent<MeshRenderer>()).sharedMaterial = 
				Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials
					.CustomMaterials.OnlyVerticesColorMaterial;
			letterObject.AddComponent<MeshFilter>().sharedMesh = mesh;
			letterObject.transform.SetParent(_rootTransform, false);
			letterObject.transform.localPosition = new Vector3(0, 0, -1.5f);
			letterObject.transform.localScale = new Vector3(
				TracingConstants.TracingValues.LetterScale * TracingConstants.TracingValues.ExtraScale, 
				TracingConstants.TracingValues.LetterScale * TracingConstants.TracingValues.ExtraScale, 
				1
			);

			// The letter fades in over 0.5 s and is destroyed 0.3 s later, at 0.8 s, which is
			// after completion has been reported at 0.5 s.
			_monoBehaviour.StartCoroutine(PlayForTracingCoroutine(letterObject, mesh));
		}


		#endregion


		/// <summary>
		/// _onFinished is read only after the wait, so this calls whatever callback is stored at
		/// that moment.
		/// </summary>
		private IEnumerator FinishAfterCoroutine(float delay)
		{
			yield return new WaitForSeconds(delay);
			_onFinished();
		}


		private IEnumerator PlayForTracingCoroutine(GameObject go, Mesh mesh)
		{
			Color colorStart = ColorUtil.FromHex("fee101", 0);
			Color colorEnd = ColorUtil.FromHex("fee101", 255);
				
			// The two colours share the same RGB and differ only in alpha, so the vertices start
			// fully transparent.
			MeshUtil.ChangeVerticesColor(mesh, colorStart);

			float startTime = Time.time;
			while(Time.time < startTime + 0.5f)
			{
				// Multiplying elapsed time by 2 maps the 0.5 s window onto 0..1. For example, at
				// 0.25 s the colour is halfway between the two.
				MeshUtil.ChangeVerticesColor(mesh, 
					Color.Lerp(colorStart, colorEnd, (Time.time - startTime) * 2)
				);
				yield return null;
			}

			yield return new WaitForSeconds(0.3f);
			
			UnityEngine.Object.Destroy(go);
		}


		private IEnumerator PlayForRobotsCoroutine(GameObject go, Mesh mesh, TextMesh text)
		{
			// The timeline is a 0.2 s fade-in, a 1.1 s hold, and a 0.2 s fade-out while the plate
			// grows 7%, then the object is destroyed. That is 1.5 s in total, well after
			// completion is reported at 0.5 s.
			Vector3 startScale = go.transform.localScale;
			Vector3 endScale = new Vector3(startScale.x * 1.07f, startScale.y * 1.07f, 1);

			Color colorText = text.color;
			// Keeps the text's RGB and zeroes its alpha, giving the transparent colour used at
			// both start and end.
			Color colorTextAlpha = colorText * new Color(1, 1, 1, 0);
			
			text.color = colorTextAlpha;
			MeshUtil.ChangeVerticesAlpha(mesh, 0);
			
			float startTime = Time.time;
			while(Time.time < startTime + 0.2f)
			{
				float t = (Time.time - startTime) / 0.2f;
				text.color = Color.Lerp(colorTextAlpha, colorText, t);
				MeshUtil.ChangeVerticesAlpha(mesh, Mathf.Lerp(0, 1, t));
				yield return null;
			}
			// The loop exits on the first frame past 0.2 s, so its last t can be below 1. These
			// two lines set the fully visible state exactly.
			text.color = colorText;
			MeshUtil.ChangeVerticesAlpha(mesh, 1);

			yield return new WaitForSeconds(1.1f);
			
			startTime = Time.time;
			while(Time.time < startTime + 0.2f)
			{
				float t = (Time.time - startTime) / 0.2f;
				text.color = Color.Lerp(colorText, colorTextAlpha, t);
				MeshUtil.ChangeVerticesAlpha(mesh, Mathf.Lerp(1, 0, t));
				go.transform.localScale = Vector3.Lerp(startScale, endScale, t);
				yield return null;
			}
			
			UnityEngine.Object.Destroy(go);
		}
	}
}
