// Stand-in for the Firebase Remote Config SDK (Firebase.RemoteConfig, legacy static API). Offline:
// every fetch completes, and Info then reports LastFetchStatus.Failure (reason Error); every value is
// the empty default.
using System;
using System.Threading.Tasks;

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

        public DateTime FetchTime { get; }

        public DateTime ThrottledEndTime { get; }
    }

    public class ConfigValue
    {
        public string StringValue
        {
            get { return string.Empty; }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly ConfigInfo _info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

        public static ConfigInfo Info
        {
            get { return _info; }
        }

        /// <summary>Completes at once; the fetch has failed (no network here).</summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            _info.LastFetchStatus = LastFetchStatus.Failure;
            _info.LastFetchFailureReason = FetchFailureReason.Error;
            return Task.CompletedTask;
        }

        /// <summary>Nothing was fetched, so nothing is activated.</summary>
        public static bool ActivateFetched()
        {
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue();
        }
    }
}
