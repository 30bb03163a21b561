// Stand-in of the app's web server: the actions that the client posts to ?m=api (form field "a"), with the replies its callers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

public static partial class TileServer
{
    static readonly Random Codes = new Random();

    /// <summary>
    /// Runs one action on the loaded store. baseUrl ("http://" + the request's Host) starts the
    /// addresses that the replies hand out. Returns text, a file (KeyValuePair of name and bytes)
    /// or null for an unknown action (404).
    /// </summary>
    static object Api(string action, Form f, string baseUrl)
    {
        switch (action)
        {
            case "xieyi": return Store.Settings().Element("agreement").Value;
            case "message": return f.Fields["name"] != null ? MessageByName(f["name"]) : MessageByPhone(f["coutrycode"], f["tel"]);
            case "m_reg": return Register(f);
            case "m_login": return Login(f);
            case "modify": return f.Fields["oldpassword"] != null ? ChangePassword(f) : ModifyProfile(f);
            case "modifypassword": return ResetPassword(f);
            case "modifytel": return ModifyTel(f);
            case "sceneuse": return Note(Scenes(null).Select(s => new XElement("xml", new XAttribute("id", A(s, "id")), new XAttribute("usenum", SceneUse(s)))));
            case "openscenenum": return OpenScene(f);
            case "showsceneimage": return ReadInside(Path.Combine(ContentDir, "sceneimages"), Path.GetFileName(f["sceneid"]) + ".jpg") ?? "null";
            case "Get_Userfavorite":
                return Note(Store.Rows("favorite").Where(r => A(r, "user") == f["username"] && A(r, "brand") == f["brandid"])
                    .Select(r => new XElement("xml", new XAttribute("id", A(r, "id")), new XAttribute("proid", A(r, "proid")))));
            case "Add_Userfavorite": return AddFavorite(f);
            case "Del_Userfavorite": return Remove("favorite", f["id"], null) ? "1*删除成功" : "-1*删除失败";
            case "rlistxml": return Manifest(f, baseUrl);
            case "saveplan": return SavePlan(f, baseUrl);
            case "getplan":
                return Note(Store.Rows("plan").Where(r => A(r, "user") == f["name"] && A(r, "brand") == f["brandid"]).Reverse()
                    .Select(r => Copy(r, "id", "style", "thumb", "caseid", "location", "content", "status", "detail")));
            case "delplan": return Remove("plan", f["id"], f["name"]) ? "1" : "-1";
            case "setaddress": return SetAddress(f);
            case "getaddress":
                return Note(Store.Rows("address").Where(r => A(r, "user") == f["name"])
                    .Select(r => Copy(r, "id", "addname", "province", "city", "address", "zipcode", "addtel", "isdefault")));
            case "deladdress": return Remove("address", f["id"], f["name"]) ? "1" : "-1";
            case "setdefault": return SetDefaultAddress(f);
            case "feedback":
                if (User(f["name"]) == null || f["content"] == string.Empty) return "-1";
                Store.Add("feedback", "user", f["name"], "title", f["title"], "content", f["content"], "time", Now());
                return "1";
            case "saveproduct": return SaveProduct(f);
            case "productclick":
                Store.Add("productclick", "user", f["username"], "productid", f["productid"], "time", Now());
                return "1";
            case "vrlist":
                return Note(Store.Rows("vruser").Where(r => A(r, "user") == f["username"]).Select(r => Copy(r, "id", "name", "tel", "password", "online")));
            case "vronline":
                return Note(Store.Rows("vruser").Where(r => A(r, "user") == f["username"]).Select(r => Copy(r, "id", "online")));
            case "vr_reg": return AddVrUser(f);
            case "vr_resend":
                var viewer = Store.Find("vruser", "id", f["userid"]);
                if (viewer == null) return "-1*该VR用户不存在";
                Sms(A(viewer, "coutrycode"), A(viewer, "tel"), "您已被邀请使用VR看图，邀请码：" + A(viewer, "password"));
                return "1*发送成功";
            case "saveplanvr": return SaveVrPlan(f);
            case "updatedesc": return UpdateDescription(f["version"], baseUrl);
        }
        return null;
    }

    static string A(XElement row, string attr)
    {
        return (string)row.Attribute(attr) ?? string.Empty;
    }

