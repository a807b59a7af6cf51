/*
 * Runs the tub mini game. A row of letter bubbles rises in front of three characters, and the
 * player pops the ones that show the right letter. InitGame builds the background and the three
 * characters with their colliders, and takes the bubble spawn points from the characters'
 * positions. StartGame turns the difficulty into the row size, speed, wrong chance, target and
 * waiting time. Each frame while the game runs, Update emits or clears rows, returns characters to
 * their idle animation and handles taps on the characters. The game ends after six rows, 60
 * seconds from the first row, or the target count of correct taps in a row.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Com.Viperstudio.Utils;
using Velterel.Service;
using Velterel.View.Utils;
using Velterel.Model;

namespace Velterel.View
{
    public class TubTimeView : BaseMiniGameView
    {
        /// <summary>
        /// These values index _bubblePositions, so they must match the order SetBaseValues adds the
        /// positions in.
        /// </summary>
        private const int OctoBubblePosition = 0;
        private const int ShipBubblePosition = 1;
        private const int DuckBubblePosition = 2;
        private const int MaxEmitLinesCount = 6;
        private const float MaxLevelTime = 60.0f;
    
        private float _lastEmitTime;
        private GameObject _bubblePrefab;
        private Armature _armatureShip;
        private Armature _armatureOcto;
        private Armature _armatureDuck;
        private bool _isShipReacting;
        private bool _isOctoReacting;
        private bool _isDuckReacting;
        /// <summary>
        /// Counts correct taps in a row; a wrong tap resets it to zero.
        /// </summary>
        private int _correctBubblesCounter;
        private List<Vector3> _bubblePositions;
        private bool _bubblesCanFlyAway;
        private int _emitedLinesCount;
        private float _levelStartedTime;
        private float _bubblesPausedTime;

        /// <summary>
        /// Dividing by _speed gives the rise time, for example 3 / 2 = 1.5 seconds.
        /// </summary>
        private float _emitLoop = 3.0f;
        private List<BubbleItem> _activeBubbleItems = new List<BubbleItem>();
        private BoxCollider _shipCollider;
        private BoxCollider _octoCollider;
        private BoxCollider _duckCollider;

        /// <summary>
        /// Must stay at 3 or below, because FormIndexesList returns only three positions; every
        /// tier sets 1 to 3.
        /// </summary>
        private int _emitCount;
        private int _speed;
        private int _targetCorrectBubblesCount;
        private float _wrongChance;
        private float _waitingTime;

        protected override MiniGame GetMiniGameValue()
        {
            return MiniGame.TubTime;
        }

        protected override void InitGame()
        {
            _bubblePrefab = (GameObject)Resources.Load("Prefabs/Game/MiniGames/TubTime/BubbleItem");
            CreateStartContent();
        }

        protected override void StartGame()
        {
            // _difficulty is checked against rising thresholds, and the first one it does not
            // exceed picks the tier. For example, 0.5 passes 0.42 but not 0.56, giving 2 bubbles,
            // speed 2, a 0.25 wrong chance, a target of 7 and a 4 second wait.
            if (_difficulty <= 0.14f)
            {
                _emitCount = 1;
                _speed = 1;
                _wrongChance = 0.0f;
                _targetCorrectBubblesCount = 5;
                _waitingTime = 5.0f;
            }
            else if (_difficulty <= 0.28f)
            {
                _emitCount = 1;
                _speed = 2;
                _wrongChance = 0.0f;
                _targetCorrectBubblesCount = 5;
                _waitingTime = 5.0f;
            }
            else if (_difficulty <= 0.42f)
            {
                _emitCount = 1;
                _speed = 2;
                _wrongChance = 0.25f;
                _targetCorrectBubblesCount = 5;
                _waitingTime = 4.0f;
            }
            else if (_difficulty <= 0.56f)
            {
                _emitCount = 2;
                _speed = 2;
                _wrongChance = 0.25f;
                _targetCorrectBubblesCount = 7;
                _waitingTime = 4.0f;
            }
            else if (_difficulty <= 0.7f)
            {
                _emitCount = 2;
                _speed = 3;
                _wrongChance = 0.5f;
                _targetCorrectBubblesCount = 7;
                _waitingTime = 3.0f;
            }
            else if (_difficulty <= 0.84f)
            {
                _emitCount = 3;
                _speed = 2;
                _wrongChance = 0.5f;
                _targetCorrectBubblesCount = 10;
                _waitingTime = 3.0f;
            }
            else
            {
                _emitCount = 3;
                _speed = 3;
                _wrongChance = 0.75f;
                _targetCorrectBubblesCount = 10;
                _waitingTime = 1.0f;
            }
        }

        #region Unity Lifecycle

        private void Update()
        {
            if(_isStarted && !_isFinished)
            {
                EmitBubbles();

                UpdateAnimationsStates();
                CheckUserActivity();
            }
        }

        #endregion

        #region User Actions

        private void CheckUserActivity()
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    var touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Began)
                    {
                        var ray = Camera.main.ScreenPointToRay((Vector3)touch.position);
                        RaycastHit hit;
                        if (Physics.Raycast(ray, out hit))
                        {
                            // A ray has one first hit, so at most one of these three branches runs
                            // per touch. The reacting flag also keeps bubble results from
                            // interrupting this animation until UpdateAnimationsStates clears it.
                            if (hit.collider == _shipCollider)
                            {
                                _isShipReacting = true;
                                SoundService.PlaySound("sfx_collectable_E", SoundService.SoundType.SFX, 1);
                                _armatureShip.Animation.GotoAndPlay("ship_fun");
                            }
                            if (hit.collider == _octoCollider)
                            {
                                _isOctoReacting = true;
                                SoundService.PlaySound("sfx_memory_game_flip_01", SoundService.SoundType.SFX, 2);
                                _armatureOcto.Animation.GotoAndPlay("Octo_fun");
                            }
                            if (hit.collider == _duckCollider)
                            {
                                _isDuckReacting = true;
                                SoundService.PlaySound("sfx_ui_confirm_03", SoundService.SoundType.SFX, 3);
                                _armatureDuck.Animation.GotoAndPlay("duck_fun");
                            }
                        }
                    }
                }
            }
        }

        #endregion


        #region Game Flow

        private void CheckGameFinish()
        {
            // The row count goes up after each emission, so this passes once the sixth row has
            // been cleared; the time limit counts from the first row, not from StartGame.
            if (_emitedLinesCount >= MaxEmitLinesCount || Time.time - _levelStartedTime >= MaxLevelTime)
            {
                Finish();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Takes the three character animations off the shared clock so it stops advancing them
            // after this view is gone.
            Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(_armatureShip);
            Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(_armatureOcto);
            Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(_armatureDuck);
        }

        #endregion

        #region Creating Content

        private void CreateStartContent()
        {
            CreateBackground();
            CreateBackgroundBubbles();
            CreateArmatures();
            SetBaseValues();
        }

        private void SetBaseValues()
        {
            _bubblePositions = new List<Vector3>();
            // Index order matters: index 0 is the octopus, 1 the ship and 2 the duck, one unit to
            // the left of its own position.
            _bubblePositions.Add(_armatureOcto.Display.UnityTransform.localPosition); /* Octo Position == 0 */
            _bubblePositions.Add(_armatureShip.Display.UnityTransform.localPosition); /* Ship Position == 1 */
            _bubblePositions.Add(new Vector3(_armatureDuck.Display.UnityTransform.localPosition.x - 1f, _armatureDuck.Display.UnityTransform.localPosition.y, _armatureDuck.Display.UnityTransform.localPosition.z)); /* Duck Position == 2 */
        }

        private void CreateBackground()
        {
            var bgMeshObject = ViewUtil.CreateFullScreenMesh("bg", "Textures/MiniGames/TubTime/bg", transform);
            // Moves the background right by the amount 9.60 exceeds half the view width. For
            // example, a half width of 8.88 gives a shift of 0.72, and any half width of 9.60 or
            // more gives none.
            float shift = 9.60f - Constants.ViewValues.ViewWidthHalf;
            shift = shift >= 0 ? shift : 0;
            bgMeshObject.transform.localPosition += new Vector3(shift, 0);
        }

        private void CreateBackgroundBubbles()
        {
            // This copy is only measured for its width and then hidden; the loop below places the
            // visible tiles.
            var prototype = ViewUtil.CreateSimpleMesh("bgbubble", "Textures/MiniGames/TubTime/tub_part_04", transform);
            var meshRenderer = prototype.GetComponent<MeshRenderer>();
            float prototypeWidth = meshRenderer.bounds.size.x;
            prototype.SetActive(false);

            // Tiles across the full view width one texture width at a time. The second front row
            // is shifted half a width to cover the gaps, and the z values of 70 and 30 set the
            // depth order.
            for (float x = -Constants.ViewValues.ViewWidth/2; x < Constants.ViewValues.ViewWidth/2; x += prototypeWidth)
            {
                var meshObject = ViewUtil.CreateSimpleMesh("bgbubble", "Textures/MiniGames/TubTime/tub_part_04", transform);
                meshObject.transform.localPosition = new Vector3(x, 1 - Constants.ViewValues.ViewHeight/2, 70f);
                var meshObject2 = ViewUtil.CreateSimpleMesh("bgbubble2", "Textures/MiniGames/TubTime/tub_part_04", transform);
                meshObject2.transform.localPosition = new Vector3(x, 0.6f - Constants.ViewValues.ViewHeight/2, 30f);
                var meshObject3 = ViewUtil.CreateSimpleMesh("bgbubble3", "Textures/MiniGames/TubTime/tub_part_04", transform);
                meshObject3.transform.localPosition = new Vector3(x + prototypeWidth/2, 0.6f - Constants.ViewValues.ViewHeight/2, 30f);
            }
        }

        private void CreateArmatures()
        {
            CreateShipArmature();
            CreateOctoArmature();
            CreateDuckArmature();
        }

        private void CreateShipArmature()
        {
            _armatureShip = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/TubTime/Ship/", Constants.BoneAnimations.Names.TubTimeMiniGame_Ship, true, false);
            _armatureShip.Display.UnityTransform.SetParent(transform, worldPositionStays: false);
            _armatureShip.Display.UnityTransform.localPosition = new Vector3(-2.5f, 0.5f);
            // The collider is added to the character's own object, so its center and size are in
            // that object's local units.
            _shipCollider = _armatureShip.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
            _shipCollider.center = new Vector3(2.64f, -2.73f);
            _shipCollider.size = new Vector3(4.34f, 4.54f);
        }

        private void CreateOctoArmature()
        {
            _armatureOcto = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/TubTime/Octo/", Constants.BoneAnimations.Names.TubTimeMiniGame_Octo, true, false);
            _armatureOcto.Display.UnityTransform.SetParent(transform, worldPositionStays: false);
            _armatureOcto.Display.UnityTransform.localPosition = new Vector3(-8f, -1f);
            _octoCollider = _armatureOcto.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
            _octoCollider.center = new Vector3(2.56f, -2f);
            _octoCollider.size = new Vector3(3.18f, 2.78f);
        }

        private void CreateDuckArmature()
        {
            _armatureDuck = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/TubTime/Duck/", Constants.BoneAnimations.Names.TubTimeMiniGame_Duck, true, false);
            _armatureDuck.Display.UnityTransform.SetParent(transform, worldPositionStays: false);
            _armatureDuck.Display.UnityTransform.localPosition = new Vector3(4f, -0.5f);
            _duckCollider = _armatureDuck.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
            _duckCollider.center = new Vector3(1.78f, -2.49f);
            _duckCollider.size = new Vector3(3.45f, 3.9f);
        }

        #endregion

        private void EmitBubbles()
        {
            // Destroyed Unity objects compare equal to null, so popped bubbles drop out here; i--
            // makes the loop check the item that moves into the freed slot.
            for(int i = 0; i < _activeBubbleItems.Count; ++i)
            {
                if (_activeBubbleItems[i] == null || _activeBubbleItems[i].gameObject == null)
                {
                    _activeBubbleItems.RemoveAt(i--);
                }
            }
            if (_activeBubbleItems.Count > 0)
            {
                int correctCount = 0;
                for (int i = 0; i < _activeBubbleItems.Count; ++i)
                {
                    if (_activeBubbleItems[i].isCorrect)
                    {
                        correctCount++;
                    }
                }
                // Waits while a correct bubble is still on screen and the waiting time has not
                // passed since the row stopped rising. For example, with a 4 second wait and the
                // rise ending at 10 s, the row stays until 14 s unless no correct bubble is left.
                // A row of only wrong bubbles therefore leaves as soon as it has risen.
                if (correctCount > 0 && Time.time - _bubblesPausedTime < _waitingTime)
                {
                    return;
                }

                // Only false while a new row is still rising with no correct tap yet; in that case
                // nothing is cleared or emitted.
                if (_bubblesCanFlyAway)
                {
                    for (int i = 0; i < _activeBubbleItems.Count; ++i)
                    {
                        _activeBubbleItems[i].FlyAway();
                    }
                    // The bubbles that fly away are no longer tracked here; they destroy
                    // themselves when their move ends.
                    _activeBubbleItems = new List<BubbleItem>();
                }
                else
                {
                    return;
                }
            }
            // The limits are checked only once a row has been emitted, since the level clock starts then.
            if (_emitedLinesCount > 0)
            {
                // Finish may set _isFinished, and checking it here stops a new row from appearing
                // after the game has ended.
                CheckGameFinish();
                if (_isFinished)
                {
                    return;
                }
            }
            // The shuffled order gives each bubble in the row a different character, so at most
            // three bubbles fit in a row.
            List<int> positionsList = FormIndexesList();
            for (int i = 0; i < _emitCount; ++i)
            {
                var newBubble = ViewUtil.Instantinate(_bubblePrefab, transform, false, false);
                var component = newBubble.GetComponent<BubbleItem>();
                // canBeLow is false, so letters keep the case of _letter.
                component.Init(_letter, _wrongChance, false, positionsList[i]);
                component.OnTouched = BubbleTouchedHandler;
                // The bubble starts 2.5 units right of, 4 units below and 1 unit behind its
                // character's point, then rises to a quarter of the view height.
                newBubble.transform.localPosition = new Vector3(_bubblePositions[positionsList[i]].x + 2.5f, _bubblePositions[positionsList[i]].y - 4, _bubblePositions[positionsList[i]].z + 1f);
                newBubble.transform.DOLocalMoveY(Constants.ViewValues.ViewHeight/4f, _emitLoop/_speed).SetEase(Ease.Linear).OnComplete(() =>
                {
                    component.InitFloating();
                    // Every bubble in the row sets these when it arrives. All share the same
                    // duration, so the waiting time counts from about when the whole row has
                    // stopped.
                    _bubblesPausedTime = Time.time; /* Pause after bubbles get animated */
                    _bubblesCanFlyAway = true;
                });
                _activeBubbleItems.Add(component);
            }
            if(_emitedLinesCount == 0)
            {
                _levelStartedTime = Time.time;
            }
            _emitedLinesCount++;
            // Blocks clearing until this row has risen or a correct bubble is tapped.
            _bubblesCanFlyAway = false;
            SoundService.PlaySound("sfx_tubtime_bubble_rising", SoundService.SoundType.SFX);
        }

        private List<int> FormIndexesList()
        {
            var list = new List<int>();

            list.Add(OctoBubblePosition);
            list.Add(ShipBubblePosition);
            list.Add(DuckBubblePosition);

            // Fisher-Yates shuffle: the integer Random.Range excludes its upper bound, so
            // randomIdx lies between i and the last index, and each order of the three positions
            // is equally likely.
            for (int i = 0; i < list.Count; ++i)
            {
                var item = list[i];
                int randomIdx = Random.Range(i, list.Count);
                list[i] = list[randomIdx];
                list[randomIdx] = item;
            }

            return list;
        }

        private void BubbleTouchedHandler(bool isWrong, int position)
        {
            if (isWrong)
            {
                SoundService.PlaySound("sfx_tubetime_bubble_pop_wrong", SoundService.SoundType.SFX);
                _correctBubblesCounter = 0;
                UsersModel.IncrementUserFailMoves();
            }
            else
            {
                // A correct tap lets the current row be cleared. It then leaves once no other
                // correct bubble is left or the waiting time runs out.
                _bubblesCanFlyAway = true;
                // The integer Random.Range excludes 3, so this picks variant 1 or 2.
                SoundService.PlaySound("sfx_tubtime_bubble_pop_correct_0" + Random.Range(1, 3), SoundService.SoundType.SFX);
                UsersModel.IncrementUserSuccessMoves();
                _correctBubblesCounter++;
                // Equality is enough, because the counter rises by one at a time and the game
                // stops emitting after Finish.
                if (_correctBubblesCounter == _targetCorrectBubblesCount)
                {
                    Finish();
                }
            }
            // The character behind the tapped bubble reacts, unless it is still playing an earlier
            // reaction or a tap animation.
            if (!_isShipReacting && position == ShipBubblePosition)
            {
                SoundService.PlaySound(isWrong ? "sfx_tubtime_ship_mistake" : "sfx_tubtime_ship_success", SoundService.SoundType.SFX);
                _armatureShip.Animation.GotoAndPlay(isWrong ? "ship_mistake" : "ship_success", -1f, -1f, 1f);
                _isShipReacting = true;
            }
            if (!_isOctoReacting && position == OctoBubblePosition)
            {
                SoundService.PlaySound(isWrong ? "sfx_tubtime_octo_mistake" : "sfx_tubtime_octo_success", SoundService.SoundType.SFX);
                _armatureOcto.Animation.GotoAndPlay(isWrong ? "Octo_mistake" : "Octo_success", -1f, -1f, 1f);
                _isOctoReacting = true;
            }
            if (!_isDuckReacting && position == DuckBubblePosition)
            {
                SoundService.PlaySound(isWrong ? "sfx_tubtime_duck_mistake" : "sfx_tubtime_duck_success", SoundService.SoundType.SFX);
                _armatureDuck.Animation.GotoAndPlay(isWrong ? "duck_mistake" : "duck_success", -1f, -1f, 1f);
                _isDuckReacting = true;
            }
        }

        private void UpdateAnimationsStates()
        {
            // A reaction lasts until its clip reports completion; the character then goes back to
            // its normal clip and can react again.
            if (_isShipReacting && _armatureShip.Animation.IsComplete)
            {
                _armatureShip.Animation.GotoAndPlay("ship_normal", -1f, -1f, 0f);
                _isShipReacting = false;
            }
            if (_isOctoReacting && _armatureOcto.Animation.IsComplete)
            {
                _armatureOcto.Animation.GotoAndPlay("Octo_normal", -1f, -1f, 0f);
                _isOctoReacting = false;
            }
            if (_isDuckReacting && _armatureDuck.Animation.IsComplete)
            {
                _armatureDuck.Animation.GotoAndPlay("duck_normal", -1f, -1f, 0f);
                _isDuckReacting = false;
            }
        }

        private Dictionary<string, object> LoadRawData(string path)
        {
            TextAsset res = (TextAsset)Resources.Load(path, typeof(TextAsset));
            System.IO.TextReader tr = new System.IO.StringReader(res.text);
            var dict = Json.Deserialize(tr) as Dictionary<string, object>;
            return dict;
        }
    }
}
