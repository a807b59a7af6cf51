/*
 * Builds prefab resource paths by joining directory strings with names. MiniGames.GetFor maps a
 * MiniGame value to "<Name>/<Name>" under the mini-games folder through a dictionary filled on
 * first use. Tracings picks an upper- or lower-case folder for each character, and the nested
 * classes build their paths from the parent directories.
 */
using System.Collections.Generic;
using Velterel.Model;

namespace Velterel.Constants
{
    public static class GamePrefabPathes
    {
        public static string GameDirectory = "Prefabs/Game/";
        
        public static string MainMenu = GameDirectory + "MainMenu/MainMenu";
        public static string GiftLetter = GameDirectory + "MainMenu/GiftLetter";
        
        public static string Collectibles = GameDirectory + "Collectibles/Collectibles";

        public static class MiniGames
        {
            /// <summary>
            /// Written as a literal rather than built from GameDirectory, so changing GameDirectory
            /// does not move the mini-game paths.
            /// </summary>
            public static string Directory = "Prefabs/Game/MiniGames/";
            
            public static string Outro = Directory + "Outro/Outro";
            public static string Intro = Directory + "Intro/Intro";

            private static Dictionary<MiniGame, string> _prefabSubPathByMiniGame =
                new Dictionary<MiniGame, string>();

            private static bool _isInited = false;

            /// <summary>
            /// For example, GetFor(MiniGame.Clay) returns "Prefabs/Game/MiniGames/Clay/Clay". A
            /// MiniGame value with no entry throws KeyNotFoundException.
            /// </summary>
            public static string GetFor(MiniGame miniGame)
            {
                InitIfNotYet();
                return Directory + _prefabSubPathByMiniGame[miniGame];
            }

            /// <summary>
            /// nameof gives each enum member's name as written, so renaming a member changes its
            /// path, and the prefab folder has to be renamed to match.
            /// </summary>
            private static void InitIfNotYet()
            {
                if (_isInited)
                    return;

                _prefabSubPathByMiniGame.Add(MiniGame.TubTime, nameof(MiniGame.TubTime) + "/" + nameof(MiniGame.TubTime));
                _prefabSubPathByMiniGame.Add(MiniGame.Robots, nameof(MiniGame.Robots) + "/" + nameof(MiniGame.Robots));
                _prefabSubPathByMiniGame.Add(MiniGame.Clay, nameof(MiniGame.Clay) + "/" + nameof(MiniGame.Clay));
                _prefabSubPathByMiniGame.Add(MiniGame.Puzzle, nameof(MiniGame.Puzzle) + "/" + nameof(MiniGame.Puzzle));
                _prefabSubPathByMiniGame.Add(MiniGame.BonusName, nameof(MiniGame.BonusName) + "/" + nameof(MiniGame.BonusName));
                _prefabSubPathByMiniGame.Add(MiniGame.BonusBalls, nameof(MiniGame.BonusBalls) + "/" + nameof(MiniGame.BonusBalls));
                _prefabSubPathByMiniGame.Add(MiniGame.BonusMemo, nameof(MiniGame.BonusMemo) + "/" + nameof(MiniGame.BonusMemo));
                _prefabSubPathByMiniGame.Add(MiniGame.Tracing, nameof(MiniGame.Tracing) + "/" + nameof(MiniGame.Tracing));
                _prefabSubPathByMiniGame.Add(MiniGame.LivePlayingBear, nameof(MiniGame.LivePlayingBear) + "/" + nameof(MiniGame.LivePlayingBear));

                _isInited = true;
            }

            public static class TubTime
            {
                /// <summary>
                /// Reading MiniGames.Directory initializes the outer class first. BubbleText then
                /// resolves to "Prefabs/Game/MiniGames/TubTime/BubbleText", because
                /// nameof(BubbleText) names the field itself.
                /// </summary>
                public static string TubTimeDirectory = MiniGames.Directory + nameof(Model.MiniGame.TubTime) + "/";
                
                public static string BubbleText = TubTimeDirectory + nameof(BubbleText);
                public static string BubbleItem = TubTimeDirectory + nameof(BubbleItem);
            }
            
            public static class Robots
            {
                public static string RobotsDirectory = MiniGames.Directory + nameof(Model.MiniGame.Robots) + "/";
                
                public static string PlateText = RobotsDirectory + nameof(PlateText);
            }
        }

        public static class Tracings
        {
            private static string Directory = GameDirectory + nameof(Tracings) + "/";

            private static string UpperDir = "Upper/";
            private static string LowerDir = "Lower/";
        
            /// <summary>
            /// Chooses the folder by case. 'A' gives ".../Tracings/Upper/A". 'a' gives
            /// ".../Lower/a" because ToUpper changes it. A caseless character such as '1' is
            /// unchanged by ToUpper, so it goes to Upper.
            /// </summary>
            public static string GetGuidePointsPathFor(char c)
            {
                string letter = c.ToString();

                // Ñ and ñ are checked before the case test and mapped to ASCII file names.
                if (letter.Equals("Ñ"))
                    return Directory + UpperDir + "NSpain";
                
                if (letter.Equals("ñ"))
                    return Directory + LowerDir + "nSpain";

                if (letter.ToUpper().Equals(letter))
                    return Directory + UpperDir + letter;

                return Directory + LowerDir + letter;
            }
        }
        
        public static class Common
        {
            public static string CommonDirectory = GameDirectory + nameof(Common) + "/";
            
            /// <summary>
            /// Unlike BonusPanel, this path adds a "Prefab" suffix:
            /// "Prefabs/Game/Common/BaseLetterTextMeshPrefab".
            /// </summary>
            public static string BaseLetterTextMesh = CommonDirectory + nameof(BaseLetterTextMesh) + "Prefab";
            public static string BonusPanel = CommonDirectory + nameof(BonusPanel);
        }
    }
}
