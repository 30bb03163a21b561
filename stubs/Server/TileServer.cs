// Stand-in of the app's web server: the HttpListener that the client reaches as its HTTP proxy, its files, pages and test hooks.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Xml.Linq;

/// <summary>
/// `mono TileServer.exe --port N --data DIR`. Requests keep the hosts that the client names
/// (app.tileapp.example, app.tileshowroom.example, app.tile-planner.example, app.lanredex.com); a request made straight to
/// 127.0.0.1 or localhost counts as app.tileapp.example. Every request is printed.
/// </summary>
public static partial class TileServer
{
    const string AppHost = "app.tileapp.example";
    static HttpListener Listener;

    /// <summary>The folder of the seed content: "content" beside TileServer.exe.</summary>
    public static string ContentDir = Path.Combine(Path.GetDirectoryName(new Uri(typeof(TileServer).Assembly.CodeBase).LocalPath), "content");

    /// <summary>The server's own data folder (settings.xml, store.xml, outbox.txt, uploads/).</summary>
    public static string DataDir { get; private set; }

    /// <summary>The code of the last SMS written to outbox.txt.</summary>
    public static string LastCode { get; private set; }

    public static int Main(string[] args)
    {
        int port = 8080;
        string data = "data";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (args[i] == "--data") data = args[i + 1];
        }
        Start(port, data);
        Console.WriteLine("[server] listening on port " + port + ", data " + DataDir + ", content " + ContentDir);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }

    /// <summary>Opens the data folder (creating settings.xml and store.xml on the first use) and listens on http://*:port/.</summary>
    public static void Start(int port, string dataDir)
    {
        Open(dataDir);
        var listener = new HttpListener();
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        Listener = listener;
        new Thread(() => Serve(listener)) { IsBackground = true }.Start();
    }

    public static void Stop()
    {
        if (Listener != null)
        {
            Listener.Close();
            Listener = null;
        }
    }

    /// <summary>Sets the data folder; a new store gets the settings' accounts.</summary>
    static void Open(string dataDir)
    {
        DataDir = Path.GetFullPath(dataDir);
        Store.Open(DataDir, ContentDir);
        Change(() =>
        {
            if (Store.Root.Attribute("seeded") == null)
            {
                foreach (var account in Store.Settings().Elements("account"))
                {
                    NewUser(A(account, "name"), A(account, "password"), A(account, "coutrycode"), A(account, "tel"), A(account, "type"), A(account, "brand"));
                }
                Store.Root.SetAttributeValue("seeded", "1");
            }
        });
    }

    // Test hooks: the only ways to change paid permissions, expiry, the bound device, a request's
    // status and a VR viewer's online state. Each throws if the row does not exist.
    public static void SetPermissions(string user, string permissions)
    {
        Change(() => Row("user", "name", user).SetAttributeValue("permissions", permissions));
    }

    public static void SetExpiry(string user, DateTime date)
    {
        Change(() => Row("user", "name", user).SetAttributeValue("exptime", date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)));
    }

    public static void SetDevice(string user, string advid)
    {
        Change(() => Row("user", "name", user).SetAttributeValue("device", advid));
    }

    public static void SetPlanStatus(string planId, string status)
    {
        Change(() => Row("plan", "id", planId).SetAttributeValue("status", status));
    }

    public static void SetVrOnline(string vrUserId, string online)
    {
        Change(() => Row("vruser", "id", vrUserId).SetAttributeValue("online", online));
    }

    static XElement Row(string table, string attr, string value)
    {
        var row = Store.Find(table, attr, value);
        if (row == null) throw new ArgumentException("no " + table + " with " + attr + "=" + value);
        return row;
    }

    static void Change(Action change)
    {
        lock (Store.Lock)
        {
            Store.Load();
            change();
            Store.Save();
        }
    }

    static void Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch
            {
                return;
            }
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("[server] error: " + e);
                try { Reply(context, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message)); } catch { }
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string host = request.Url.Host.ToLowerInvariant();
        if (host == "127.0.0.1" || host == "localhost") host = AppHost;
        string path = request.Url.AbsolutePath;
        NameValueCollection query = request.QueryString;
        Form form = Form.Read(request);
        string action = form.Fields["a"] ?? query["a"];
        Console.WriteLine("[server] " + request.HttpMethod + " " + host + request.Url.PathAndQuery + form.Describe());

        object reply = null;
        switch (host)
        {
            case AppHost:
                if (query["m"] == "api")
                {
                    lock (Store.Lock)
                    {
                        Store.Load();
                        reply = Api(action, form, "http://" + (request.Headers["Host"] ?? AppHost));
                        Store.Save();
                    }
                }
                else if (path.StartsWith("/files/")) reply = ReadInside(Path.Combine(ContentDir, "files"), path.Substring(7));
                else if (path.StartsWith("/bundles/")) reply = ReadInside(Path.Combine(ContentDir, "bundles"), path.Substring(9));
                else if (path.StartsWith("/uploads/")) reply = ReadInside(Path.Combine(DataDir, "uploads"), path.Substring(9));
                else if (action == "applycode" || action == "update") reply = ReadInside(Path.Combine(ContentDir, "pages"), action + ".html");
                break;
            case "app.tileshowroom.example":
                if (action == "updatepermissions") reply = ReadInside(Path.Combine(ContentDir, "pages"), "updatepermissions.html");
                break;
            case "app.tile-planner.example":
                // The hot-spot page of a product in a room scene (FocusController).
                if (path == "/jiajushop.php")
                {
                    string page = "<html><head><meta charset=\"utf-8\"><title>" + HttpUtility.HtmlEncode(query["product_id"]) + "</title></head><body><p>场景 "
                        + HttpUtility.HtmlEncode(query["scene_id"]) + " 的产品 " + HttpUtility.HtmlEncode(query["product_id"]) + "</p></body></html>";
                    reply = new KeyValuePair<string, byte[]>("jiajushop.html", Encoding.UTF8.GetBytes(page));
                }
                break;
            case "app.lanredex.com":
                // The QR lookup: the reply text is the address of the product's paving image.
                if (query["type"] == "lanredex") reply = ProductImageUrl(query["id"]);
                break;
        }

        if (reply == null)
        {
            Console.WriteLine("[server]   -> 404");
            Reply(context, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
        }
        else if (reply is string)
        {
            string text = (string)reply;
            Console.WriteLine("[server]   -> " + (text.Length > 300 ? text.Substring(0, 300) + "..." : text));
            Reply(context, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));
        }
        else
        {
            var file = (KeyValuePair<string, byte[]>)reply;
            Console.WriteLine("[server]   -> " + file.Value.Length + " bytes");
            Reply(context, 200, ContentType(file.Key), file.Value);
        }
    }

    /// <summary>A file of root named by a relative path, or null when it is missing or outside root.</summary>
    static object ReadInside(string root, string relative)
    {
        string full = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(relative)));
        if (!full.StartsWith(Path.GetFullPath(root) + Path.DirectorySeparatorChar) || !File.Exists(full)) return null;
        return new KeyValuePair<string, byte[]>(full, File.ReadAllBytes(full));
    }

    static string ContentType(string file)
    {
        switch (Path.GetExtension(file).ToLowerInvariant())
        {
            case ".html": return "text/html; charset=utf-8";
            case ".xml": return "text/xml; charset=utf-8";
            case ".jpg": return "image/jpeg";
            case ".png": return "image/png";
            default: return "application/octet-stream";
        }
    }

    static void Reply(HttpListenerContext context, int status, string type, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    /// <summary>Text fields and binary parts of a urlencoded or multipart request body.</summary>
    class Form
    {
        public NameValueCollection Fields = new NameValueCollection();
        public Dictionary<string, KeyValuePair<string, byte[]>> Files = new Dictionary<string, KeyValuePair<string, byte[]>>();

        public string this[string name] { get { return Fields[name] ?? string.Empty; } }

        public static Form Read(HttpListenerRequest request)
        {
            var form = new Form();
            if (!request.HasEntityBody) return form;
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string type = request.ContentType ?? string.Empty;
            var boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?");
            if (type.StartsWith("multipart/form-data") && boundary.Success)
            {
                form.ReadMultipart(body, Encoding.ASCII.GetBytes("--" + boundary.Groups[1].Value));
            }
            else
            {
                form.Fields = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body), Encoding.UTF8);
            }
            return form;
        }

        void ReadMultipart(byte[] body, byte[] delimiter)
        {
            byte[] headEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            int at = IndexOf(body, delimiter, 0);
            while (at >= 0)
            {
                int start = at + delimiter.Length;
                if (start + 1 >= body.Length || (body[start] == '-' && body[start + 1] == '-')) break;
                start += 2;
                int next = IndexOf(body, delimiter, start);
                int head = IndexOf(body, headEnd, start);
                if (next < 0 || head < 0 || head > next) break;
                string headers = Encoding.UTF8.GetString(body, start, head - start);
                byte[] data = new byte[Math.Max(0, next - 2 - (head + 4))];
                Array.Copy(body, head + 4, data, 0, data.Length);
                var name = Regex.Match(headers, "[; ]name=\"([^\"]*)\"");
                var fileName = Regex.Match(headers, "filename=\"([^\"]*)\"");
                if (name.Success)
                {
                    Files[name.Groups[1].Value] = new KeyValuePair<string, byte[]>(fileName.Success ? fileName.Groups[1].Value : string.Empty, data);
                    if (!fileName.Success) Fields[name.Groups[1].Value] = Encoding.UTF8.GetString(data);
                }
                at = next;
            }
        }

        static int IndexOf(byte[] bytes, byte[] part, int from)
        {
            for (int i = from; i <= bytes.Length - part.Length; i++)
            {
                int j = 0;
                while (j < part.Length && bytes[i + j] == part[j]) j++;
                if (j == part.Length) return i;
            }
            return -1;
        }

        /// <summary>The fields for the log; a binary part (one with a file name or control bytes) as its size.</summary>
        public string Describe()
        {
            var text = new StringBuilder();
            foreach (string key in Fields)
            {
                if (!Files.ContainsKey(key)) text.Append(" " + key + "=" + Fields[key]);
            }
            foreach (var part in Files)
            {
                bool binary = part.Value.Key != string.Empty || part.Value.Value.Any(b => b < 9);
                text.Append(" " + part.Key + "=" + (binary ? "<" + part.Value.Value.Length + " bytes" + (part.Value.Key != string.Empty ? " " + part.Value.Key : string.Empty) + ">" : Fields[part.Key]));
            }
            return text.ToString();
        }
    }
}
