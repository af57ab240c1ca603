// Stands in for the classic Photon Unity Networking client (PhotonNetwork): talks to the stand-in game server
// (stubs/Servers/GameServer.cs), one JSON object a line over TCP; address from the setting PHOTON_SERVER
// (host:port, default 127.0.0.1:5055). A reader thread queues what arrives; the queue is handled on the main
// thread at UnityEngine.Player.BeforeUpdate, where the PunBehaviour callbacks and remote RPCs run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public static class PhotonNetwork
{
    public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
    // While connected, a frame lasts at least Player.FixedStep of wall-clock time, so two players keep one time.
    public static bool PaceFrames = true;
    // Prefabs for Instantiate by the name the scripts pass; the host registers them.
    public static readonly Dictionary<string, GameObject> PrefabPool = new Dictionary<string, GameObject>();
    public static void RegisterPrefab(string name, GameObject prefab) { PrefabPool[name] = prefab; }

    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1, null);
    public static PhotonPlayer[] playerList { get { return room == null ? new[] { player } : room.players.ToArray(); } }
    public static bool isMasterClient { get { return room != null && room.masterId == player.ID; } }
    public static int countOfRooms { get; private set; }
    public static int countOfPlayers { get; private set; }

    class Link { public TcpClient Tcp; public StreamWriter Out; }
    static Link link;
    static readonly ConcurrentQueue<KeyValuePair<Link, JsonObject>> inbox = new ConcurrentQueue<KeyValuePair<Link, JsonObject>>();
    static readonly List<KeyValuePair<GameObject, int>> spawned = new List<KeyValuePair<GameObject, int>>(); // root, owner
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    static bool hooked;
    static int lastView;
    static double nextStats, frameEnd;

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (link != null) { Debug.LogWarning("ConnectUsingSettings: already connected"); return false; }
        if (!hooked) { hooked = true; Player.BeforeUpdate += Dispatch; }
        // The server address comes only from this setting or the fixed default, whereas PUN's
        // ConnectUsingSettings reads its server settings asset.
        string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
        if (string.IsNullOrEmpty(address)) address = "127.0.0.1:5055";
        int colon = address.LastIndexOf(':');
        Link l = new Link();
        try
        {
            l.Tcp = new TcpClient { NoDelay = true };
            l.Tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
            l.Out = new StreamWriter(l.Tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }
        catch (Exception e)
        {
            Debug.LogWarning("Photon: cannot connect to " + address + ": " + e.Message);
            Post(null, new JsonObject { ["t"] = "down", ["room"] = false });
            return false;
        }
        link = l;
        StreamReader reader = new StreamReader(l.Tcp.GetStream());
        new Thread(() =>
        {
            try { string line; while ((line = reader.ReadLine()) != null) Post(l, JsonNode.Parse(line).AsObject()); }
            catch (Exception) { }
            Post(l, new JsonObject { ["t"] = "down" });
        }) { IsBackground = true }.Start();
        Send(new JsonObject { ["t"] = "hello", ["version"] = gameVersion });
        return true;
    }

    public static void Disconnect()
    {
        if (link == null) return;
        try { link.Tcp.Close(); } catch (Exception) { }
        Post(null, new JsonObject { ["t"] = "down", ["room"] = Drop() });
    }

    public static bool JoinRandomRoom() { return RoomOp("joinRandom", null, null); }
    public static bool JoinRoom(string roomName) { return RoomOp("join", roomName, null); }
    /// <summary>
    /// typedLobby is ignored by both calls, unlike PUN, which creates or looks up the room in that
    /// lobby.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return RoomOp("create", roomName, roomOptions); }
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) { return RoomOp("joinOrCreate", roomName, roomOptions); }

    static bool RoomOp(string op, string name, RoomOptions o)
    {
        if (!connected || room != null) { Debug.LogError(op + ": not connected, or already in a room"); return false; }
        o = o ?? new RoomOptions();
        Send(new JsonObject { ["t"] = op, ["name"] = name, ["max"] = (int)o.MaxPlayers, ["open"] = o.IsOpen, ["visible"] = o.IsVisible, ["publish"] = o.PublishUserId });
        return true;
    }

    /// <summary>
    /// becomeInactive is ignored. PUN uses it to keep a leaving player inactive in the room.
    /// </summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null) { Debug.LogWarning("LeaveRoom: not in a room"); return false; }
        Send(new JsonObject { ["t"] = "leave" });
        LeftRoom();
        return true;
    }

    /// <summary>
    /// group is ignored, unlike PUN, which sends the instantiation in that interest group.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        if (room == null) { Debug.LogError("PhotonNetwork.Instantiate " + prefabName + ": not in a room"); return null; }
        GameObject prefab = Prefab(prefabName);
        if (prefab == null) return null;
        int[] ids = prefab.GetComponentsInChildren<PhotonView>(true).Select(v => player.ID * 1000 + ++lastView).ToArray();
        Send(new JsonObject { ["t"] = "inst", ["prefab"] = prefabName, ["p"] = Ser(position), ["r"] = Ser(rotation), ["owner"] = player.ID, ["ids"] = new JsonArray(ids.Select(i => (JsonNode)i).ToArray()) });
        return Spawn(prefab, position, rotation, ids, player.ID);
    }

    public static void DestroyAll()
    {
        if (!isMasterClient) { Debug.LogError("DestroyAll: only the master client may call it"); return; }
        Send(new JsonObject { ["t"] = "destroyAll" });
        DestroySpawned(-1);
    }

    internal static void RPC(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        if (room == null) { Debug.LogWarning("RPC " + method + " not sent: not in a room"); return; }
        bool toMaster = target == PhotonTargets.MasterClient;
        // Nothing is kept on the server for players who join later, unlike PUN's buffered targets.
        // Every target but MasterClient goes to all other players. Only PhotonTargets.All, or
        // MasterClient when this client is master, runs the method locally.
        if (target != PhotonTargets.MasterClient || !isMasterClient)
            Send(new JsonObject { ["t"] = "rpc", ["to"] = toMaster ? "master" : "others", ["view"] = view.viewID, ["method"] = method, ["args"] = new JsonArray(args.Select(Ser).ToArray()) });
        if (target == PhotonTargets.All || (toMaster && isMasterClient)) Execute(view, method, args, true); // runs here at once, as PUN does
    }

    internal static void SendRoomProps(Room r)
    {
        if (r == room) Send(new JsonObject { ["t"] = "props", ["open"] = r.IsOpen, ["visible"] = r.IsVisible });
    }

    internal static void SendTransform(int view, Vector3 p, Quaternion r)
    {
        Send(new JsonObject { ["t"] = "sync", ["view"] = view, ["p"] = Ser(p), ["r"] = Ser(r) });
    }

    static void Post(Link l, JsonObject m) { inbox.Enqueue(new KeyValuePair<Link, JsonObject>(l, m)); }

    static void Send(JsonObject m)
    {
        if (link == null) return;
        try { link.Out.WriteLine(m.ToJsonString()); }
        catch (Exception e) { Debug.LogWarning("Photon: send failed: " + e.Message); }
    }

    // The connection is gone: forget the room and the lobby; true when it was in a room.
    static bool Drop()
    {
        bool wasInRoom = room != null;
        if (wasInRoom) LeftRoom();
        link = null;
        connected = insideLobby = false;
        return wasInRoom;
    }

    static void LeftRoom()
    {
        DestroySpawned(-1);
        room = null;
        player.ID = -1;
    }

    static void Dispatch()
    {
        double now = clock.Elapsed.TotalMilliseconds;
        if (link != null && PaceFrames)
        {
            if (frameEnd > now) Thread.Sleep((int)Math.Ceiling(frameEnd - now)); else frameEnd = now;
            frameEnd += Player.FixedStep * 1000;
        }
        KeyValuePair<Link, JsonObject> e;
        while (inbox.TryDequeue(out e))
            if (e.Key == null || e.Key == link) Handle(e.Value);
        if (connected && now >= nextStats)
        {
            nextStats = now + 1000;
            Send(new JsonObject { ["t"] = "stats" });
        }
    }

    static void Handle(JsonObject m)
    {
        switch ((string)m["t"])
        {
            case "connected":
                connected = insideLobby = true;
                player.UserId = (string)m["userId"];
                Stats(m);
                Log("connected, in the lobby");
                Call(b => b.OnJoinedLobby());
                return;
            case "stats":
                Stats(m);
                return;
            case "down":
                bool wasInRoom = m["room"] != null ? (bool)m["room"] : Drop();
                Log("disconnected");
                if (wasInRoom) Call(b => b.OnLeftRoom());
                Call(b => b.OnDisconnectedFromPhoton());
                return;
            case "failed":
                object[] codeAndMsg = { (short)(int)m["code"], (string)m["msg"] };
                string kind = (string)m["kind"];
                Log(kind + " failed: " + codeAndMsg[1]);
                Call(b =>
                {
                    if (kind == "joinRandom") b.OnPhotonRandomJoinFailed(codeAndMsg);
                    else if (kind == "create") b.OnPhotonCreateRoomFailed(codeAndMsg);
                    else b.OnPhotonJoinRoomFailed(codeAndMsg);
                });
                return;
            case "joined":
                Room r = new Room { Name = (string)m["name"], MaxPlayers = (int)m["max"], masterId = (int)m["master"] };
                r.SetProps((bool)m["open"], (bool)m["visible"]);
                player.ID = (int)m["me"];
                foreach (JsonNode n in m["players"].AsArray()) r.players.Add((int)n["id"] == player.ID ? player : NewPlayer(n));
                room = r;
                insideLobby = false;
                lastView = 0;
                Log("joined room " + r.Name + " as #" + player.ID);
                if ((bool)m["created"]) Call(b => b.OnCreatedRoom());
                Call(b => b.OnJoinedRoom());
                return;
            case "left":
                insideLobby = true;
                Call(b => b.OnLeftRoom());
                Call(b => b.OnJoinedLobby());
                return;
        }
        if (room != null) InRoom(m);
    }

    static void InRoom(JsonObject m)
    {
        switch ((string)m["t"])
        {
            case "playerJoined":
                PhotonPlayer joined = NewPlayer(m["player"]);
                room.players.Add(joined);
                Log("player " + joined + " joined");
                Call(b => b.OnPhotonPlayerConnected(joined));
                break;
            case "playerLeft":
                int id = (int)m["id"], oldMaster = room.masterId;
                PhotonPlayer left = room.players.Find(p => p.ID == id);
                room.players.Remove(left);
                room.masterId = (int)m["master"];
                DestroySpawned(id);
                Log("player " + left + " left");
                Call(b => b.OnPhotonPlayerDisconnected(left));
                PhotonPlayer master = room.players.Find(p => p.ID == room.masterId);
                if (oldMaster != room.masterId) Call(b => b.OnMasterClientSwitched(master));
                break;
            case "props":
                room.SetProps((bool)m["open"], (bool)m["visible"]);
                break;
            case "rpc":
                Execute(FindView((int)m["view"]), (string)m["method"], m["args"].AsArray().Select(Deser).ToArray(), false);
                break;
            case "inst":
                GameObject prefab = Prefab((string)m["prefab"]);
                int[] ids = m["ids"].AsArray().Select(n => (int)n).ToArray();
                if (prefab != null) Spawn(prefab, (Vector3)Deser(m["p"]), (Quaternion)Deser(m["r"]), ids, (int)m["owner"]);
                break;
            case "destroyAll":
                DestroySpawned(-1);
                break;
            case "sync":
                PhotonView view = FindView((int)m["view"]);
                if (view != null)
                    foreach (PhotonTransformView t in view.GetComponents<PhotonTransformView>()) t.Apply((Vector3)Deser(m["p"]), (Quaternion)Deser(m["r"]));
                break;
        }
    }

    static PhotonPlayer NewPlayer(JsonNode n) { return new PhotonPlayer((int)n["id"], (string)n["userId"]); }

    static void Stats(JsonObject m)
    {
        countOfRooms = (int)m["rooms"];
        countOfPlayers = (int)m["players"];
    }

    static void Log(string s)
    {
        if (logLevel >= PhotonLogLevel.Informational) Debug.Log("Photon: " + s);
    }

    // Every active PunBehaviour of the scene gets the callback.
    static void Call(Action<Photon.PunBehaviour> callback)
    {
        // Only PunBehaviour subclasses get these callbacks, whereas classic PUN sends them as
        // messages to every MonoBehaviour that has a method of that name.
        foreach (Photon.PunBehaviour b in Player.FindAll<Photon.PunBehaviour>().ToList())
        {
            if (b == null || !b.gameObject.activeInHierarchy) continue;
            try { callback(b); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// Prefabs come only from PrefabPool, whereas PUN loads them by name from a Resources folder.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab;
        if (PrefabPool.TryGetValue(name, out prefab)) return prefab;
        Debug.LogError("PhotonNetwork.Instantiate: no prefab registered as \"" + name + "\"");
        return null;
    }

    // The copies get the view ids (and so isMine) before their Awake runs.
    static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, int[] ids, int owner)
    {
        PhotonView[] views = prefab.GetComponentsInChildren<PhotonView>(true);
        int[] kept = views.Select(v => v.viewID).ToArray();
        for (int i = 0; i < views.Length && i < ids.Length; i++) views[i].viewID = ids[i];
        GameObject go;
        // No OnPhotonInstantiate callback is sent to the new object's scripts, unlike PUN.
        try { go = UnityEngine.Object.Instantiate(prefab, position, rotation); }
        finally { for (int i = 0; i < views.Length; i++) views[i].viewID = kept[i]; }
        spawned.Add(new KeyValuePair<GameObject, int>(go, owner));
        return go;
    }

    static void DestroySpawned(int owner) // owner -1: all
    {
        spawned.RemoveAll(s =>
        {
            if (owner >= 0 && s.Value != owner) return false;
            if (s.Key != null) UnityEngine.Object.Destroy(s.Key);
            return true;
        });
    }

    static PhotonView FindView(int id)
    {
        foreach (PhotonView v in Player.FindAll<PhotonView>())
            if (v != null && v.viewID == id) return v;
        return null;
    }

    // Calls the [PunRPC] method of that name on each behaviour of the view's GameObject (private ones too).
    static void Execute(PhotonView view, string method, object[] args, bool local)
    {
        if (view == null) { Debug.LogWarning("RPC " + method + ": no such PhotonView here"); return; }
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in view.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (mi.Name != method || !mi.IsDefined(typeof(PunRPC), true) || mi.GetParameters().Length != args.Length) continue;
                found = true;
                try { mi.Invoke(mb, args); }
                catch (TargetInvocationException e)
                {
                    if (local) ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    Debug.LogException(e.InnerException);
                }
            }
        if (!found) Debug.LogError("RPC method " + method + " (" + args.Length + " arguments) not found on PhotonView " + view.viewID);
    }

    static JsonNode Ser(object o)
    {
        switch (o)
        {
            case null: return new JsonArray("n");
            case int i: return new JsonArray("i", i);
            case float f: return new JsonArray("f", f);
            case bool b: return new JsonArray("b", b);
            case string s: return new JsonArray("s", s);
            case Vector3 v: return new JsonArray("v", v.x, v.y, v.z);
            case Quaternion q: return new JsonArray("q", q.x, q.y, q.z, q.w);
            case Enum e: return new JsonArray("e", e.GetType().FullName, Convert.ToInt32(e));
        }
        // Only null, int, float, bool, string, Vector3, Quaternion and enums can be sent. PUN also
        // sends types such as byte, double, arrays and Vector2, which throw here.
        throw new ArgumentException("PhotonView.RPC cannot send a " + o.GetType());
    }

    static object Deser(JsonNode n)
    {
        JsonArray a = n.AsArray();
        switch ((string)a[0])
        {
            case "i": return (int)a[1];
            case "f": return (float)a[1];
            case "b": return (bool)a[1];
            case "s": return (string)a[1];
            case "v": return new Vector3((float)a[1], (float)a[2], (float)a[3]);
            case "q": return new Quaternion((float)a[1], (float)a[2], (float)a[3], (float)a[4]);
            case "e":
                Type type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType((string)a[1])).FirstOrDefault(t => t != null);
                return Enum.ToObject(type, (int)a[2]);
        }
        return null;
    }
}
