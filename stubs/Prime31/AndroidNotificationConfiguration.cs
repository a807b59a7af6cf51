// Stand-in for Prime31's Android local notification settings (Prime31.AndroidNotificationConfiguration):
// a plain holder of the values a notification would be scheduled with.
namespace Prime31
{
    public class AndroidNotificationConfiguration
    {
        public string groupKey;
        public string extraData;
        public string smallIcon;
        public string largeIcon;
        public string banner;

        public AndroidNotificationConfiguration(long secondsFromNow, string title, string subtitle, string tickerText)
        {
        }
    }
}
