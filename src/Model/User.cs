/*
 * Represents one player profile: name, age, color index, flags, counters, and per-letter and
 * per-mini-game tallies, plus conversion to and from a JSON string. A profile is built either from
 * explicit values (Init, which zeroes every statistic through ResetValues) or from a saved string
 * (ParseFrom). Either way, the four dictionaries end up with an entry for every
 * Config.SpanishAlphabet letter and every MiniGame name, or ParseFrom throws. The increment, copy,
 * serialize and difficulty methods index those dictionaries directly without checking for the key.
 * Serialize and ParseFrom share the key constants, so a string written by one is read back by the
 * other into the same values.
 */
using System.IO;
using Com.Norbenia.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Velterel.View.Utils;
using Velterel.Constants;

namespace Velterel.Model
{
  public class User
  {
    public enum Gender
    {
      Undefined,
      Boy,
      Girl
    }

    /// <summary>
    /// Upper bound of the CurrentProgress cycle; see IncrementCurrentProgress.
    /// </summary>
    public const int MaxProgress = 5;
    /// <summary>
    /// Three parallel palettes indexed by the same color index; GetColorsFor takes one entry from
    /// each, so all three arrays must keep the same length.
    /// </summary>
    static Color[] BaseColors = new Color[]
      { ColorUtil.FromHex("12cf57", 255), ColorUtil.FromHex("fee101", 255), ColorUtil.FromHex("f95e26", 255), ColorUtil.FromHex("27c8f2", 255), ColorUtil.FromHex("f9a1b9", 255) };

    static Color[] SecondColors = new Color[]
      { ColorUtil.FromHex("00a05a", 255), ColorUtil.FromHex("f4cc14", 255), ColorUtil.FromHex("e34d1a", 255), ColorUtil.FromHex("37abd0", 255), ColorUtil.FromHex("e093a7", 255) };

    static Color[] ShineColors = new Color[]
      { ColorUtil.FromHex("86e8ad", 255), ColorUtil.FromHex("fff081", 255), ColorUtil.FromHex("fa9770", 255), ColorUtil.FromHex("93e4f9", 255), ColorUtil.FromHex("fbd0da", 255) };

    /// <summary>
    /// JSON field names shared by Serialize and ParseFrom; renaming one makes strings saved under
    /// the old name throw or fall back to 0 when read.
    /// </summary>
    const string NameKey = "name";
    const string AgeKey = "age";
    const string GenderKey = "gender";
    const string ColorIndexKey = "colorIndex";
    const string IsSelectedKey = "isSelected";
    const string IsDefaultKey = "isDefault";
    const string TimesAppLaunchedKey = "timesAppLaunched";
    const string MinutesPlayedKey = "minutesPlayed";
    const string SuccessMovesKey = "successMoves";
    const string FailMovesKey = "failMoves";
    const string CurrentProgressKey = "currentProgress";
    const string TicksStartKey = "ticksStart";
    const string PlayedTimesByLetterKey = "playedTimesByLetter";
    const string FinishedTracingsByLetterKey = "finishedTracingsByLetter";
    const string FinishedTimesByMiniGameKey = "finishedTimesByMiniGame";
    const string QuittingTimesByMiniGameKey = "quittingTimesByMiniGame";
    const string NameMiniGamePlayedKey = "NameMiniGamePlayed";
    const string VideoPlayedKey = "VideoPlayedKey";

    /// <summary>
    /// New profile with all statistics zeroed and IsSelected cleared; isDefault is an int flag, and
    /// UsersModel treats any value above zero as the placeholder profile.
    /// </summary>
    public User(string name, int age, int colorIndex, int isDefault = 0)
    {
      Init(name, age, colorIndex, isDefault);
    }

    public User(string data)
    {
      // A null or empty string yields the same values as CreateDefaultUser; anything else must be
      // a JSON object in the shape Serialize writes, or ParseFrom throws.
      if (string.IsNullOrEmpty(data))
      {
        Init("Player", 6, 0, 1);
      }
      else
      {
        ParseFrom(data);
      }
    }

