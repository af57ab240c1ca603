// Stands in for the classic Photon Unity Networking (PUN 1.x) types the scripts use: Photon.MonoBehaviour,
// Photon.PunBehaviour callbacks, PhotonView, [PunRPC], PhotonTargets, RoomOptions, TypedLobby, Room,
// PhotonPlayer, PhotonLogLevel, and a transform-sync component. The network work is in PhotonNetwork.cs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
    }

    // Callbacks reach every active PunBehaviour of the scene (PhotonNetwork dispatches them each frame).
    public class PunBehaviour : MonoBehaviour
    {
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnLeftRoom() { }
        public virtual void OnDisconnectedFromPhoton() { }
        public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { }
        public virtual void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { }
        public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonJoinRoomFailed(object[] codeAndMsg) { }
        public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg) { }
    }
}

namespace ExitGames.Client.Photon
{
    internal static class Marker { }
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient }

public enum PhotonLogLevel { ErrorsOnly, Informational, Full }

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
    public bool IsVisible = true;
    public bool IsOpen = true;
    public byte MaxPlayers;
    public bool PublishUserId;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public string UserId { get; internal set; }
    public string NickName = "";
    public bool IsLocal { get { return this == PhotonNetwork.player; } }
    public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.masterId == ID; } }
    internal PhotonPlayer(int id, string userId) { ID = id; UserId = userId; }
    public override string ToString() { return "#" + ID + " " + UserId; }
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int masterId;
    bool open, visible;
    public string Name { get; internal set; }
    public int MaxPlayers { get; internal set; }
    public int PlayerCount { get { return players.Count; } }
    // Set by a client: the server's room changes too (join random skips rooms that are closed or hidden).
    public bool IsOpen { get { return open; } set { open = value; PhotonNetwork.SendRoomProps(this); } }
    public bool IsVisible { get { return visible; } set { visible = value; PhotonNetwork.SendRoomProps(this); } }
    internal void SetProps(bool isOpen, bool isVisible) { open = isOpen; visible = isVisible; }
}

// A network identity. Scene views get a fixed viewID below 1000 (owned by the master client); views of
// PhotonNetwork.Instantiate'd objects get ownerActorNumber*1000 + n.
public class PhotonView : UnityEngine.MonoBehaviour
{
    public int viewID;
    public int ownerId { get { return viewID / 1000; } }
    public PhotonPlayer owner
    {
        get
        {
            Room r = PhotonNetwork.room;
            int id = ownerId == 0 && r != null ? r.masterId : ownerId;
            return r == null ? null : r.players.Find(p => p.ID == id);
        }
    }
    public bool isMine
    {
        get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID; }
    }
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.RPC(this, methodName, target, parameters ?? new object[0]);
    }
}

// Keeps an object's position and rotation the same on every client: the owner sends changes, the others apply them.
public class PhotonTransformView : Photon.MonoBehaviour
{
    Vector3 sentPosition;
    Quaternion sentRotation;
    bool sent;

    void LateUpdate()
    {
        PhotonView view = photonView;
        if (view == null || PhotonNetwork.room == null || !view.isMine) return;
        Vector3 p = transform.position;
        Quaternion r = transform.rotation;
        if (sent && p == sentPosition && r.x == sentRotation.x && r.y == sentRotation.y && r.z == sentRotation.z && r.w == sentRotation.w) return;
        sent = true;
        sentPosition = p;
        sentRotation = r;
        PhotonNetwork.SendTransform(view.viewID, p, r);
    }

    internal void Apply(Vector3 position, Quaternion rotation)
    {
        transform.position = position;
        transform.rotation = rotation;
    }
}
