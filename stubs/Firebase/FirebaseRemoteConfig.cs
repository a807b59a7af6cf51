// Stand-in for the Firebase Remote Config SDK (Firebase.RemoteConfig, legacy static API) over the folder
// that stands in for the web (UnityEngine.StandIn.Engine.WebFolder): a fetch reads the JSON object
// remote_config.json at its top (string values by key) and then reports LastFetchStatus.Success;
// ActivateFetched makes those values the ones GetValue answers (empty for an unknown key). With no
// such file the fetch ends in Failure (reason Error), as offline.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Error,
        Throttled
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; }

        public FetchFailureReason LastFetchFailureReason { get; internal set; }

        public DateTime FetchTime { get; internal set; }

        public DateTime ThrottledEndTime { get; }
    }

    public class ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value;
        }

        public string StringValue { get; }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly ConfigInfo _info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };
        private static Dictionary<string, string> _fetched;
        private static Dictionary<string, string> _active = new Dictionary<string, string>();

        public static ConfigInfo Info
        {
            get { return _info; }
        }

        /// <summary>Completes at once, with the values of remote_config.json or, with none, failed.</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string file = Engine.WebFolder == null ? null : Path.Combine(Engine.WebFolder, "remote_config.json");
            if (file != null && File.Exists(file))
            {
                _fetched = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file));
                _info.LastFetchStatus = LastFetchStatus.Success;
                _info.FetchTime = DateTime.Now;
            }
            else
            {
                _info.LastFetchStatus = LastFetchStatus.Failure;
                _info.LastFetchFailureReason = FetchFailureReason.Error;
            }
            return Task.CompletedTask;
        }

        /// <summary>False when nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            if (_fetched == null)
            {
                return false;
            }
            _active = _fetched;
            _fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            string value;
            return new ConfigValue(_active.TryGetValue(key, out value) ? value : string.Empty);
        }
    }
}
