// Stand-in for the Flurry Unity plugin's Android settings (Analytics.FlurryAndroid). The plugin's
// Flurry class derives from the project's Analytics.MonoSingleton, so its stand-in is src/Analytics/Flurry.cs.
namespace Analytics
{
    public static class FlurryAndroid
    {
        /// <summary>Flurry's own native logging; nothing to switch here.</summary>
        public static void SetLogEnabled(bool enabled)
        {
        }
    }
}
