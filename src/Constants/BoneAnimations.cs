/*
 * Holds resource paths and keys for skeletal animations, plus a table of per-animation metadata
 * that is built on first use. The directory strings are made by concatenation from one root. Names
 * supplies the lookup keys. MetaData.GetFor fills a static dictionary the first time it is called
 * and then returns the armature, skeleton and clip names stored for a key. Every entry of
 * Config.Alphabet is also added as a key and uses the letter itself as its armature and skeleton
 * name.
 */
using System.Collections.Generic;
using Velterel.View.Utils;

namespace Velterel.Constants
{
    public static class BoneAnimations
    {
        /// <summary>
        /// These are static fields, not const. The fields below copy Directory's value when the
        /// type initializes, in declaration order, so reassigning Directory later leaves them
        /// unchanged.
        /// </summary>
        public static string Directory = "BoneAnimations/";
        public static string CrossPromoDirectory = Directory + "CrossPromo/";
        public static string Tutorial = Directory + "Tutorial/";
        public static string MainMenuDirectory = Directory + "MainMenu/";
        public static string CollectiblesDirectory = Directory + "Collectibles/";
        /// <summary>
        /// Paths nest through other fields. For example, CarsDirectory resolves to
        /// "BoneAnimations/MainMenu/Cars/".
        /// </summary>
        public static string CarsDirectory = MainMenuDirectory + "Cars/";
        public static string PikesDirectory = MainMenuDirectory + "Pikes/";
        public static string MiniGamesDirectory = Directory + "MiniGames/";
        public static string RobotsDirectory = MiniGamesDirectory + "Robots/";
        public static string OutroDirectory = MiniGamesDirectory + "Outro/";
        
        /// <summary>
        /// These values are the keys that MetaData.GetFor accepts, and some differ from their field
        /// name; for example, BallsMiniGame_Intro is "Dig". They must stay distinct from each other
        /// and from every Config.Alphabet entry, or Dictionary.Add throws while the table is built.
        /// </summary>
        public static class Names
        {
            public static string Ship = "Ship";
            public static string ParentalScott = "Parental_Scott";
            public static string BallCar = "BallCar";
            public static string Caterpillar = "Caterpillar";
            public static string CaterpillarIn = "Caterpillar_in";
            public static string Dragon = "Dragon";
            public static string PinkCar = "PinkCar";
            public static string Trailer = "Trailer";
            public static string Turtle = "Turtle";
            public static string Accordion = "Accordion";
            public static string Bird = "Bird";            
            public static string Crocodile = "Crocodile";
            public static string Hand = "Hand";
            public static string Pencil = "Pencil";
            public static string Pinwheel = "Pinwheel";
            public static string Rabbit = "Rabbit";
            public static string Rocket = "Rocket";
            public static string Tap = "Tap";
            public static string Robot1 = "Robot1";
            public static string Robot2 = "Robot2";
            public static string Robot3 = "Robot3";
            public static string Robot4 = "Robot4";
            public static string ClayMiniGame_ClayBucket = "ClayBucket";
            public static string ClayMiniGame_Clay = "Clay";
            public static string PuzzleMiniGame_RedFace = "RedFace";
            public static string PuzzleMiniGame_GreenFace = "GreenFace";
            public static string TubTimeMiniGame_Octo = "TubTimeMiniGame_Octo";
            public static string TubTimeMiniGame_Ship = "TubTimeMiniGame_Ship";
            public static string TubTimeMiniGame_Duck = "TubTimeMiniGame_Duck";
            public static string BallsMiniGame_Intro = "Dig";
            public static string MemoMiniGame_Bear = "Bear";
            public static string OutroSplash = "Splash";
            public static string OutroGift = "Gift";
            public static string OutroSmoke = "Smoke";
        }
        
        /// <summary>
        /// Immutable after construction, since every setter is private. The success and mistake
        /// clip names default to empty strings.
        /// </summary>
        public class MetaData
        {
            /// <summary>
            /// One table shared by all callers, filled only by InitIfNotYet.
            /// </summary>
            private static Dictionary<string, MetaData> _metaDataByName = new Dictionary<string, MetaData>();
            /// <summary>
            /// Set only at the end of InitIfNotYet, after every entry has been added.
            /// </summary>
            private static bool _isInited = false;

            public MetaData(string armatureName,
                string skeletonName,
                string baseAnimationName, 
                string successAnimationName = "",
                string mistakeAnimationName = "")
            {
                ArmatureName = armatureName;
                SkeletonName = skeletonName;
                BaseAnimationName = baseAnimationName;
                SuccessAnimationName = successAnimationName;
                MistakeAnimationName = mistakeAnimationName;
            }

            /// <summary>
            /// The dictionary indexer throws KeyNotFoundException for an unknown name instead of
            /// returning null. For example, GetFor(Names.Robot2) gives armature "Robot2", skeleton
            /// "Robot2_white" and base clip "R2_normal".
            /// </summary>
            public static MetaData GetFor(string armatureName)
            {
                InitIfNotYet();
                
                return _metaDataByName[armatureName];
            }
            