    public string Name { get; private set; }

    public int Age { get; private set;}

    public User.Gender UserGender { get; private set;}

    public int ColorIndex { get; private set;}

    public int IsSelected { get; private set;}

    public int IsDefault { get; private set;}

    public int TimesAppLaunched { get; private set;}

    public int MinutesPlayed { get; private set;}

    public int SuccessMoves { get; private set;}

    public int FailMoves { get; private set;}

    public int CurrentProgress { get; private set;}

    /// <summary>
    /// DateTime.Now ticks taken when the statistics were last reset; also carried over by
    /// CopyStatsFrom.
    /// </summary>
    public long TicksStart { get; private set;}

    public int NameMiniGamePlayed { get; private set;}

    public int VideoPlayed { get; private set; }

    public Dictionary<string, int> PlayedTimesByLetter { get; private set; }

    public Dictionary<string, int> FinishedTracingsByLetter { get; private set; }

    public Dictionary<MiniGame, int> FinishedTimesByMiniGame { get; private set; }

    public Dictionary<MiniGame, int> QuittingTimesByMiniGame { get; private set; }

    /// <summary>
    /// IsDefault 1 lets UsersModel recognise this profile as the placeholder whose stats it hands
    /// over and then removes.
    /// </summary>
    public static User CreateDefaultUser()
    {
      return new User("Player", 6, 0, 1);
    }

    public static Color[] GetColorsFor(int colorIndex)
    {
      // Wraps the index so any non-negative value maps to a palette entry, e.g. index 7 with five
      // entries gives 2; the result is base, second and shine color in that order.
      colorIndex %= BaseColors.Length;
      return new Color[] { BaseColors[colorIndex], SecondColors[colorIndex], ShineColors[colorIndex] };
    }

    /// <summary>
    /// Updates identity only; color, flags and statistics are untouched.
    /// </summary>
    public void Change(string name, int age, User.Gender userGender)
    {
      Name = name;
      Age = age;
      UserGender = userGender;
    }

    public void MarkAsSelected()
    {
      IsSelected = 1;
    }

    public void MarkAsUnselected()
    {
      IsSelected = 0;
    }

    public void MarkAsNameGamePlayed()
    {
      NameMiniGamePlayed = 1;
    }

    public void MarkVideoAsPlayed()
    {
      VideoPlayed = 1;
    }

    public Color[] GetColors()
    {
      return GetColorsFor(ColorIndex);
    }

    /// <summary>
    /// Difficulty grows with age and with how many times this mini-game was finished; the mini-game
    /// must be a key of FinishedTimesByMiniGame, which Init and ParseFrom provide for every
    /// MiniGame value.
    /// </summary>
    public float GetDifficultyFor(MiniGame miniGame)
    {
      // Starting value is 0.1 per year above one, e.g. age 4 gives 0.3; age 6 is set to 0.6
      // instead of the 0.5 the formula gives.
      float baseByAge = (Age - 1) * 0.1f;
      float total = 0;
      if (Age == 6)
      {
        baseByAge = 0.6f;
      }
      int playedTimes = FinishedTimesByMiniGame[miniGame];
      // Ages 1 to 3 rise in floored steps, so the value only changes at thresholds: age 1 with 15
      // finishes gives 0 + floor(1.5) * 0.15 = 0.15, and with 25 finishes 0.42 + floor(1) * 0.14 =
      // 0.56.
      if (Age == 1)
      {
        if (playedTimes <= 20)
        {
          total = baseByAge + Mathf.Floor(playedTimes / 10f) * 0.15f;
        }
        else
        {
          total = 0.42f + Mathf.Floor((playedTimes - 20) / 5f) * 0.14f;
        }
      }
      else if (Age == 2)
      {
        // Age 2: base 0.1 up to two finishes, then 0.26 until floor((n - 2) / 10) reaches 1 at 12
        // finishes, giving 0.40, then 0.42 plus 0.14 per full five beyond 12, e.g. 22 finishes
        // gives 0.70.
        if (playedTimes <= 2)
        {
          total = baseByAge;
        }
        else if (playedTimes <= 12)
        {
          total = 0.26f + Mathf.Floor((playedTimes - 2) / 10f) * 0.14f;
        }
        else
        {
          total = 0.42f + Mathf.Floor((playedTimes - 12) / 5f) * 0.14f;
        }
      }
      else if (Age == 3)
      {
        // Age 3: base 0.2 up to three finishes, then 0.42 plus 0.14 per full five beyond three,
        // e.g. 13 finishes gives 0.42 + 2 * 0.14 = 0.70.
        if (playedTimes <= 3)
        {
          total = baseByAge;
        }
        else
        {
          total = 0.42f + Mathf.Floor((playedTimes - 3) / 5f) * 0.14f;
        }
      }
      else
      {
        // Every other age grows continuously with no floor and no cap, e.g. age 4 with 10 finishes
        // gives 0.3 + 2 * 0.15 = 0.6.
        total = baseByAge + playedTimes / 5f * 0.15f;
      }
      return total;
    }

