// Runs the app for a test as Player does: the server stand-in on a free port as the proxy, fresh folders, a scene.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class AppHost : IDisposable
{
    public readonly string Dir;
    public readonly string ServerDir;

    public AppHost(string scene = "Login", bool server = true)
    {
        Dir = Path.Combine(Path.GetTempPath(), "tileapp-test-" + Guid.NewGuid().ToString("N"));
        ServerDir = Path.Combine(Dir, "server");
        Directory.CreateDirectory(ServerDir);
        string proxy = null;
        if (server)
        {
            int port = FreePort();
            TileServer.Start(port, ServerDir);
            proxy = "http://127.0.0.1:" + port + "/";
        }
        else
        {
            // No server: the proxy names a port where nothing listens, so every request fails as off line.
            proxy = "http://127.0.0.1:" + FreePort() + "/";
        }
        Program.Start(Path.Combine(Dir, "app"), proxy, Program.FindAssets());
        NewProcess();
        if (scene != null) Load(scene);
    }

    /// <summary>
    /// Starts the app again, as a new run of Player, on the folders of an earlier host (its PlayerPrefs, Files/,
    /// databases); server: false stops the server stand-in, so every request fails as off line.
    /// Disposing either host deletes the folders.
    /// </summary>
    public AppHost(AppHost earlier, bool server, string scene = "Login")
    {
        Dir = earlier.Dir;
        ServerDir = earlier.ServerDir;
        TileServer.Stop();
        int port = FreePort();
        if (server) TileServer.Start(port, ServerDir);
        Program.Start(Path.Combine(Dir, "app"), "http://127.0.0.1:" + port + "/", Program.FindAssets());
        NewProcess();
        if (scene != null) Load(scene);
    }

    /// <summary>What a new process would have: the database path that DataHelper fixes on first use follows the new folder.</summary>
    static void NewProcess()
    {
        DataHelper.Strcn = "data source=" + Application.persistentDataPath + "/Data/" + "Data.db";
    }

    public string Data { get { return Application.persistentDataPath; } }

    public void Load(string scene)
    {
        Player.LoadScene(scene);
        Player.RunFrames(10);
    }

    public void Click(string path) { Assert.True(Player.Click(path), "click " + path); Player.RunFrames(10); }
    public void Type(string path, string text) { Assert.True(Player.Type(path, text), "type " + path); }
    public string Screen() { return Player.Show(); }
    public string Text(string path) { return Find(path).GetComponent<UnityEngine.UI.Text>().text; }
    public GameObject Find(string path) { var go = Player.Find(path); Assert.True(go != null, "no object " + path); return go; }
    public bool Shown(string path) { var go = Player.Find(path); return go != null && go.activeInHierarchy; }
    public void Wait(float seconds) { Player.RunSeconds(seconds); }
    public bool Until(Func<bool> cond, float seconds = 30) { return Player.RunUntil(cond, seconds); }

    /// <summary>The message box that is up: its text, or null when none is.</summary>
    public string Box()
    {
        var box = Player.Roots.LastOrDefault(r => r != null && r.activeInHierarchy && r.GetComponent<UguiMessageBox>() != null);
        return box == null ? null : Player.Show(box.name);
    }

    public static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public void Dispose()
    {
        TileServer.Stop();
        try { Directory.Delete(Dir, true); } catch (IOException) { }
    }
}