            /// <summary>
            /// Fills the table on the first call only. Later calls return right away because
            /// _isInited is already set.
            /// </summary>
            private static void InitIfNotYet()
            {
                if (_isInited)
                    return;

                _metaDataByName.Add(Names.Ship, new MetaData("anim_lev8_gameplay_ship", "anim_lev8_gameplay_ship", "idle_happy"));
                _metaDataByName.Add(Names.ParentalScott, new MetaData("parental_scott", "parental_scott", "anim"));
                
                _metaDataByName.Add(Names.Accordion, new MetaData("Accordion", "Accordion", "accordion"));
                _metaDataByName.Add(Names.BallCar, new MetaData("ball_car", "ball_car", "ball_car_run"));
                _metaDataByName.Add(Names.Bird, new MetaData("bird", "Bird", "bird_run"));
                _metaDataByName.Add(Names.Caterpillar, new MetaData("Сaterpillar", "Caterpillar", "caterpillar_run"));
                // Shares the "caterpillar_run" clip with the Caterpillar entry but uses a
                // different armature and skeleton.
                _metaDataByName.Add(Names.CaterpillarIn, new MetaData("Caterpillar", "Caterpillar2", "caterpillar_run"));
                _metaDataByName.Add(Names.Crocodile, new MetaData("Crocodile", "Crocodile", "crocodile"));
                _metaDataByName.Add(Names.Dragon, new MetaData("dragon", "Dragon", "dragon_run"));
                _metaDataByName.Add(Names.Hand, new MetaData("hand", "Hand", "hand"));
                _metaDataByName.Add(Names.Pencil, new MetaData("Pencil", "Pencil", "pencil"));
                _metaDataByName.Add(Names.PinkCar, new MetaData("pink_car", "Pink_car", "pink_run"));
                _metaDataByName.Add(Names.Pinwheel, new MetaData("Pinwheel", "Pinwheel2", "pinwheel"));
                _metaDataByName.Add(Names.Rabbit, new MetaData("rabbit", "rabbit", "rabbit"));
                // Only the four robot entries supply success and mistake clips. Every other entry
                // keeps the empty-string defaults.
                _metaDataByName.Add(Names.Robot1, new MetaData("Robot1", "Robot1", "R1_normal", "R1_success", "R1_mistake"));
                _metaDataByName.Add(Names.Robot2, new MetaData("Robot2", "Robot2_white", "R2_normal", "R2_success", "R2_mistake"));
                _metaDataByName.Add(Names.Robot3, new MetaData("Robot3", "Robot3_white", "R3_normal", "R3_success", "R3_mistake"));
                _metaDataByName.Add(Names.Robot4, new MetaData("Robot4", "Robot4", "R4_normal", "R4_success", "R4_mistake"));
                _metaDataByName.Add(Names.Rocket, new MetaData("Rocket", "Rocket", "rocket"));
                _metaDataByName.Add(Names.Tap, new MetaData("Tap", "Tap", "tap"));
                _metaDataByName.Add(Names.Trailer, new MetaData("Trailer", "Trailer", "Trailer_run"));
                _metaDataByName.Add(Names.Turtle, new MetaData("turtle", "Turtle", "turtle_run"));

                _metaDataByName.Add(Names.ClayMiniGame_ClayBucket, new MetaData("Jar_jump", "Clay_Jar", "jar_jump"));
                _metaDataByName.Add(Names.ClayMiniGame_Clay, new MetaData("Clay_idle", "Clay_idle_dive", "clay_idle"));

                _metaDataByName.Add(Names.PuzzleMiniGame_RedFace, new MetaData("Red_mouth", "Red_face", "red_begin"));
                _metaDataByName.Add(Names.PuzzleMiniGame_GreenFace, new MetaData("Green_beginning", "Green_face", "green_begin"));
                
                _metaDataByName.Add(Names.BallsMiniGame_Intro, new MetaData("Dig", "Balls_dig_new2_dragonbone2", "dig"));
                _metaDataByName.Add(Names.MemoMiniGame_Bear, new MetaData("bear", "Bear", "bear_intro"));
                _metaDataByName.Add(Names.TubTimeMiniGame_Duck, new MetaData("duck", "Duck3", "duck_normal"));
                _metaDataByName.Add(Names.TubTimeMiniGame_Octo, new MetaData("octo", "Octo3", "Octo_normal"));
                _metaDataByName.Add(Names.TubTimeMiniGame_Ship, new MetaData("ship", "Ship3", "ship_normal"));

                // Each Config.Alphabet entry becomes a key with the "anim" clip. A letter repeated
                // in the alphabet, or one equal to an existing key, makes Add throw.
                foreach (var letter in Config.Alphabet)
                {
                    _metaDataByName.Add(letter, new MetaData(letter, letter, "anim"));
                }
                
                // The outro entries are added after the letters, so a clash with a letter would
                // surface on these lines.
                _metaDataByName.Add(Names.OutroSplash, new MetaData("Splash", "Intro_Splash", "splash"));
                _metaDataByName.Add(Names.OutroGift, new MetaData("Gift_anim", "Безымянный-3", "Gift"));
                _metaDataByName.Add(Names.OutroSmoke, new MetaData("Outro_smoke", "Безымянный-2", "smoke"));

                _isInited = true;
            }

            public string ArmatureName { get; private set; }
            public string SkeletonName { get; private set; }
            public string BaseAnimationName { get; private set; }
            public string SuccessAnimationName { get; private set; }
            public string MistakeAnimationName { get; private set; }
        }
    }
}