    public void IncrementAppLaunchedTimes()
    {
      ++TimesAppLaunched;
    }

    public void IncrementMinutesPlayed()
    {
      ++MinutesPlayed;
    }

    public void IncrementSuccessMoves()
    {
      ++SuccessMoves;
    }

    public void IncrementFailMoves()
    {
      ++FailMoves;
    }

    public void IncrementCurrentProgress()
    {
      // Cycles through 1 to MaxProgress: from 0 the first call gives 1, and from 5 the next call
      // wraps back to 1, so 0 appears only after a reset.
      CurrentProgress = CurrentProgress < MaxProgress ? CurrentProgress + 1 : 1;
    }

    /// <summary>
    /// The key must already exist; an unknown letter or mini-game throws KeyNotFoundException
    /// rather than adding an entry.
    /// </summary>
    public void IncrementPlayedTimes(string letter)
    {
      PlayedTimesByLetter[letter]++;
    }

    public void IncrementFinishedTracings(string letter)
    {
      FinishedTracingsByLetter[letter]++;
    }

    public void IncrementFinishedTimes(MiniGame miniGame)
    {
      FinishedTimesByMiniGame[miniGame]++;
    }

    public void IncrementQuittingTimes(MiniGame miniGame)
    {
      QuittingTimesByMiniGame[miniGame]++;
    }

    /// <summary>
    /// Clears statistics and restarts TicksStart. Name, age, color, the selected and default flags,
    /// and the name-game and video flags are kept, because ResetValues does not touch them.
    /// </summary>
    public void Reset()
    {
      ResetValues();
    }

    /// <summary>
    /// Overwrites this profile's counters, TicksStart, name-game and video flags, and every
    /// per-letter and per-mini-game count with the other profile's values; identity, color and
    /// selection flags stay. Both profiles must hold every alphabet letter and every MiniGame key.
    /// </summary>
    public void CopyStatsFrom(User user)
    {
      TimesAppLaunched = user.TimesAppLaunched;
      MinutesPlayed = user.MinutesPlayed;
      SuccessMoves = user.SuccessMoves;
      FailMoves = user.FailMoves;
      CurrentProgress = user.CurrentProgress;
      TicksStart = user.TicksStart;
      NameMiniGamePlayed = user.NameMiniGamePlayed;
      VideoPlayed = user.VideoPlayed;

      for (int i = 0; i < Config.SpanishAlphabet.Length; ++i)
      {
        PlayedTimesByLetter[Config.SpanishAlphabet[i]] = user.PlayedTimesByLetter[Config.SpanishAlphabet[i]];
        FinishedTracingsByLetter[Config.SpanishAlphabet[i]] = user.FinishedTracingsByLetter[Config.SpanishAlphabet[i]];
      }
      // Mini-games are walked by enum name and parsed back, the same traversal Serialize and
      // ResetValues use.
      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        FinishedTimesByMiniGame[miniGame] = user.FinishedTimesByMiniGame[miniGame];
        QuittingTimesByMiniGame[miniGame] = user.QuittingTimesByMiniGame[miniGame];
      }
    }

