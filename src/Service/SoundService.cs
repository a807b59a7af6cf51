using UnityEngine;
using Velterel.Model;

namespace Velterel.Service
{
	/// <summary>
	/// Plays the game's music, sound effects and voice-overs by clip name. The app holds no audio
	/// clips, so what plays is written to the log. Music plays only while the music option is on;
	/// effects and voice-overs only while the sound option is on.
	/// </summary>
	public class SoundService : ISoundService
	{
		public enum SoundType
		{
			SFX,
			Music,
			VoiceOver
		}

		void ISoundService.Init()
		{
		}

		public static void PlaySound(string name, SoundType type = SoundType.SFX, int priority = -1, bool loop = false)
		{
			var enabled = type == SoundType.Music ? OptionsModel.MusicEnabled : OptionsModel.SoundEnabled;
			if (!enabled)
			{
				return;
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
			Debug.Log("Sound stopped: " + id);
		}

		/// <summary>
		/// A clip has no length here, so a voice-over has always ended.
		/// </summary>
		public static bool IsVoiceOverChannelFree()
		{
			return true;
		}

		public static void ProcessScreenSwitching()
		{
		}
	}
}
