// Stands in for Awesomium.Core's WebCore, WebConfig, LogLevel, WebPreferences and WebSession.
namespace Awesomium.Core
{
    public enum LogLevel
    {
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

    /// <summary>An in-memory session.</summary>
    public class WebSession
    {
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
            return new WebSession();
        }
    }
}
