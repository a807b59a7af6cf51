/*
 * Runs the reward that follows a finished game. A gift armature scales up and shakes until it is
 * touched. It then bursts with particles, and a coroutine destroys it 2.6 s later. If no
 * collectible name was given, a bonus-game panel appears with a Next button that presses itself
 * after 4 s; otherwise the collectible's own animation appears with a banner, and both shrink away
 * after 7 s. Play must come first, because it supplies the shared armature list and the two
 * callbacks that end each branch.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

#endregion

namespace Velterel.View.OutroSubviews
{
  public class BonusSubview : MonoBehaviour
  {
    #region UI

    [SerializeField]
    private GameObject _gameObjectBonusGame;
    [SerializeField]
    private GameObject _gameObjectNewCollectible;
    [SerializeField]
    private GameObject _gameObjectNext;
    [SerializeField]
    private TouchDispatcher _touchDispatcherNext;
    [SerializeField]
    private List<GameObject> _particles;

    #endregion

    #region private

    /// <summary>
    /// Holds the caller's list by reference, so the caller sees each armature added here and the
    /// gift being removed again; it must be non-null before ShowGift runs.
    /// </summary>
    private List<Armature> _armatures;
    /// <summary>
    /// Null or empty selects the bonus-game branch in PlayGift; any other value names the
    /// collectible's directory, armature and sound.
    /// </summary>
    private string _collectible;

    #endregion

    #region Callbacks

    /// <summary>
    /// No-op defaults make a callback harmless before Play, which then overwrites both with
    /// whatever it receives.
    /// </summary>
    private Action _onGameNextHandler = () => { };
    private Action _onGoGreatJob = () => { };

    #endregion

    #region Public

    public void Play(List<Armature> armatures, string collectible, Action OnGameNextHandler, Action OnGoGreatJob)
    {
      _armatures = armatures;
      _collectible = collectible;
      _onGameNextHandler = OnGameNextHandler;
      _onGoGreatJob = OnGoGreatJob;
      PlayImpl();
    }

    #endregion

    #region private methods

    private void PlayImpl()
    {
      ShowGift();
    }

    private void ShowGift()
    {
      // One name serves both to freeze the gift on its first frame here and to play it later in
      // PlayGift.
      var animationName = BoneAnimations.MetaData.GetFor(BoneAnimations.Names.OutroGift).BaseAnimationName;

      var armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.OutroDirectory + "Gift/", BoneAnimations.Names.OutroGift, false);
      armature.Display.UnityTransform.SetParent(this.transform, false);
      armature.Display.UnityTransform.localPosition = new Vector3(0, 0, -3);
      armature.GoFirstFrame(animationName);
      _armatures.Add(armature);
      TweensUtil.DoScaleUp(armature.Display.UnityTransform, () =>
      {
        var goGift = armature.Display.UnityTransform.gameObject;
        // The collider is added only after the scale-up completes, so the gift cannot be touched
        // while it is still growing.
        var boxCollider = goGift.AddComponent<BoxCollider2D>();
        boxCollider.size = new Vector2(8, 8);
        // SetLoops(-1) repeats the shake without end; only the DOKill in the touch callback stops
        // it.
        goGift.transform.DOShakePosition(1.0f, 1.0f, 10, 90, false).SetLoops(-1);
        HandViewUtil.WaitForTouch(goGift, transform, () =>
        {
          goGift.transform.DOKill();
          PlayGift(armature, animationName);
        });
      });
    }

    private void PlayGift(Armature armature, string animationName)
    {
      PlayParticles();
      armature.Animation.GotoAndPlay(animationName, -1f, -1f, 1f);
      // This coroutine runs alongside the branch coroutine below: the gift is destroyed at 2.6 s
      // and the new content appears at 3.0 s.
      StartCoroutine(RemoveGiftCoroutine(armature));
      Debug.Log("PlayGift - " + _collectible);
      if (string.IsNullOrEmpty(_collectible))
      {
        SoundService.PlayLocalizedSound("{0}_bonus_game");
        StartCoroutine(PlayBonusGameCoroutine());
      }
      else
      {
        SoundService.PlayLocalizedSound("{0}_new_toy");
        StartCoroutine(PlayCollectibleCoroutine());
      }
    }

    private void PlayParticles()
    {
      _particles.ForEach(p => p.SetActive(true));
    }

    /// <summary>
    /// Both objects shrink at once, but only the banner's completion fires _onGoGreatJob.
    /// </summary>
    private void GoGreatJob(Transform toyTransform)
    {
      TweensUtil.DoScaleDown(toyTransform, () =>
        {
          toyTransform.gameObject.SetActive(false);
        }
      );
      TweensUtil.DoScaleDown(_gameObjectNewCollectible.transform, () =>
        {
          _gameObjectNewCollectible.gameObject.SetActive(false);
          _onGoGreatJob();
        }
      );
    }

    private void NextTouchedHandler(object data)
    {
      // Disabling the dispatcher first makes Next one-shot and also cancels
      // PressNextAfterDelayCoroutine, which checks this flag.
      _touchDispatcherNext.enabled = false;
      global::Velterel.Service.SoundService.PlaySound("sfx_ui_boing");
      TweensUtil.DoBump(_gameObjectNext.transform, () =>
      {
        _onGameNextHandler();
      });
    }

    #endregion

    #region coroutines

    private IEnumerator RemoveGiftCoroutine(Armature armature)
    {
      yield return new WaitForSeconds(2.6f);
      SoundService.PlaySound("sfx_mini_game_gift_explosion_bonus");
      // The gift leaves the shared list and the animation clock before its GameObject is
      // destroyed.
      _armatures.Remove(armature);
      Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(armature);
      Destroy(armature.Display.UnityTransform.gameObject);
    }

    /// <summary>
    /// Timeline after the gift opens: the collectible appears at 3 s, the banner at 3.5 s, and
    /// GoGreatJob runs at 10.5 s.
    /// </summary>
    private IEnumerator PlayCollectibleCoroutine()
    {
      Debug.Log("PlayCollectibleCoroutine");
      yield return new WaitForSeconds(3.0f);
      var letterArmature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.CollectiblesDirectory + _collectible + "/", _collectible, false);
      letterArmature.Display.UnityTransform.SetParent(transform);
      letterArmature.GoFirstFrame("anim");
      _armatures.Add(letterArmature);

      var size = letterArmature.GetWorldBounds().size;
      // Offsets by half the measured size to centre it, so bounds of 4 by 6 give (-2, -3, -2).
      letterArmature.Display.UnityTransform.localPosition = new Vector3(-size.x / 2, -size.y / 2, -2);
      TweensUtil.DoScaleUp(letterArmature.Display.UnityTransform, () =>
      {
        SoundService.PlaySound("sfx_collectable_" + _collectible);
        letterArmature.Animation.GotoAndPlay("anim");
      });

      // The collider takes the local bounds, so the touch area matches the armature; each touch
      // replays the sound and animation until the armature is hidden.
      var letterCollider = letterArmature.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
      letterCollider.center = letterArmature.GetLocalBounds().center;
      letterCollider.size = letterArmature.GetLocalBounds().size;
      var touchDispatcher = letterArmature.Display.UnityTransform.gameObject.AddComponent<TouchDispatcher>();
      touchDispatcher.ActivateAdditionalChecking();
      touchDispatcher.OnTouchUp = (data) => 
      {
        SoundService.PlaySound("sfx_collectable_" + _collectible);
        letterArmature.Animation.GotoAndPlay("anim");
      };
      

      yield return new WaitForSeconds(0.5f);
      _gameObjectNewCollectible.SetActive(true);
      TweensUtil.DoScaleUp(_gameObjectNewCollectible.transform);
      yield return new WaitForSeconds(7.0f);
      GoGreatJob(letterArmature.Display.UnityTransform);
    }

    private IEnumerator PlayBonusGameCoroutine()
    {
      yield return new WaitForSeconds(3.0f);
      _gameObjectBonusGame.SetActive(true);
      TweensUtil.DoScaleUp(_gameObjectBonusGame.transform);
      _gameObjectNext.SetActive(true);
      _gameObjectNext.transform.localScale = Vector3.one;
      // Next accepts touches only once its scale-up finishes, and the 4 s auto-press timer starts
      // from that point.
      TweensUtil.DoScaleUp(_gameObjectNext.transform, () =>
      {
        _touchDispatcherNext.enabled = true;
        _touchDispatcherNext.OnTouched = NextTouchedHandler;
        StartCoroutine(PressNextAfterDelayCoroutine());
      });
    }

    /// <summary>
    /// If the player has not pressed Next within 4 s, the press is simulated; a manual press has
    /// already disabled the dispatcher, so this does nothing.
    /// </summary>
    private IEnumerator PressNextAfterDelayCoroutine()
    {
      yield return new WaitForSeconds(4f);
      if(_touchDispatcherNext.enabled)
      {
        NextTouchedHandler(null);
      }
    }

    #endregion

  }
}
