// Stands in for ShareSDK v2's PlatformType, ContentType, ResponseState, ContentName and ShareResultEvent.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChatSession = 22,
        WeChatTimeline = 23
    }

    public enum ContentType
    {
        Image = 2
    }

    public enum ResponseState
    {
        Success = 1,
        Fail = 2
    }

    /// <summary>The keys of a share's content table.</summary>
    public class ContentName
    {
        public const string image = "image";
        public const string title = "title";
        public const string type = "type";
    }

    public delegate void ShareResultEvent(ResponseState state, PlatformType type, Hashtable shareInfo, Hashtable error, bool end);
}
