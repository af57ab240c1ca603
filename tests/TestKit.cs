// Shared test helper: a fresh engine with its own save files, the host's scenes, typed commands, and the
// stand-in servers (stubs/Servers) run in this process on free loopback ports.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using QuasaBex;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public static class TestKit
    {
        static string servers;   // base URL of the shared stand-in HTTP server (started on first use)
        static string dir;       // this test's save files (the previous test's are removed)

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        // the stand-in HTTP server on that port (it runs until the test process ends)
        public static void StartHttp(int port) => global::Servers.HttpStandIn.Start(port);

        public static string ServersUrl()
        {
            if (servers != null) return servers;
            int http = FreePort(), game = FreePort();
            StartHttp(http);
            global::Servers.GameServer.Start(game);
            Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + game);
            return servers = "http://127.0.0.1:" + http;
        }

        // a server that answers only the connectivity check ("/"); every other request fails
        public static string ConnectivityOnly()
        {
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new System.Threading.Thread(() => { while (true) { var c = listener.GetContext(); c.Response.StatusCode = c.Request.Url.AbsolutePath == "/" ? 200 : 500; c.Response.Close(); } }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + port;
        }

        // A fresh engine: its own PlayerPrefs and cloud-save files, requests sent to wwwBase (default: the
        // stand-in servers), Random seeded, the host's scenes registered. Nothing loaded yet.
        public static void Fresh(string wwwBase = null, int seed = 1)
        {
            if (dir != null) try { Directory.Delete(dir, true); } catch (IOException) { }
            dir = Path.Combine(Path.GetTempPath(), "quasabex-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(dir, "playerprefs.txt"));
            Environment.SetEnvironmentVariable("FIREBASE_DATABASE_FILE", Path.Combine(dir, "firebase-db.json"));
            Environment.SetEnvironmentVariable("RELEASE_VERSION", null);
            Environment.SetEnvironmentVariable("UNITY_WWW_BASE", wwwBase ?? ServersUrl());
            Debug.Quiet = true;
            PhotonNetwork.Disconnect();   // a match left connected would pace every later test's frames to the clock
            Player.Reset();
            UnityEngine.Random.InitState(seed);
            Program.Setup();
        }

        // Fresh, then the game starts (Launcher)
        public static void Launch(string wwwBase = null) { Fresh(wwwBase); Player.Load("Launcher"); }

        // the game starts again on the same device (same saves)
        public static void Relaunch() { Player.Reset(); Program.Setup(); Player.Load("Launcher"); }

        // typed commands, one a line, as the host reads them; returns what they printed
        public static string Run(string commands)
        {
            var output = new StringWriter();
            foreach (var line in commands.Split('\n')) Program.Execute(line, output);
            return output.ToString();
        }

        public static bool Active(string name) => Player.Objects.Any(g => g.name == name && g.activeInHierarchy);

        public static T Find<T>() where T : Component => Player.Find<T>();

        // what the engine printed (Application.OpenURL, SDK stand-ins) while the action ran
        public static string Console(Action action)
        {
            var old = System.Console.Out;
            var output = new StringWriter();
            System.Console.SetOut(output);
            try { action(); } finally { System.Console.SetOut(old); }
            return output.ToString();
        }

        public static PlayerController Pc => Find<PlayerController>();
        public static int Pref(string key) => PlayerPrefs.GetInt(key);
        public static string Db => Environment.GetEnvironmentVariable("FIREBASE_DATABASE_FILE");
        public static void NoErrors() => Assert.True(Player.Errors.Count == 0, string.Join("\n", Player.Errors));

        // A first launch (English), the saves, a later launch; Start opens Main (then `wait` s). cloud: the database it shares.
        public static void ToMain(string cloud = null, string wait = "2.5", params (string key, object value)[] saves)
        {
            Launch();
            if (cloud != null) File.WriteAllText(Db, cloud);
            Run("wait 3.5\nclick SelectEnglish\nwait 6");
            foreach (var (k, v) in saves)
                if (v is string s) PlayerPrefs.SetString(k, s); else if (v is float f) PlayerPrefs.SetFloat(k, f); else PlayerPrefs.SetInt(k, (int)v);
            Relaunch();
            Run("wait 4\nclick StartButton\nwait " + wait);
            Assert.Equal("Main", Player.CurrentScene);
        }

        // The side of the plane ahead, and whether the buttons are exchanged, as `show` tells the player.
        public static bool NextIsRight() => Run("show").Contains("next plane: Right");
        public static bool Exchanged() => Run("show").Contains("buttons exchanged");

        public static void Jump(bool right)
        {
            var side = right ^ Exchanged() ? "Right" : "Left";   // exchanged buttons send the other side
            Run("click Handle" + side + "ButtonPointDown\nclick Handle" + side + "ButtonPointUp\nwait 0.2");
        }

        public static void Steer(int jumps) { for (int i = 0; i < jumps; i++) Jump(NextIsRight()); }

        // a finger drag from x0 to x1 at height y (above 1000: the upper strip), then the snap
        public static void Drag(int x0, int x1, int y) => Run($"touch {x0} {y}\nmove {(x0 + x1) / 2} {y}\nmove {x1} {y}\nrelease\nwait 1");

        // frames (paced to the clock while connected) until done; each: what runs after every frame
        public static bool Until(Func<bool> done, float seconds, Action each = null)
        {
            for (int i = 0; i < seconds / Player.FixedStep && !done(); i++) { Player.Frame(); each?.Invoke(); }
            return done();
        }
    }
}
