// Stand-in for Unity's WWW, WWWForm and AssetBundle: real HTTP and file:// reads, finished before the constructor returns.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        AssetBundle bundle;

        public WWW(string url) { Fetch(url, null, null); }
        public WWW(string url, WWWForm form) { Fetch(url, form.data, form.headers); }

        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public float progress { get { return 1; } }

        public string text
        {
            get
            {
                if (bytes == null) return "";
                using (var r = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true)) return r.ReadToEnd();
            }
        }

        // A new texture on every read, as in Unity; data that is no image gives an 8x8 texture.
        public Texture2D texture
        {
            get { var t = new Texture2D(8, 8); if (bytes != null) t.LoadImage(bytes); return t; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && error == null && bytes != null) bundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                return bundle;
            }
        }

        public void Dispose() { }

        void Fetch(string url, byte[] post, Dictionary<string, string> headers)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = UnEscapeURL(url.Substring(7));
                try { bytes = File.ReadAllBytes(path); }
                catch (Exception) { error = "Couldn't open file " + path; }
                return;
            }
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                req.ServicePoint.Expect100Continue = false;
                if (post != null)
                {
                    req.Method = "POST";
                    req.ContentType = headers["Content-Type"];
                    req.ContentLength = post.Length;
                    using (Stream s = req.GetRequestStream()) s.Write(post, 0, post.Length);
                }
                using (var resp = (HttpWebResponse)req.GetResponse()) bytes = ReadAll(resp);
            }
            catch (WebException e)
            {
                var resp = e.Response as HttpWebResponse;
                if (resp == null) { error = e.Message; return; }
                using (resp)
                {
                    error = (int)resp.StatusCode + " " + resp.StatusDescription;
                    bytes = ReadAll(resp);
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        static byte[] ReadAll(WebResponse resp)
        {
            using (Stream s = resp.GetResponseStream())
            using (var ms = new MemoryStream()) { s.CopyTo(ms); return ms.ToArray(); }
        }

        const string Forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";

        // Unity's URL encoding: UTF-8 bytes, space as '+', reserved and non-printable bytes as lower-case %xx.
        public static string EscapeURL(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                if (b == ' ') sb.Append('+');
                else if (b < 32 || b > 126 || Forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
                else sb.Append((char)b);
            }
            return sb.ToString();
        }

        public static string UnEscapeURL(string s)
        {
            var buf = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '+') buf.Add((byte)' ');
                else if (s[i] == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    buf.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2;
                }
                else buf.AddRange(Encoding.UTF8.GetBytes(s[i].ToString()));
            }
            return Encoding.UTF8.GetString(buf.ToArray());
        }
    }

    public sealed class WWWForm
    {
        readonly List<string> names = new List<string>(), files = new List<string>(), types = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { Add(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", "application/octet-stream");
        }
        void Add(string n, byte[] v, string f, string t) { names.Add(n); values.Add(v); files.Add(f); types.Add(t); }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", multipart
                    ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                Action<string> put = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
                for (int i = 0; i < names.Count; i++)
                {
                    if (!multipart)
                    {
                        put((i > 0 ? "&" : "") + WWW.EscapeURL(names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(values[i])));
                        continue;
                    }
                    put("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\"");
                    if (files[i] != null) put("; filename=\"" + files[i] + "\"\r\nContent-Type: " + types[i]);
                    put("\r\n\r\n");
                    ms.Write(values[i], 0, values[i].Length);
                    put("\r\n");
                }
                if (multipart) put("--" + boundary + "--\r\n");
                return ms.ToArray();
            }
        }
    }

    // Keeps the bytes it was made from; it holds no assets the stand-in could load.
    public sealed class AssetBundle : Object
    {
        internal byte[] bytes;
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle { bytes = binary, name = "" }; }
        List<GameObject> assets;

        /// <summary>The root object NAME of the view that the bundle's bytes hold, when they hold one (a placeholder bundle
        /// written as a view stands in for the art); else null, as for a bundle without that asset.</summary>
        public Object LoadAsset(string name)
        {
            if (assets == null)
            {
                try { assets = ViewLoader.Load(System.Xml.Linq.XDocument.Parse(System.Text.Encoding.UTF8.GetString(bytes)), "asset bundle"); }
                catch (System.Xml.XmlException) { assets = new List<GameObject>(); }
            }
            return assets.Find(a => a.name == name);
        }
        public void Unload(bool unloadAllLoadedObjects) { }
    }
}