    /// <summary>
    /// Produces a flat JSON object; TicksStart is written as a string and read back with
    /// long.Parse.
    /// </summary>
    public string Serialize()
    {
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add(NameKey, Name);
      dictionary.Add(AgeKey, Age);
      dictionary.Add(NameMiniGamePlayedKey, NameMiniGamePlayed);
      dictionary.Add(VideoPlayedKey, VideoPlayed);
      dictionary.Add(ColorIndexKey, ColorIndex);
      dictionary.Add(IsSelectedKey, IsSelected);
      dictionary.Add(IsDefaultKey, IsDefault);
      dictionary.Add(TimesAppLaunchedKey, TimesAppLaunched);
      dictionary.Add(MinutesPlayedKey, MinutesPlayed);
      dictionary.Add(SuccessMovesKey, SuccessMoves);
      dictionary.Add(FailMovesKey, FailMoves);
      dictionary.Add(CurrentProgressKey, CurrentProgress);
      dictionary.Add(TicksStartKey, TicksStart.ToString());
      dictionary.Add(PlayedTimesByLetterKey, PlayedTimesByLetter);
      dictionary.Add(FinishedTracingsByLetterKey, FinishedTracingsByLetter);
      // MiniGame keys are replaced by their enum names so these maps become JSON objects with
      // string keys; ParseFrom looks them up by the same names.
      Dictionary<string, int> finishedTimesByMiniGame = new Dictionary<string, int>();
      Dictionary<string, int> quittingTimesByMiniGame = new Dictionary<string, int>();
      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        finishedTimesByMiniGame.Add(miniGameTags[i], FinishedTimesByMiniGame[miniGame]);
        quittingTimesByMiniGame.Add(miniGameTags[i], QuittingTimesByMiniGame[miniGame]);
      }
      dictionary.Add(FinishedTimesByMiniGameKey, finishedTimesByMiniGame);
      dictionary.Add(QuittingTimesByMiniGameKey, quittingTimesByMiniGame);

