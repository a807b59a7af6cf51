/*
 * Runs a letter-spotting round with robot armatures: each round shuffles which robots appear,
 * their letter colours and their letters. It places the first _robotsCount robots in a row, one
 * letter each, and hides the rest. Init must run before Start: Init stores the caller's armature
 * and dispatcher lists and lines up the first round, then Start wires the touch handlers. A touch
 * compares the robot's letter with _letter case-insensitively and raises OnSuccess or OnMistake. A
 * finished success animation slides all robots upward and lines up a new round, while
 * _isSpecialAnimationNow and _isFinished block touches during animations or after Stop.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.Components;
using Velterel.View.RobotsConstants;
using Velterel.View.Utils;
using UnityEngine;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.RobotsManagers
{
    public class RobotsManager
    {
        private List<Armature> _robotsArmatures = new List<Armature>();
        private List<TouchDispatcher> _robotsTouchDispatchers = new List<TouchDispatcher>();
        private List<Mesh> _lettersMeshes = new List<Mesh>();
        private List<GameObject> _lettersGameObjects = new List<GameObject>();
        private List<Color> _lettersColorsNormal = new List<Color>();
        private List<Color> _lettersColorsFluo = new List<Color>();
        /// <summary>
        /// Shuffled full robot indexes; position k in this list is slot k for _positions and
        /// _letters, and only the first _robotsCount entries are shown.
        /// </summary>
        private List<int> _activeIndexes = new List<int>();
        private List<string> _letters = new List<string>();
        private List<Vector3> _positions = new List<Vector3>();
    
        private static Color[] LettersColorsNormal =
        {
            new Color32(055, 171, 208, 255),
            new Color32(254, 225, 001, 255),
            new Color32(247, 100, 046, 255),
            new Color32(043, 217, 104, 255)
        };
    
        private static Color[] LettersColorsFluo =
        {
            new Color32(255, 043, 153, 255),
            new Color32(153, 255, 207, 255),
            new Color32(174, 000, 175, 255),
            new Color32(038, 013, 255, 255)
        };
    
        private static float MinY = 8.6f;
        private static float MaxY = 9.5f;
        /// <summary>
        /// RobotsOffsets and LettersSlots are indexed by full robot index, so the armature list
        /// must be in RobotsValues.RobotsNames order, as RobotsCreator builds it.
        /// </summary>
        private static Vector2[] RobotsOffsets =
        {
            new Vector2(2.36f, 5.87f),
            new Vector2(2.06f, 6.23f),
            new Vector2(2.00f, 4.84f),
            new Vector2(2.15f, 6.10f)
        };
    
        private static string[] LettersSlots =
        {
            "letter_0",
            "letter",
            "letter",
            "R4_letter"
        };
    
        private string _letter;
        private int _robotsCount;
        private bool _useLowCase;
        private ColoringSwitcher.State _lastState;
        public Action OnSuccess = () => { };
        public Action OnMistake = () => { };
        private bool _isSpecialAnimationNow;
        /// <summary>
        /// Indexed by full robot index; false makes that robot ignore touches until the next lineup
        /// resets it.
        /// </summary>
        private bool[] _robotsActivityState = new bool[4];
        private bool _isFinished;
        /// <summary>
        /// The most recently touched robot, which the completion handlers return to its base
        /// animation.
        /// </summary>
        private Armature _specialAnimatedArmature;
        private bool _resetWrongRobot;
        private bool _changeWrongRobotLetter;

        public RobotsManager(string letter, int robotsCount, bool useLowCase)
        {
            _letter = letter;
            _robotsCount = robotsCount;
            _useLowCase = false;
        }

        public void Init(List<Armature> robotsArmatures, List<TouchDispatcher> robotsTouchDispatchers, bool resetWrongRobot, bool changeWrongRobotLetter)
        {
            // The caller's lists replace the internal ones rather than being copied into them, so
            // both sides see the same list objects.
            _robotsArmatures = robotsArmatures;
            _robotsTouchDispatchers = robotsTouchDispatchers;
            _resetWrongRobot = resetWrongRobot;
            _changeWrongRobotLetter = changeWrongRobotLetter;
            InitValues();
            LineUpRobots();
        }
    
        public void Start()
        {
            InitHandlers();
        }

        public void SwitchLetters(ColoringSwitcher.State state)
        {
            _lastState = state;
            for (int i = 0; i < _lettersMeshes.Count; i++)
            {
                // Meshes are appended in slot order, so slot i takes colour i; both colour lists
                // are reshuffled every round.
                Color color = state == ColoringSwitcher.State.Normal ? _lettersColorsNormal[i] : _lettersColorsFluo[i];
                MeshUtil.ChangeVerticesColor(_lettersMeshes[i], color);
            }
        }

        public void Stop()
        {
            _isFinished = true;
        }

        public void AnimateSuccessAll()
        {
            SoundService.PlaySound("sfx_robot_game_light_effect", SoundService.SoundType.SFX, -1, false);
            for (int k = 0; k < _activeIndexes.Count; k++)
            {
                int i = _activeIndexes[k];
                
                // Only the first _robotsCount entries of the shuffled order are visible, so only
                // those robots get a success sound, each on channel id i.
                if (k < _robotsCount)
                {
                    SoundService.PlaySound(GetSoundNameByIndex(i, SoundType.Success), SoundService.SoundType.SFX, i, false);
                }
            }
            // This loop covers every armature, hidden ones included.
            foreach (Armature armature in _robotsArmatures)
            {
                armature.Animation.GotoAndPlay(
                    BoneAnimations.MetaData.GetFor(armature.Name).SuccessAnimationName, 
                    -1, -1, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
            }
        }

        public void SwitchLettersForRobots()
        {
            DestroyLettersGameObjects();
            // Rotates the letters right by one, so [A,B,C] becomes [C,A,B], and then rebuilds the
            // meshes so each visible robot shows its neighbour's letter.
            string temp = _letters[_letters.Count - 1];
            for (int i = _letters.Count - 1; i > 0; i--)
            {
                _letters[i] = _letters[i - 1];
            }
            _letters[0] = temp;
            for (int j = 0; j < _activeIndexes.Count; j++)
            {
                int index = _activeIndexes[j];
                Armature armature = _robotsArmatures[index];
                if (j < _robotsCount)
                {
                    AddTextMesh(armature, j, index);
                }
            }
        }
    
        private void InitValues()
        {
            InitLettersColorsNormal();
            InitLettersColorsFluo();
            InitActiveIndexes();
        }

        private void InitLettersColorsNormal()
        {
            for (int i = 0; i < LettersColorsNormal.Length; i++)
            {
                _lettersColorsNormal.Add(LettersColorsNormal[i]);
            }
        }
    
        private void InitLettersColorsFluo()
        {
            for (int i = 0; i < LettersColorsFluo.Length; i++)
            {
                _lettersColorsFluo.Add(LettersColorsFluo[i]);
            }
        }

        private void InitActiveIndexes()
        {
            for (int i = 0; i < RobotsValues.RobotsNames.Length; i++)
            {
                _activeIndexes.Add(i);
            }
        }

        private void InitHandlers()
        {
            _robotsTouchDispatchers.ForEach(dispatcher =>
            {
                dispatcher.OnTouched = OnRobotTouched;
            });
        }
    
        private void LineUpRobots()
        {
            // GenerateValues must come first because the positions and letters it fills are read
            // while placing robots. SwitchLetters comes last so the new meshes take the colour
            // mode chosen before.
            GenerateValues();
            UpgradeArmaturesAndLetters();
            SwitchLetters(_lastState);
        }

        private void GenerateValues()
        {
            RandomUtil.SortRandom(_lettersColorsNormal);
            RandomUtil.SortRandom(_lettersColorsFluo);
            RandomUtil.SortRandom(_activeIndexes);
            GeneratePositions();
            GenerateLetters();
            // Every robot becomes touchable again at the start of a round, which undoes robots
            // disabled by earlier mistakes.
            for (int i = 0; i < _robotsActivityState.Length; i++)
            {
                _robotsActivityState[i] = true;
            }
        }

        private void GeneratePositions()
        {
            _positions.Clear();
            // For 2 robots with view width W: leftEdge = -0.25W, so x0 = -0.125W and x1 = 0.125W.
            // The row is centred on zero with a quarter-width gap between robots.
            float totalWidth = _robotsCount * ViewValues.ViewWidth * 0.25f;
            float singleWidth = totalWidth;
            float leftEdge = -singleWidth / 2;
            for (int i = 0; i < _robotsCount; i++)
            {
                float x = leftEdge + ViewValues.ViewWidth * (0.25f * i + 0.125f);
                float y = ViewValues.ViewHeight / 2 - UnityEngine.Random.Range(MinY, MaxY);
                // Each later slot gets a larger z, one unit apart.
                float z = 2 + i;
                _positions.Add(new Vector3(x, y, z));
            }
        }

        private void GenerateLetters()
        {
            _letters.Clear();
            // Slot 0 always holds the target letter, so exactly one visible robot shows it before
            // the shuffle below.
            _letters.Add(_useLowCase && UnityEngine.Random.value >= 0.5f ? _letter.ToLower() : _letter);
            List<string> alreadyGenerated = new List<string>();
            alreadyGenerated.Add(_letter);
            for (int i = 1; i < _robotsCount; i++)
            {
                string generatedLetter;
                do
                {
                    generatedLetter = Config.Alphabet[UnityEngine.Random.Range(0, Config.Alphabet.Length)];
                    generatedLetter = _useLowCase && UnityEngine.Random.value >= 0.5f ? generatedLetter.ToLower() : generatedLetter;
                }
                while (alreadyGenerated.IndexOf(generatedLetter) >= 0);
                alreadyGenerated.Add(generatedLetter);
                _letters.Add(generatedLetter);
            }
            // Shuffling moves the target letter to a random slot.
            RandomUtil.SortRandom(_letters);
        }

        private void UpgradeArmaturesAndLetters()
        {
            DestroyLettersGameObjects();

            // Stops the looping idle sounds from the previous round on channel ids 0 to 3 before
            // new ones start.
            SoundService.StopSoundEffectByID(1, true);
            SoundService.StopSoundEffectByID(2, true);
            SoundService.StopSoundEffectByID(3, true);
            SoundService.StopSoundEffectByID(0, true);
            for (int k = 0; k < _activeIndexes.Count; k++)
            {
                int i = _activeIndexes[k];
                Armature armature = _robotsArmatures[i];
                if (k < _robotsCount)
                {
                    // Each visible robot's idle loop plays on channel id i, its full index.
                    // GetSoundNameByIndex gives Idle names only for indexes 1 and 2.
                    SoundService.PlaySound(GetSoundNameByIndex(i, SoundType.Idle), SoundService.SoundType.SFX, i, true);
                    UpgradeArmatureTransform(armature.Display.UnityTransform, k, i);
                    armature.Animation.GotoAndPlay(
                        BoneAnimations.MetaData.GetFor(armature.Name).BaseAnimationName, 
                        -1, -1, 0, 0, null, "sameLayerAndGroup", true, true, true);
                    AddTextMesh(armature, k, i);
                }
                else
                {
                    // Robots beyond _robotsCount are hidden for this round and are reactivated by
                    // UpgradeArmatureTransform if chosen later.
                    armature.Display.UnityTransform.gameObject.SetActive(false);
                }
            }
        }

        private void DestroyLettersGameObjects()
        {
            _lettersGameObjects.ForEach(text =>
            {
                // Tweens are killed before destroying, so none keeps running on a destroyed
                // transform.
                text.transform.DOKill();
                UnityEngine.Object.Destroy(text);
            });
            _lettersGameObjects.Clear();
            _lettersMeshes.Clear();
        }

        private void UpgradeArmatureTransform(Transform unityTransform, int index, int activeIndex)
        {
            Vector2 offset = RobotsOffsets[activeIndex];
            // The offset's x is negated, and both parts are scaled by RealToReference. For
            // example, robot 0 in slot 0 moves 2.36 units left and 5.87 units up, each times
            // RealToReference.
            Vector3 position = _positions[index] + new Vector3(-offset.x * ViewValues.RealToReference, offset.y * ViewValues.RealToReference);
            // The robot starts 9 units above its target and then drops into place over 0.3 seconds
            // with linear easing.
            unityTransform.localPosition = position + new Vector3(0, 9);
            unityTransform.localScale = new Vector3(ViewValues.RealToReference, ViewValues.RealToReference, 1);
            unityTransform.gameObject.SetActive(true);
            unityTransform.DOLocalMoveY(position.y, 0.3f).SetEase(Ease.Linear);
        }

        private void AddTextMesh(Armature armature, int i, int activeIndex)
        {
            // The slot is chosen by full robot index because each armature names its letter slot
            // differently.
            Slot letterSlot = armature.GetSlot(LettersSlots[activeIndex]);
            // Only the first character of the slot's letter string is turned into a mesh.
            Mesh letterMesh = MeshUtil.LoadLetterMesh(_letters[i][0], LetterMeshValues.Font.Burbank);
            GameObject letter = new GameObject(_letters[i]);
            letter.transform.SetParent(letterSlot.ContainerDisplay.UnityTransform, false);
            MeshUtil.ApplyMeshFor(letterMesh, letter, CustomMaterials.OnlyVerticesColorMaterial, false);
            // Recording the mesh and object lets SwitchLetters recolour them and
            // DestroyLettersGameObjects remove them.
            _lettersMeshes.Add(letterMesh);
            _lettersGameObjects.Add(letter);
        }

        private enum SoundType
        {
            Success = 0,
            Failure = 1,
            Idle = 2
        }
        
        private string GetSoundNameByIndex(int index, SoundType type)
        {
            // Any type and index pair with no entry below returns an empty string, for example
            // Idle for index 0 or 3.
            string soundName = string.Empty;
            switch (type)
            {
                case SoundType.Idle:
                    if (index == 1)
                        soundName = "sfx_robot_game_blue_idle_lp";
                    if (index == 2)
                        soundName = "sfx_robot_game_yellow_idle_lp";
                    break;
                case SoundType.Success:
                    if (index == 0)
                        soundName = "sfx_robot_game_white_success";
                    if (index == 1)
                        soundName = "sfx_robot_game_blue_success";
                    if (index == 2)
                        soundName = "sfx_robot_game_yellow_success";
                    if (index == 3)
                        soundName = "sfx_robot_game_violet_success";
                    break;
                case SoundType.Failure:
                    if (index == 0)
                        soundName = "sfx_robot_game_white_mistake";
                    if (index == 1)
                        soundName = "sfx_robot_game_blue_mistake";
                    if (index == 2)
                        soundName = "sfx_robot_game_yellow_mistake";
                    if (index == 3)
                        soundName = "sfx_robot_game_violet_mistake";
                    break;
            }
            return soundName;
        }

        private void ResetRobotLetter(string let)
        {
            string temp;
            bool isCorrect = false;
            // Draws random letters until one matches none of the current letters, ignoring case.
            // isCorrect is set only when the scan reaches the last letter without a break.
            do
            {
                temp = Config.Alphabet[UnityEngine.Random.Range(0, Config.Alphabet.Length)];
                for (int i = 0; i < _letters.Count; i++)
                {
                    if (_letters[i].ToUpper() == temp.ToUpper())
                    {
                        break;
                    }
                    if (i == _letters.Count - 1)
                        isCorrect = true;
                }
            } while (!isCorrect);
            // Only the first occurrence of let is replaced, and then every visible letter mesh is
            // rebuilt.
            _letters[_letters.IndexOf(let)] = temp;
            DestroyLettersGameObjects();
            for (int j = 0; j < _activeIndexes.Count; j++)
            {
                int index = _activeIndexes[j];
                Armature armature = _robotsArmatures[index];
                if (j < _robotsCount)
                {
                    AddTextMesh(armature, j, index);
                }
            }
        }
        
        private void OnRobotTouched(object data)
        {
            if(_isSpecialAnimationNow || _isFinished)
                return;

            // The payload is the armature name that RobotsCreator gave the dispatcher.
            string armatureName = (string) data;
            Armature armature = _robotsArmatures.Find(a => a.Name.Equals(armatureName));
            int fullIndex = _robotsArmatures.IndexOf(armature);
            // activeIndex is the robot's slot, so _letters[activeIndex] is the letter it shows.
            int activeIndex = _activeIndexes.IndexOf(fullIndex);
            if (!_robotsActivityState[fullIndex])
            {
                return;
            }
            // Case is ignored, so "a" and "A" both count as the target.
            if (_letters[activeIndex].ToUpper().Equals(_letter.ToUpper()))
            {
                SoundService.PlaySound(GetSoundNameByIndex(activeIndex, SoundType.Success), SoundService.SoundType.SFX, activeIndex, false);
                armature.Animation.GotoAndPlay(
                    BoneAnimations.MetaData.GetFor(armatureName).SuccessAnimationName,
                    -1, -1, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
                // When this animation completes, the robots slide away and a new round is lined
                // up.
                armature.Animation.OnComplete = SuccessAnimationCompleteHandler;
                _isSpecialAnimationNow = true;
                OnSuccess();
            }
            else
            {
                // Stops this robot's idle loop, which plays on channel id fullIndex.
                SoundService.StopSoundEffectByID(fullIndex, true);
                SoundService.PlaySound(GetSoundNameByIndex(activeIndex, SoundType.Failure), SoundService.SoundType.SFX, activeIndex, false);
                armature.Animation.GotoAndPlay(
                    BoneAnimations.MetaData.GetFor(armatureName).MistakeAnimationName, 
                    -1, -1, float.NaN, 0, null, "sameLayerAndGroup", true, true, true);
                if (_resetWrongRobot)
                {
                    // The one-shot handler replaces itself with an empty action, so later
                    // animations on this robot don't rerun it.
                    armature.Animation.OnComplete = () =>
                    {
                        FailAnimationCompleteHandler();
                        if(_changeWrongRobotLetter)
                            ResetRobotLetter(_letters[activeIndex]);
                        armature.Animation.OnComplete = () => { }; 
                    };
                    _isSpecialAnimationNow = true;
                }
                else
                {
                    // Without a reset the robot stays disabled and doesn't block others; it
                    // becomes touchable again only at the next lineup.
                    _isSpecialAnimationNow = false;
                    _robotsActivityState[fullIndex] = false;
                }
                OnMistake();
            }
            // The completion handlers read this field, which stays pointing at the touched robot
            // until the next touch.
            _specialAnimatedArmature = armature;
        }

        private void SuccessAnimationCompleteHandler()
        {
            if (!_isFinished)
            {
                bool firstPassed = false;
                foreach (Armature armature in _robotsArmatures)
                {
                    // Clears every handler so no robot's later animation completion starts another
                    // round.
                    armature.Animation.OnComplete = () => { };
                    Transform transform = armature.Display.UnityTransform;
                    if (!firstPassed)
                    {
                        // All robots rise 18 units over 0.5 seconds. Only the first robot's tween
                        // lines up the next round and unblocks touches, so that runs once.
                        transform.DOLocalMoveY(transform.localPosition.y + 18, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                        {
                            LineUpRobots();
                            _isSpecialAnimationNow = false;
                        });
                        firstPassed = true;
                    }
                    else
                    {
                        transform.DOLocalMoveY(transform.localPosition.y + 18, 0.5f).SetEase(Ease.Linear);
                    }
                }
            }
            else
            {
                // After Stop, no new round starts; the touched robot just returns to its base
                // animation.
                _specialAnimatedArmature.Animation.GotoAndPlay(
                    BoneAnimations.MetaData.GetFor(_specialAnimatedArmature.Name).BaseAnimationName,
                    -1, -1, 0, 0, null, "sameLayerAndGroup", true, true, true);
            }
        }

        private void FailAnimationCompleteHandler()
        {
            // Returns the touched robot to its base animation and allows touches again.
            _specialAnimatedArmature.Animation.GotoAndPlay(
                BoneAnimations.MetaData.GetFor(_specialAnimatedArmature.Name).BaseAnimationName,
                -1, -1, 0, 0, null, "sameLayerAndGroup", true, true, true);
            _isSpecialAnimationNow = false;
        }
    }
}
