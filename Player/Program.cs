// The start: plays the app's scenes the way the Unity player would, and reads typed input as the player's mouse and keyboard.
using System;
using System.IO;
using System.Net;

public static class Program
{
    static int Main(string[] args)
    {
        string data = null, server = null, scene = "Login", assets = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--server": server = args[i + 1]; break;
                case "--scene": scene = args[i + 1]; break;
                case "--assets": assets = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        if (data == null)
        {
            Console.Error.WriteLine("usage: Player.exe --data DIR [--server URL] [--scene Login] [--assets DIR]");
            return 2;
        }
        Start(data, server, assets ?? FindAssets());
        UnityEngine.Player.LoadScene(scene);
        UnityEngine.Player.RunFrames(10);
        string line;
        while (!UnityEngine.Player.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            switch (verb)
            {
                case "click": UnityEngine.Player.Click(rest); break;
                case "type":
                    int cut = rest.IndexOf(' ');
                    UnityEngine.Player.Type(cut < 0 ? rest : rest.Substring(0, cut), cut < 0 ? "" : rest.Substring(cut + 1));
                    break;
                case "wait": UnityEngine.Player.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); continue;
                case "file": WindowsApi.NextFile = rest; continue;
                case "show": Console.Write(UnityEngine.Player.Show(rest.Length == 0 ? null : rest)); continue;
                case "quit": return 0;
                default: Console.Error.WriteLine("unknown command: " + verb); continue;
            }
            UnityEngine.Player.RunFrames(10);
        }
        return 0;
    }

    /// <summary>Sets the folders under DATA and the proxy through which every request of the app reaches the server.</summary>
    public static void Start(string data, string server, string assets)
    {
        data = Path.GetFullPath(data);
        Directory.CreateDirectory(Path.Combine(data, "tmp"));
        if (server != null) WebRequest.DefaultWebProxy = new WebProxy(server);
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(LoginController).TypeHandle);
        UnityEngine.Player.Setup(assets, data, Path.Combine(data, "tmp"));
    }

    /// <summary>The folder that holds Scenes/ and Resources/: the first one above the program.</summary>
    public static string FindAssets()
    {
        var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "Scenes"))) dir = dir.Parent;
        return dir == null ? Directory.GetCurrentDirectory() : dir.FullName;
    }
}
