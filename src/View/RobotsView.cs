/*
 * Runs the robots mini-game. Difficulty sets the robot count and the mistake-handling flags,
 * helper managers build the background, things, easter egg and robots, and RobotsManager reports
 * each success or mistake back here. Five successes in a row end the game with flashing colourings
 * and a success animation, and a mistake resets the streak. Touching the easter egg toggles the
 * colouring.
 */
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.Service;
using UnityEngine;
using Velterel.View.RobotsManagers;
using Velterel.View.Components;
using Velterel.Model;

namespace Velterel.View
{
	public class RobotsView : BaseMiniGameView
	{
		private int _robotsCount;
        /// <summary>
        /// Count of consecutive successes; OnMistake sets it back to 0.
        /// </summary>
        private int _successes = 0;

		private float _timeSinceSwitch = 0f;
		
		private float _lettersSwitchTime;

        private bool _resetWrongRobot;
        private bool _changeWrongRobotLetter;

        private List<Vector2> _robotsPositions = new List<Vector2>();

        private BackgroundManager _backgroundManager;

        private ColoringSwitcher _coloringSwitcher;

        private ThingsManager _thingsManager;

        private RobotsCreator _robotsCreator;

        private RobotsManager _robotsManager;
        
        private EasterEggManager _easterEggManager;
        
        private List<GameObject> _normalGameObjects = new List<GameObject>();
        private List<GameObject> _fluoGameObjects = new List<GameObject>();

        private List<Armature> _robotsArmatures = new List<Armature>();
        private List<TouchDispatcher> _robotsTouchDispatchers = new List<TouchDispatcher>();

        protected override Velterel.Model.MiniGame GetMiniGameValue()
        {
            return MiniGame.Robots;
        }

        /// <summary>
        /// Order matters. InitValues sets the count and flags that CreateManagers uses.
        /// CreateContent fills _robotsArmatures and _robotsTouchDispatchers before
        /// RobotsManager.Init receives them. ColoringSwitcher is handed the same armature list
        /// object while it is still empty.
        /// </summary>
        protected override void InitGame() 
		{
            InitValues();
            CreateManagers();
            CreateContent();

            _robotsManager.Init(_robotsArmatures, _robotsTouchDispatchers, _resetWrongRobot, _changeWrongRobotLetter);

            _coloringSwitcher.SwitchTo(ColoringSwitcher.State.Normal);
        }

        private void CreateManagers()
        {
            _backgroundManager = new BackgroundManager(transform);
            _thingsManager = new ThingsManager(transform);
            _easterEggManager = new EasterEggManager(transform);
			_robotsCreator = new RobotsCreator(transform);

            // The last argument is true from difficulty 3 upward.
            _robotsManager = new RobotsManager(_letter, _robotsCount, _localizedDifficulty >= 3);
            _robotsManager.OnSuccess = OnSuccess;
            _robotsManager.OnMistake = OnMistake;

		    _coloringSwitcher = new ColoringSwitcher(_backgroundManager, _thingsManager, _easterEggManager, _robotsManager, _robotsArmatures);
		}

        private void InitValues()
        {
            // Difficulty 1–2 gives two robots, 3–5 gives three, and 6 or more gives four; for
            // example, 4 gives 3.
            _robotsCount = (_localizedDifficulty <= 2) ? 2 : ((_localizedDifficulty <= 5) ? 3 : 4);

            _lettersSwitchTime = (_localizedDifficulty <= 4) ? 0 : ((_localizedDifficulty <= 6) ? 30 : (15));
            // Any difficulty outside 1–7 leaves both flags at their default, false.
            switch (_localizedDifficulty) 
			{
				case 1:
                    _resetWrongRobot = false;
                    _changeWrongRobotLetter = false;
					break;
				case 2:
                    _resetWrongRobot = true;
                    _changeWrongRobotLetter = false;
					break;
				case 3:
                    _resetWrongRobot = false;
                    _changeWrongRobotLetter = false;
					break;
                case 4:
                    _resetWrongRobot = true;
                    _changeWrongRobotLetter = false;
				break;
				case 5:
                    _resetWrongRobot = true;
                    _changeWrongRobotLetter = true;
				break;
				case 6:
                    _resetWrongRobot = true;
                    _changeWrongRobotLetter = false;
				break;
				case 7:
                    _resetWrongRobot = true;
                    _changeWrongRobotLetter = true;
				break;
				default:
					break;
			}
        }

        private void CreateContent()
        {
			_backgroundManager.CreateBackgrounds();

			_easterEggManager.CreateEasterEgg(OnEasterEggSwitchTouched);

			_thingsManager.CreateThings();

            _robotsCreator.CreateRobots(_robotsArmatures, _robotsTouchDispatchers);
        }

        /// <summary>
        /// Plays the tab-select sound, then toggles the colouring through the switcher.
        /// </summary>
        private void OnEasterEggSwitchTouched(object data){
            SoundService.PlaySound("sfx_ui_tab_select_02", SoundService.SoundType.SFX, 6, false);
            _coloringSwitcher.Switch();
        }

        private void OnSuccess(){
            UsersModel.IncrementUserSuccessMoves();
            _successes++;
            // The end sequence starts on the fifth success without a mistake in between.
            if(_successes == 5){
                StartCoroutine(FinishColorSwitchingCoroutine());
                _robotsManager.AnimateSuccessAll();
                _robotsManager.Stop();
                Finish(3f);
            }
        }

        private void OnMistake(){
            _successes = 0;
            UsersModel.IncrementUserFailMoves();
        }

        private IEnumerator FinishColorSwitchingCoroutine(){
            // Eleven steps 0.3 s apart, where even i shows Fluo and odd i shows Normal. It starts
            // and ends on Fluo and lasts about 3.3 s counting the last wait.
            for(int i=0; i<11; i++){
                _coloringSwitcher.SwitchTo(i % 2 == 0 ? ColoringSwitcher.State.Fluo : ColoringSwitcher.State.Normal);
                yield return new WaitForSeconds(0.3f);
            }
        }

		protected override void StartGame() 
		{
			_robotsManager.Start();

			_timeSinceSwitch = Time.time;
		}

        void Update()
        {
        }

        /// <summary>
        /// Stops sound effects 0 to 3 and removes each robot armature from WorldClock.Clock.
        /// </summary>
        protected override void OnDestroy(){
            base.OnDestroy();
            SoundService.StopSoundEffectByID(1, true);
            SoundService.StopSoundEffectByID(2, true);
            SoundService.StopSoundEffectByID(3, true);
            SoundService.StopSoundEffectByID(0, true);

            _robotsArmatures.ForEach(delegate(Armature armature) {
                Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(armature);
            });
        }
	}
}
