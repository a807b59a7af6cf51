using System.Collections.Generic;
using UnityEngine;
using Velterel.Model;

namespace Velterel.Service
{
	/// <summary>
	/// Plays the game's music, sound effects and voice-overs by clip name. The app holds no audio
	/// clips, so what plays is written to the log, and looping effects are kept by channel ID until
	/// stopped. Music plays only while the music option is on; effects and voice-overs only while
	/// the sound option is on.
	/// </summary>
	public class SoundService : ISoundService
	{
		public enum SoundType
		{
			SFX,
			Music,
			VoiceOver
		}

		private static readonly Dictionary<int, string> _effectsByID = new Dictionary<int, string>();

		void ISoundService.Init()
		{
			_effectsByID.Clear();
		}

		/// <summary>
		/// An effect with priority -1 takes no channel; any other priority is the channel ID that
		/// StopSoundEffectByID stops, and a looping effect keeps its channel until then.
		/// </summary>
		public static void PlaySound(string name, SoundType type = SoundType.SFX, int priority = -1, bool loop = false)
		{
			var enabled = type == SoundType.Music ? OptionsModel.MusicEnabled : OptionsModel.SoundEnabled;
			if (!enabled)
			{
				return;
			}

			if (type == SoundType.SFX && loop && priority >= 0)
			{
				_effectsByID[priority] = name;
			}
			Debug.Log("Sound " + type + ": " + name + (loop ? " (loop)" : string.Empty));
		}

		/// <summary>
		/// Plays a voice-over whose name has {0} filled with the current language code, e.g.
		/// "{0}_AppName" gives "ENG_AppName".
		/// </summary>
		public static void PlayLocalizedSound(string nameFormat)
		{
			PlaySound(string.Format(nameFormat, LocalizationModel.CurrentLanguageCode), SoundType.VoiceOver);
		}

		/// <summary>
		/// Plays the clips one after another on the given type's channel.
		/// </summary>
		public static void PlayConsecutiveSounds(SoundType type, params string[] names)
		{
			foreach (var name in names)
			{
				PlaySound(name, type);
			}
		}

		public static void StopSoundEffectByID(int id, bool fade = false)
		{
			_effectsByID.Remove(id);
		}

		/// <summary>
		/// A clip has no length here, so a voice-over has always ended.
		/// </summary>
		public static bool IsVoiceOverChannelFree()
		{
			return true;
		}

		/// <summary>
		/// The looping effects of the screen being left stop; the music goes on.
		/// </summary>
		public static void ProcessScreenSwitching()
		{
			_effectsByID.Clear();
		}
	}
}
