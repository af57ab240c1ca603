// Stand-in game server for the Photon stand-in client (stubs/Photon): one JSON object a line over TCP on
// 127.0.0.1. Lobby counts, rooms (create, join, join random, join-or-create; open/visible/max players),
// players joining and leaving with the master client, relaying RPCs, instantiations (kept for late joiners),
// DestroyAll and transform updates. Rooms and counts are kept per app version. Not the product.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    public static class GameServer
    {
        class Client { public StreamWriter Out; public string Version, UserId; public Room Room; public int Actor; }
        class Room
        {
            public string Name, Version;
            public int Max, NextActor = 1;
            public bool Open, Visible, Publish;
            public List<Client> Players = new List<Client>();
            public List<KeyValuePair<int, string>> Buffer = new List<KeyValuePair<int, string>>(); // owner, inst line
        }

        static readonly object gate = new object();
        static readonly List<Client> clients = new List<Client>();
        static readonly List<Room> rooms = new List<Room>();

        public static void Start(int port)
        {
            // Accepts connections only on the loopback address and checks no app id or
            // credentials, unlike a real Photon server reached over the network.
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient tcp)
        {
            tcp.NoDelay = true;
            Client c = new Client { Out = new StreamWriter(tcp.GetStream()) { AutoFlush = true, NewLine = "\n" } };
            try
            {
                StreamReader reader = new StreamReader(tcp.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                    lock (gate) Handle(c, line, JsonNode.Parse(line).AsObject());
            }
            catch (Exception) { }
            lock (gate)
            {
                Leave(c);
                clients.Remove(c);
            }
            tcp.Close();
        }

        static void Handle(Client c, string line, JsonObject m)
        {
            string op = (string)m["t"], name = (string)m["name"];
            Room room = rooms.Find(r => r.Version == c.Version && r.Name == name && name != null);
            switch (op)
            {
                case "hello":
                    c.Version = (string)m["version"];
                    // Every connection gets a fresh random user id, and none sent by the client is
                    // read, whereas Photon can take one from the client's authentication values.
                    c.UserId = Guid.NewGuid().ToString();
                    clients.Add(c);
                    Send(c, Stats(c, "connected"));
                    break;
                case "stats":
                    Send(c, Stats(c, "stats"));
                    break;
                case "joinRandom":
                    room = rooms.Find(r => r.Version == c.Version && r.Open && r.Visible && !Full(r));
                    if (room == null) Fail(c, op, 32760, "No match found");
                    else Join(c, room, false);
                    break;
                case "create":
                case "joinOrCreate":
                    if (room == null && (name != null || op == "create"))
                    {
                        room = new Room
                        {
                            Name = name ?? Guid.NewGuid().ToString(), Version = c.Version, Max = (int)m["max"],
                            Open = (bool)m["open"], Visible = (bool)m["visible"], Publish = (bool)m["publish"]
                        };
                        rooms.Add(room);
                        Join(c, room, true);
                    }
                    else if (op == "create") Fail(c, op, 32766, "A game with the specified id already exist.");
                    else TryJoin(c, op, room);
                    break;
                case "join":
                    TryJoin(c, op, room);
                    break;
                case "props":
                    if (c.Room == null) break;
                    c.Room.Open = (bool)m["open"];
                    c.Room.Visible = (bool)m["visible"];
                    Relay(c, line);
                    break;
                case "leave":
                    Leave(c);
                    Send(c, "{\"t\":\"left\"}");
                    break;
                case "rpc":
                    if (c.Room != null && (string)m["to"] == "master") Send(c.Room.Players[0], line);
                    else Relay(c, line);
                    break;
                case "inst":
                    if (c.Room != null) c.Room.Buffer.Add(new KeyValuePair<int, string>(c.Actor, line));
                    Relay(c, line);
                    break;
                case "destroyAll":
                    if (c.Room != null) c.Room.Buffer.Clear();
                    Relay(c, line);
                    break;
                case "sync":
                    Relay(c, line);
                    break;
            }
        }

        static bool Full(Room r) { return r.Max > 0 && r.Players.Count >= r.Max; }

        static void TryJoin(Client c, string op, Room room)
        {
            if (room == null) Fail(c, op, 32758, "Game does not exist");
            else if (!room.Open) Fail(c, op, 32764, "Game closed");
            else if (Full(room)) Fail(c, op, 32765, "Game full");
            else Join(c, room, false);
        }

        static void Join(Client c, Room room, bool created)
        {
            if (c.Room != null) Leave(c);
            c.Room = room;
            c.Actor = room.NextActor++;
            room.Players.Add(c);
            Send(c, new JsonObject
            {
                ["t"] = "joined", ["created"] = created, ["name"] = room.Name, ["max"] = room.Max, ["open"] = room.Open,
                ["visible"] = room.Visible, ["me"] = c.Actor, ["master"] = room.Players[0].Actor,
                ["players"] = new JsonArray(room.Players.Select(p => PlayerJson(p, c)).ToArray())
            }.ToJsonString());
            foreach (KeyValuePair<int, string> inst in room.Buffer) Send(c, inst.Value);
            Relay(c, new JsonObject { ["t"] = "playerJoined", ["player"] = PlayerJson(c, null) }.ToJsonString());
        }

        static JsonNode PlayerJson(Client p, Client to)
        {
            return new JsonObject { ["id"] = p.Actor, ["userId"] = p.Room.Publish || p == to ? p.UserId : null };
        }

        static void Leave(Client c)
        {
            Room room = c.Room;
            if (room == null) return;
            room.Players.Remove(c);
            room.Buffer.RemoveAll(b => b.Key == c.Actor);
            c.Room = null;
            if (room.Players.Count == 0) rooms.Remove(room);
            else
                foreach (Client p in room.Players)
                    Send(p, new JsonObject { ["t"] = "playerLeft", ["id"] = c.Actor, ["master"] = room.Players[0].Actor }.ToJsonString());
        }

        // To the others in the sender's room.
        static void Relay(Client from, string line)
        {
            if (from.Room == null) return;
            foreach (Client p in from.Room.Players)
                if (p != from) Send(p, line);
        }

        static string Stats(Client c, string t)
        {
            return new JsonObject
            {
                ["t"] = t, ["userId"] = c.UserId, ["rooms"] = rooms.Count(r => r.Version == c.Version),
                ["players"] = clients.Count(x => x.Version == c.Version)
            }.ToJsonString();
        }

        static void Fail(Client c, string kind, int code, string msg)
        {
            Send(c, new JsonObject { ["t"] = "failed", ["kind"] = kind, ["code"] = code, ["msg"] = msg }.ToJsonString());
        }

        static void Send(Client c, string line)
        {
            try { c.Out.WriteLine(line); } catch (Exception) { }
        }
    }
}
