/*
 * Holds the list of saved profiles and the current profile in static fields, so every UsersModel
 * instance and the static helpers see the same data. Load fills the list from PlayerPrefs,
 * SetCurrentUser picks the active profile, and the static getters and incrementers read and change
 * that profile. Save writes the whole list back. Until SetCurrentUser runs, the current profile is
 * a default placeholder that is not in the list.
 */
using System.IO;
using Com.Norbenia.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Constants;
using Velterel.Service;

namespace Velterel.Model
{
  public class UsersModel : IUsersModel
  {
    const string UsersDataKey = "usersData";
    static User _currentUser = User.CreateDefaultUser();
    static List<User> Users = new List<User>();

    /// <summary>
    /// True only when the current profile is not the placeholder, its name starts with the given
    /// letter ignoring case, and every character of the name is either a space or a Config.Alphabet
    /// entry after upper-casing. For example, "Ana" with "a" passes if "A" and "N" are in
    /// Config.Alphabet.
    /// </summary>
    public static bool IsNameLetter(string letter)
    {
      var name = GetUserName();
      if (string.IsNullOrEmpty(name) || IsDefaultUserNow())
      {
        return false;
      }
      if (!name.ToUpper()[0].ToString().Equals(letter.ToUpper()))
      {
        return false;
      }
      for (int i = 0; i < name.Length; ++i)
      {
        var nameLetter = name[i].ToString();
        int index = Array.FindIndex(Config.Alphabet, s => s.Equals(nameLetter.ToUpper()));
        if (index < 0 && !nameLetter.Equals(" "))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Returns the lowest index no loaded profile uses, e.g. 1 when profiles hold 0 and 2. Palettes
    /// wrap modulo their length, so a free index above the palette count still repeats an existing
    /// color set.
    /// </summary>
    public static int GetFreeColorIndex()
    {
      int colorIndex = 0;
      while (colorIndex < int.MaxValue)
      {        
        var user = Users.Find(x => x.ColorIndex == colorIndex);
        if (user == null)
        {
          return colorIndex;
        }
        ++colorIndex;
      }
      return int.MaxValue;
    }

    public static string GetUserName()
    {
      return _currentUser.Name;
    }

    public static int GetUserAge()
    {
      return _currentUser.Age;
    }

    public static bool IsDefaultUserNow()
    {
      return _currentUser.IsDefault > 0;
    }

    public static Color[] GetUserColors()
    {
      return _currentUser.GetColors();
    }

    public static int GetUserTimesAppLaunched()
    {
      return _currentUser.TimesAppLaunched;
    }

    public static bool HasUserPlayedNameGame()
    {
      return _currentUser.NameMiniGamePlayed > 0;
    }

    public static bool HasUserPlayedVideo()
    {
      return _currentUser.VideoPlayed > 0;
    }

    public static int GetUserMinutesPlayed()
    {
      return _currentUser.MinutesPlayed;
    }

    public static long GetUserTicksStart()
    {
      return _currentUser.TicksStart;
    }

    public static float GetUserAccuracy()
    {
      int sum = _currentUser.SuccessMoves + _currentUser.FailMoves;
      // Fraction of moves that succeeded, e.g. 3 successes and 1 failure give 0.75; 0 when there
      // are no moves.
      return sum > 0 ? _currentUser.SuccessMoves / (float)sum : 0;
    }

    public static float GetUserConstancy()
    {
      int finishedSum = 0;
      int quittedSum = 0;
      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        // BonusName is left out of both sums.
        if (miniGame != MiniGame.BonusName)
        {
          finishedSum += _currentUser.FinishedTimesByMiniGame[miniGame];
          quittedSum += _currentUser.QuittingTimesByMiniGame[miniGame];
        }
      }
      var sum = finishedSum + quittedSum;
      return sum > 0 ? finishedSum / (float)sum : 0;
    }

    public static float GetUserAverageDifficulty()
    {
      float sum = 0;

      string[] miniGameTags = Enum.GetNames(typeof(MiniGame));
      for (int i = 0; i < miniGameTags.Length; ++i)
      {
        MiniGame miniGame = (MiniGame)Enum.Parse(typeof(MiniGame), miniGameTags[i]);
        if (miniGame != MiniGame.BonusName)
        {
          sum += _currentUser.GetDifficultyFor(miniGame);
        }
      }

      // Divides by the MiniGame count minus one, the one being BonusName, which the loop skips.
      return sum / (miniGameTags.Length - 1);
    }

    public static int GetUserPlayedTimes(string letter)
    {
      return _currentUser.PlayedTimesByLetter[letter];
    }

    public static int GetFinishedTracingsByLetter(string letter)
    {
      return _currentUser.FinishedTracingsByLetter[letter];
    }

    public static int GetUserTotalPlayedTimes()
    {
      int sum = 0;
      // Each Config.Alphabet entry must be a key of PlayedTimesByLetter, which is filled from
      // Config.SpanishAlphabet; a missing one throws.
      for (int i = 0; i < Config.Alphabet.Length; ++i)
      {
        sum += _currentUser.PlayedTimesByLetter[Config.Alphabet[i]];
      }
      return sum;
    }

    public static void MarkVideoAsPlayed()
    {
      _currentUser.MarkVideoAsPlayed();
    }

    public static void IncrementUserSuccessMoves()
    {
      // Random.Range with int arguments excludes the upper bound, so success sounds are numbered 1
      // to 12 and failure sounds 1 to 9.
      SoundService.PlayLocalizedSound("{0}_success_" + UnityEngine.Random.Range(1,13).ToString());
      _currentUser.IncrementSuccessMoves();
    }

    public static void IncrementUserFailMoves()
    {
      SoundService.PlayLocalizedSound("{0}_failure_" + UnityEngine.Random.Range(1,10).ToString());
      _currentUser.IncrementFailMoves();
    }

    /// <summary>
    /// Adds one profile per stored string to the list without clearing it first; the current
    /// profile is not changed here.
    /// </summary>
    void IUsersModel.Load()
    {
      string data = PlayerPrefs.GetString(UsersDataKey, string.Empty);

      if (!string.IsNullOrEmpty(data))
      {
        TextReader reader = new StringReader(data);

        var list = Json.Deserialize(reader) as List<object>;

        for (int i = 0; i < list.Count; ++i)
        {
          // Each entry is the JSON string of one profile, as Save writes it; a non-string or null
          // entry becomes a default "Player" profile.
          string userData = list[i] as string;
          User user = new User(userData);
          Users.Add(user);
        }       
      }
    }

    int IUsersModel.GetUsersCount()
    {
      return Users.Count;
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes affect what Save writes.
    /// </summary>
    List<User> IUsersModel.GetUsers()
    {
      return Users;
    }

    /// <summary>
    /// Clears the selected flag on every listed profile first, so at most one listed profile ends
    /// up selected.
    /// </summary>
    void IUsersModel.SetCurrentUser(User user)
    {
      foreach (var usr in Users)
      {
        usr.MarkAsUnselected();
      }
      _currentUser = user;
      _currentUser.MarkAsSelected();
    }

    User IUsersModel.GetCurrentUser()
    {
      return _currentUser;
    }

    void IUsersModel.CopyStatsFromDefaultIfMustAndRemoveDefault()
    {
      // Runs only when the placeholder sits first and another profile exists. The last profile
      // inherits its statistics, then the placeholder is removed, e.g. [default, A] becomes [A]
      // holding the default's counts.
      if (Users.Count > 1 && Users[0].IsDefault > 0)
      {
        Users[Users.Count - 1].CopyStatsFrom(Users[0]);
        Users.RemoveAt(0);
      }
    }

    void IUsersModel.Save()
    {
      // Each profile is serialized to its own JSON string, and the list of strings is serialized
      // again; Load undoes this double encoding.
      var data = new List<object>();
      for (int i = 0; i < Users.Count; ++i)
      {
        var userDataStr = Users[i].Serialize();
        data.Add(userDataStr);
      }
      var dataStr = Json.Serialize(data);
      PlayerPrefs.SetString(UsersDataKey, dataStr);
      // Flushes PlayerPrefs to disk now.
      PlayerPrefs.Save();
    }
  }
}