      return Json.Serialize(dictionary);
    }

    /// <summary>
    /// Shared by the value constructor; every new profile starts unselected.
    /// </summary>
    void Init(string name, int age, int colorIndex, int isDefault = 0)
    {
      Name = name;
      Age = age;
      ColorIndex = colorIndex;
      IsDefault = isDefault;
      IsSelected = 0;
      ResetValues();
    }

    /// <summary>
    /// Builds fresh dictionaries rather than clearing the old ones, so a dictionary reference taken
    /// before a reset keeps the old counts.
    /// </summary>
    void ResetValues()
    {
      TimesAppLaunched = 0;
      MinutesPlayed = 0;
      SuccessMoves = 0;
      FailMoves = 0;
      CurrentProgress = 0;
      TicksStart = DateTime.Now.Ticks;
      PlayedTimesByLetter = new Dictionary<string, int>();
      FinishedTracingsByLetter = new Dictionary<string, int>();
      for (int i = 0; i < Config.SpanishAlphabet.Length; ++i)
      {
        PlayedTimesByLetter.Add(Config.SpanishAlphabet[i], 0);
        FinishedTracingsByLetter.Add(Config.SpanishAlphabet[i], 0);
      }
      FinishedTimesByMiniGame = new Dictionary<MiniGame, int>();
      QuittingTimesByMiniGame = new Dictionary<MiniGame, int>();
      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        FinishedTimesByMiniGame.Add(miniGame, 0);
        QuittingTimesByMiniGame.Add(miniGame, 0);
      }
    }

    /// <summary>
    /// Expects the object layout Serialize writes. The name, age, color, four counter, progress,
    /// ticks, played-letters and both mini-game keys are required and throw KeyNotFoundException
    /// when absent; the other keys are optional.
    /// </summary>
    void ParseFrom(string data)
    {
      TextReader reader = new StringReader(data);
      var dictionary = Json.Deserialize(reader) as Dictionary<string, object>;

      // Each value goes through ToString and then int.Parse, so any object type the JSON parser
      // returns for a number is accepted as long as its text is an integer.
      Name = dictionary[NameKey].ToString();
      Age = int.Parse(dictionary[AgeKey].ToString());
      ColorIndex = int.Parse(dictionary[ColorIndexKey].ToString());
      
      // Optional keys: when one is absent the property keeps its initial value of 0.
      if (dictionary.ContainsKey(IsSelectedKey))
      {
        IsSelected = int.Parse(dictionary[IsSelectedKey].ToString());
      }
      if (dictionary.ContainsKey(IsDefaultKey))
      {
        IsDefault = int.Parse(dictionary[IsDefaultKey].ToString());
      }
      if (dictionary.ContainsKey(NameMiniGamePlayedKey))
      {
        NameMiniGamePlayed = int.Parse(dictionary[NameMiniGamePlayedKey].ToString());
      }
      if (dictionary.ContainsKey(VideoPlayedKey))
      {
        VideoPlayed = int.Parse(dictionary[VideoPlayedKey].ToString());
      }
      TimesAppLaunched = int.Parse(dictionary[TimesAppLaunchedKey].ToString());
      MinutesPlayed = int.Parse(dictionary[MinutesPlayedKey].ToString());
      SuccessMoves = int.Parse(dictionary[SuccessMovesKey].ToString());
      FailMoves = int.Parse(dictionary[FailMovesKey].ToString());
      CurrentProgress = int.Parse(dictionary[CurrentProgressKey].ToString());
      TicksStart = long.Parse(dictionary[TicksStartKey].ToString());
      // Every Config.SpanishAlphabet letter must be present in the played-letters object, and also
      // in the tracings object when that exists; a missing letter throws.
      var playedTimesByLetter = dictionary[PlayedTimesByLetterKey] as Dictionary<string, object>;
      Dictionary<string, object> finishedTracingsByLetter = null;
      // Without a tracings object, every letter's tracing count starts at 0.
      if (dictionary.ContainsKey(FinishedTracingsByLetterKey))
      {
        finishedTracingsByLetter = dictionary[FinishedTracingsByLetterKey] as Dictionary<string, object>;
      }
      PlayedTimesByLetter = new Dictionary<string, int>();
      FinishedTracingsByLetter = new Dictionary<string, int>();
      for (int i = 0; i < Config.SpanishAlphabet.Length; ++i)
      {
        string letter = Config.SpanishAlphabet[i];
        int times = int.Parse(playedTimesByLetter[letter].ToString());
        PlayedTimesByLetter.Add(letter, times);
        int tracings = finishedTracingsByLetter != null ? int.Parse(finishedTracingsByLetter[letter].ToString()) : 0;
        FinishedTracingsByLetter.Add(letter, tracings);
      }
      var finishedTimesByMiniGame = dictionary[FinishedTimesByMiniGameKey] as Dictionary<string, object>;
      var quittingTimesByMiniGame = dictionary[QuittingTimesByMiniGameKey] as Dictionary<string, object>;
      FinishedTimesByMiniGame = new Dictionary<MiniGame, int>();
      QuittingTimesByMiniGame = new Dictionary<MiniGame, int>();
      // Every current MiniGame name must appear in both saved maps; saved names no longer in the
      // enum are ignored.
      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        int times = int.Parse(finishedTimesByMiniGame[miniGameTags[i]].ToString());
        FinishedTimesByMiniGame.Add(miniGame, times);
        int quittinTimes = int.Parse(quittingTimesByMiniGame[miniGameTags[i]].ToString());
        QuittingTimesByMiniGame.Add(miniGame, quittinTimes);
      }
    }
  }
}
