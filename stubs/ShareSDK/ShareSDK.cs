// Stands in for ShareSDK v2's ShareSDK class: a share is written to an outbox folder instead of being sent.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        private static readonly Dictionary<PlatformType, Hashtable> configs = new Dictionary<PlatformType, Hashtable>();

        public static void setCallbackObjectName(string objectName)
        {
        }

        public static void setPlatformConfig(PlatformType type, Hashtable configInfo)
        {
            configs[type] = configInfo;
        }

        /// <summary>
        /// Writes the share as Application.persistentDataPath/ShareOutbox/share-N.txt (platform,
        /// platform config and content, one "key=value" a line, keys sorted) with a copy of the
        /// image beside it as share-N plus the image's extension, and answers the handler at once:
        /// Success, or Fail when the image file does not exist.
        /// </summary>
        public static void shareContent(PlatformType type, Hashtable content, ShareResultEvent resultHandler)
        {
            string image = content[ContentName.image] as string;
            if (string.IsNullOrEmpty(image) || !File.Exists(image))
            {
                Hashtable error = new Hashtable();
                error["error_code"] = 1;
                error["error_msg"] = "image not found: " + image;
                resultHandler(ResponseState.Fail, type, content, error, true);
                return;
            }

            string outbox = Path.Combine(Application.persistentDataPath, "ShareOutbox");
            Directory.CreateDirectory(outbox);
            string name = "share-" + (Directory.GetFiles(outbox, "share-*.txt").Length + 1);
            List<string> lines = new List<string> { "platform=" + type };
            Hashtable config;
            if (configs.TryGetValue(type, out config))
            {
                lines.AddRange(Lines(config));
            }
            lines.AddRange(Lines(content));
            File.WriteAllLines(Path.Combine(outbox, name + ".txt"), lines.ToArray());
            File.Copy(image, Path.Combine(outbox, name + Path.GetExtension(image)), true);
            resultHandler(ResponseState.Success, type, content, null, true);
        }

        private static IEnumerable<string> Lines(Hashtable table)
        {
            return table.Keys.Cast<object>().Select(k => k + "=" + table[k]).OrderBy(s => s, System.StringComparer.Ordinal);
        }
    }
}
