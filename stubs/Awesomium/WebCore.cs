// Stands in for Awesomium.Core's WebCore, WebConfig, LogLevel, WebPreferences and WebSession.
namespace Awesomium.Core
{
    public enum LogLevel
    {
        None,
        Normal,
        Verbose
    }

    public class WebConfig
    {
        public LogLevel LogLevel { get; set; }
    }

    public class WebPreferences
    {
        public bool FileAccessFromFileURL { get; set; }
    }

    /// <summary>An in-memory session; it only carries its preferences.</summary>
    public class WebSession
    {
        internal WebPreferences Preferences;
    }

    public static class WebCore
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(WebConfig config)
        {
            IsInitialized = true;
        }

        public static WebSession CreateWebSession(WebPreferences prefs)
        {
            return new WebSession { Preferences = prefs };
        }
    }
}