    static string Now()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    }

    static string Note(IEnumerable<XElement> rows)
    {
        return new XElement("note", rows).ToString(SaveOptions.DisableFormatting);
    }

    static XElement Copy(XElement row, params string[] attrs)
    {
        return new XElement("xml", attrs.Select(a => new XAttribute(a, A(row, a))));
    }

    static XElement User(string name)
    {
        return Store.Find("user", "name", name);
    }

    /// <summary>Removes the row with this id; with a user name, only a row of that user.</summary>
    static bool Remove(string table, string id, string user)
    {
        var row = Store.Find(table, "id", id);
        if (row == null || (user != null && A(row, "user") != user)) return false;
        row.Remove();
        return true;
    }

    /// <summary>MD5 of the ASCII bytes as 32 lowercase hex digits, as the client hashes the login password.</summary>
    static string Md5(byte[] bytes)
    {
        using (var md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(bytes)).Replace("-", string.Empty).ToLowerInvariant();
        }
    }

    static string Md5(string text)
    {
        return Md5(Encoding.ASCII.GetBytes(text));
    }

    // --- accounts and SMS codes ---

    /// <summary>A new account: no paid permissions (characters 0-3 "0"), characters 4-5 the offline-login allowance, and an expiry date from the settings.</summary>
    static XElement NewUser(string name, string password, string country, string tel, string type, string brand)
    {
        var settings = Store.Settings();
        int days = int.Parse((string)settings.Attribute("days") ?? "365");
        string offline = (string)settings.Attribute("offline") ?? "03";
        return Store.Add("user", "name", name, "password", Md5(password), "coutrycode", country, "tel", tel, "type", type, "brand", brand,
            "nickname", string.Empty, "sex", string.Empty, "permissions", "0000" + offline,
            "exptime", DateTime.Today.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), "role", "0", "device", string.Empty, "regtime", Now());
    }

    /// <summary>Writes the message to DIR/outbox.txt and prints it instead of sending it.</summary>
    static void Sms(string country, string tel, string text)
    {
        string line = Now() + "\t" + country + " " + tel + "\t" + text;
        File.AppendAllText(Path.Combine(DataDir, "outbox.txt"), line + Environment.NewLine);
        Console.WriteLine("[server] SMS " + line);
    }

    /// <summary>Makes a code for a phone (registration, new phone) or a user (password reset); the reply is the verification id.</summary>
    static string SendCode(string country, string tel, string user)
    {
        string code = Codes.Next(100000, 1000000).ToString();
        var row = Store.Add("code", "coutrycode", country, "tel", tel, "user", user, "code", code);
        Sms(country, tel, "您的验证码是" + code + "（编号 " + A(row, "id") + "）");
        LastCode = code;
        return A(row, "id");
    }

    static string MessageByPhone(string country, string tel)
    {
        if (tel == string.Empty) return "-1";
        return SendCode(country, tel, string.Empty);
    }

    static string MessageByName(string name)
    {
        var user = User(name);
        if (user == null) return "-2";
        if (A(user, "tel") == string.Empty) return "-1";
        return SendCode(A(user, "coutrycode"), A(user, "tel"), name);
    }

    /// <summary>The code row when id and code match and its attr has this value, else null.</summary>
    static XElement Code(string id, string code, string attr, string value)
    {
        var row = Store.Find("code", "id", id);
        if (row == null || A(row, "code") != code || A(row, attr) != value) return null;
        return row;
    }

    static string Register(Form f)
    {
        var settings = Store.Settings();
        if ((string)settings.Attribute("register") != "1") return "-3";
        string name = f["name"].ToLowerInvariant();
        if (name == string.Empty || f["password"] == string.Empty || f["tel"] == string.Empty) return "0";
        if (User(name) != null) return "-1";
        if (Store.Find("user", "tel", f["tel"]) != null) return "-2";
        var code = Code(f["VerificationId"], f["VerificationCode"], "tel", f["tel"]);
        if (code == null) return "-5";
        var invite = settings.Elements("invite").FirstOrDefault(e => A(e, "code") == f["InviteCode"]);
        if (invite == null) return "-6";
        code.Remove();
        NewUser(name, f["password"], f["coutrycode"], f["tel"], f["type"], A(invite, "brand"));
        return "1";
    }

    /// <summary>brand*nickname*tel*sex*userid*expiry*permissions*role; the first device that logs in binds the account.</summary>
    static string Login(Form f)
    {
        var user = User(f["name"]);
        if (user == null) return "-2";
        if (A(user, "password") != f["password"]) return "-1";
        if (A(user, "device") == string.Empty) user.SetAttributeValue("device", f["advid"]);
        else if (A(user, "device") != f["advid"]) return "-5";
        if (DateTime.ParseExact(A(user, "exptime"), "yyyy-MM-dd", CultureInfo.InvariantCulture) <= DateTime.Today) return "-3*该账号已过期，请联系管理员";
        return string.Join("*", A(user, "brand"), A(user, "nickname"), A(user, "tel"), A(user, "sex"), A(user, "id"),
            A(user, "exptime"), A(user, "permissions"), A(user, "role"));
    }

    static string ChangePassword(Form f)
    {
        var user = User(f["name"]);
        if (user == null) return "-2";
        if (A(user, "password") != Md5(f["oldpassword"])) return "-1";
        user.SetAttributeValue("password", Md5(f["newpassword"]));
        return "1";
    }

    static string ResetPassword(Form f)
    {
        var user = User(f["name"]);
        if (user == null) return "-2";
        var code = Code(f["VerificationId"], f["VerificationCode"], "user", f["name"]);
        if (code == null) return "-1";
        code.Remove();
        user.SetAttributeValue("password", Md5(f["newpassword"]));
        return "1";
    }

    static string ModifyProfile(Form f)
    {
        var user = User(f["name"]);
        if (user == null) return "-1";
        if (f.Fields["nickname"] != null) user.SetAttributeValue("nickname", f["nickname"]);
        user.SetAttributeValue("sex", f["xingbie"]);
        return "1";
    }

    static string ModifyTel(Form f)
    {
        var user = User(f["name"]);
        var code = Code(f["VerificationId"], f["VerificationCode"], "tel", f["tel"]);
        if (user == null || code == null) return "-1";
        code.Remove();
        user.SetAttributeValue("tel", f["tel"]);
        user.SetAttributeValue("coutrycode", A(code, "coutrycode"));
        return "1";
    }

    // --- scenes, favourites and the content manifest ---

    /// <summary>The rows of content/scenes.xml, of one brand or (null) of all.</summary>
    static IEnumerable<XElement> Scenes(string brand)
    {
        return XDocument.Load(Path.Combine(ContentDir, "scenes.xml")).Root.Elements("scene").Where(s => brand == null || A(s, "brand") == brand);
    }

    static string SceneUse(XElement scene)
    {
        var use = Store.Find("sceneuse", "scene", A(scene, "id"));
        return use != null ? A(use, "n") : A(scene, "usenum");
    }

    static string OpenScene(Form f)
    {
        var scene = Scenes(null).FirstOrDefault(s => A(s, "id") == f["sceneid"]);
        if (scene == null) return "-1";
        var use = Store.Find("sceneuse", "scene", A(scene, "id")) ?? Store.Add("sceneuse", "scene", A(scene, "id"), "n", A(scene, "usenum"));
        use.SetAttributeValue("n", int.Parse(A(use, "n")) + 1);
        return "1";
    }

    /// <summary>The products of a brand's products_content.xml (empty for an unknown brand).</summary>
    static IEnumerable<XElement> Products(string brand)
    {
        string file = Path.Combine(ContentDir, "files", Path.GetFileName(brand), "xml", "products_content.xml");
        if (brand == string.Empty || !File.Exists(file)) return Enumerable.Empty<XElement>();
        return XDocument.Load(file).Root.Elements();
    }

    static string AddFavorite(Form f)
    {
        var user = User(f["username"]);
        if (user == null) return "-1*用户不存在";
        bool known = Products(f["brandid"]).Any(p => A(p, "cid") == f["proid"]) || Store.Rows("product").Any(p => A(p, "user") == f["username"] && A(p, "cid") == f["proid"]);
        if (!known) return "-1*产品不存在";
        if (Store.Rows("favorite").Any(r => A(r, "user") == f["username"] && A(r, "brand") == f["brandid"] && A(r, "proid") == f["proid"])) return "-1*已经收藏过了";
        return "1*" + A(Store.Add("favorite", "user", f["username"], "brand", f["brandid"], "proid", f["proid"]), "id");
    }

    /// <summary>The address of a product's paving image for the QR lookup (any brand, cid compared without case), or null.</summary>
    static string ProductImageUrl(string id)
    {
        foreach (string brand in Directory.GetDirectories(Path.Combine(ContentDir, "files")).Select(Path.GetFileName))
        {
            var product = Products(brand).FirstOrDefault(p => string.Equals(A(p, "cid"), id, StringComparison.OrdinalIgnoreCase));
            if (product != null) return "http://" + AppHost + "/files/" + brand + "/uploadfile/" + A(product, "puthumb");
        }
        return null;
    }

    /// <summary>
    /// One xml node for every file of the brand's content folder, of help/, of the brand's scene
    /// images and (panoramic=true) of BackGround/ (title = path under the client's Files/, url =
    /// where this server serves it, version = MD5 of the bytes), then one scene node per scene row.
    /// </summary>
    static string Manifest(Form f, string baseUrl)
    {
        string brand = f["brandid"];
        string files = Path.Combine(ContentDir, "files");
        var titles = new List<string>();
        if (brand != string.Empty && brand == Path.GetFileName(brand) && Directory.Exists(Path.Combine(files, brand))) titles.AddRange(FilesUnder(files, brand));
        titles.AddRange(FilesUnder(files, "help"));
        if (f["panoramic"] == "true") titles.AddRange(FilesUnder(files, "BackGround"));
        var scenes = Scenes(brand).ToList();
        titles.AddRange(scenes.Select(s => A(s, "image")).Where(t => File.Exists(Path.Combine(files, t))));

        var note = new XElement("note");
        foreach (string title in titles)
        {
            note.Add(new XElement("xml", new XAttribute("title", title), new XAttribute("url", baseUrl + "/files/" + title),
                new XAttribute("version", Md5(File.ReadAllBytes(Path.Combine(files, title))))));
        }
        foreach (var s in scenes)
        {
            string bundle = Path.Combine(ContentDir, "bundles", A(s, "name") + ".unity3d");
            note.Add(new XElement("scene",
                new XAttribute("id", A(s, "id")), new XAttribute("name", A(s, "name")), new XAttribute("src", A(s, "image")),
                new XAttribute("version", File.Exists(bundle) ? Md5(File.ReadAllBytes(bundle)) : "0"), new XAttribute("text", A(s, "text")),
                new XAttribute("FunctionSpace", A(s, "FunctionSpace")), new XAttribute("SpaceStyle", A(s, "SpaceStyle")),
                new XAttribute("ProductCate", A(s, "ProductCate")), new XAttribute("url", baseUrl + "/bundles/" + A(s, "name") + ".unity3d"),
                new XAttribute("title", "scene/" + A(s, "name") + ".unity3d"), new XAttribute("istour", A(s, "istour")),
                new XAttribute("usenum", SceneUse(s)), new XAttribute("area", A(s, "area"))));
        }
        return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + note;
    }

    /// <summary>Paths, with '/', of the files under root/folder, relative to root.</summary>
    static IEnumerable<string> FilesUnder(string root, string folder)
    {
        string dir = Path.Combine(root, folder);
        if (!Directory.Exists(dir)) return Enumerable.Empty<string>();
        return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal)
            .Select(p => p.Substring(root.Length + 1).Replace('\\', '/'));
    }

    // --- uploads: service requests, products, VR designs ---

    static string Upload(string relative, byte[] bytes)
    {
        string full = Path.Combine(DataDir, "uploads", relative);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
        return relative.Replace('\\', '/');
    }

    static string SavePlan(Form f, string baseUrl)
    {
        if (User(f["name"]) == null || !f.Files.ContainsKey("post") || f.Files["post"].Value.Length == 0) return "-1";
        var plan = Store.Add("plan", "user", f["name"], "brand", f["brandid"], "style", f["style"], "caseid", f["caseid"], "location", f["location"],
            "content", f["content"], "detail", f["detail"], "coordinates", f["coordinates"], "status", "0", "time", Now());
        plan.SetAttributeValue("thumb", baseUrl + "/uploads/" + Upload("plans/" + A(plan, "id") + ".jpg", f.Files["post"].Value));
        return "1";
    }

    /// <summary>cid*title*big*small of the uploaded photo; -1 when it cannot be saved, -2 past the settings' maxproducts.</summary>
    static string SaveProduct(Form f)
    {
        var user = User(f["name"]);
        if (user == null || !f.Files.ContainsKey("thumb") || !f.Files.ContainsKey("minthumb")) return "-1";
        int max = int.Parse((string)Store.Settings().Attribute("maxproducts") ?? "20");
        if (Store.Rows("product").Count(p => A(p, "user") == f["name"]) >= max) return "-2";
        var product = Store.Add("product", "user", f["name"], "size", f["size"], "time", Now());
        string id = A(product, "id");
        string big = id + ".jpg", small = id + "_s.jpg";
        Upload("products/" + A(user, "id") + "/" + big, f.Files["thumb"].Value);
        Upload("products/" + A(user, "id") + "/" + small, f.Files["minthumb"].Value);
        product.SetAttributeValue("cid", "u" + id);
        product.SetAttributeValue("title", "ZDY" + id);
        return "u" + id + "*ZDY" + id + "*" + big + "*" + small;
    }

    static string SetAddress(Form f)
    {
        if (User(f["name"]) == null) return "-1";
        if (f["isdefault"] == "1")
        {
            foreach (var row in Store.Rows("address").Where(r => A(r, "user") == f["name"])) row.SetAttributeValue("isdefault", "0");
        }
        Store.Add("address", "user", f["name"], "addname", f["addname"], "province", f["province"], "city", f["city"], "address", f["address"],
            "zipcode", f["zipcode"], "addtel", f["addtel"], "isdefault", f["isdefault"] == "1" ? "1" : "0");
        return "1";
    }

    static string SetDefaultAddress(Form f)
    {
        var address = Store.Find("address", "id", f["id"]);
        if (address == null || A(address, "user") != f["name"]) return "-1";
        foreach (var row in Store.Rows("address").Where(r => A(r, "user") == f["name"])) row.SetAttributeValue("isdefault", "0");
        address.SetAttributeValue("isdefault", "1");
        return "1";
    }

    /// <summary>Adds a VR viewer of the user; its invitation code (shown as "password") goes out by SMS.</summary>
    static string AddVrUser(Form f)
    {
        if (User(f["username"]) == null) return "-1*用户不存在";
        if (f["name"] == string.Empty || f["tel"] == string.Empty) return "-1*请填写姓名和手机号码";
        if (Store.Rows("vruser").Any(r => A(r, "user") == f["username"] && A(r, "tel") == f["tel"])) return "-1*该手机号码已添加";
        var viewer = Store.Add("vruser", "user", f["username"], "name", f["name"], "coutrycode", f["coutrycode"], "tel", f["tel"],
            "password", Codes.Next(100000, 1000000).ToString(), "online", "0");
        Sms(f["coutrycode"], f["tel"], "您已被邀请使用VR看图，邀请码：" + A(viewer, "password"));
        return "1*添加成功";
    }

    /// <summary>Keeps the design's files (post[0..n], each with its file name) for the VR viewer.</summary>
    static string SaveVrPlan(Form f)
    {
        var viewer = Store.Find("vruser", "id", f["userid"]);
        var parts = f.Files.Where(p => p.Key.StartsWith("post[")).ToList();
        if (viewer == null || parts.Count == 0) return "-1";
        var plan = Store.Add("vrplan", "vruser", A(viewer, "id"), "scenename", f["scenename"], "time", Now());
        var names = new List<string>();
        foreach (var part in parts)
        {
            string name = Path.GetFileName(part.Value.Key != string.Empty ? part.Value.Key : part.Key);
            Upload("vr/" + A(viewer, "id") + "/" + A(plan, "id") + "/" + name, part.Value.Value);
            names.Add(name);
        }
        plan.SetAttributeValue("files", string.Join(";", names));
        return "1";
    }

    /// <summary>root/item@name,content,link when the settings name a version newer than the client's, else empty text.</summary>
    static string UpdateDescription(string version, string baseUrl)
    {
        var settings = Store.Settings();
        string newest = (string)settings.Attribute("version") ?? string.Empty;
        Version newestVersion, clientVersion;
        bool newer = Version.TryParse(newest, out newestVersion) && Version.TryParse(version, out clientVersion) ? newestVersion > clientVersion : newest != version;
        if (!newer) return string.Empty;
        return new XElement("root", new XElement("item", new XAttribute("name", newest),
            new XAttribute("content", (string)settings.Attribute("updatedesc") ?? string.Empty),
            new XAttribute("link", baseUrl + "/front/?a=update"))).ToString(SaveOptions.DisableFormatting);
    }
}
