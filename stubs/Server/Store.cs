// Stand-in of the app's web server: its data, one XML file DIR/store.xml, and its settings, DIR/settings.xml.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

/// <summary>
/// store.xml holds one element a row under &lt;store next="N"&gt;: user, code, favorite, plan, address,
/// feedback, product, vruser, vrplan, sceneuse, productclick; every row has a unique id taken from
/// "next". The file is read at the start of every request and written at its end, so a restart
/// (or another process) sees the same state.
/// </summary>
static class Store
{
    public static readonly object Lock = new object();
    static string StorePath;
    static string SettingsPath;
    static XDocument Doc;

    public static XElement Root { get { return Doc.Root; } }

    public static void Open(string dataDir, string contentDir)
    {
        lock (Lock)
        {
            Directory.CreateDirectory(dataDir);
            SettingsPath = Path.Combine(dataDir, "settings.xml");
            if (!File.Exists(SettingsPath)) File.Copy(Path.Combine(contentDir, "settings.xml"), SettingsPath);
            StorePath = Path.Combine(dataDir, "store.xml");
            if (!File.Exists(StorePath)) new XDocument(new XElement("store", new XAttribute("next", "1"))).Save(StorePath);
            Load();
        }
    }

    public static void Load()
    {
        Doc = XDocument.Load(StorePath);
    }

    public static void Save()
    {
        Doc.Save(StorePath);
    }

    public static XElement Settings()
    {
        return XDocument.Load(SettingsPath).Root;
    }

    public static IEnumerable<XElement> Rows(string table)
    {
        return Doc.Root.Elements(table);
    }

    public static XElement Find(string table, string attr, string value)
    {
        return Rows(table).FirstOrDefault(row => (string)row.Attribute(attr) == value);
    }

    /// <summary>Adds a row with a new id; values are given as name, value pairs.</summary>
    public static XElement Add(string table, params string[] values)
    {
        int id = (int)Doc.Root.Attribute("next");
        Doc.Root.SetAttributeValue("next", id + 1);
        var row = new XElement(table, new XAttribute("id", id));
        for (int i = 0; i + 1 < values.Length; i += 2)
        {
            row.SetAttributeValue(values[i], values[i + 1] ?? string.Empty);
        }
        Doc.Root.Add(row);
        return row;
    }
}
