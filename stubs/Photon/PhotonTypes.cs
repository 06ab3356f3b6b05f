// Stand-in for Photon PUN classic (the game's server): players, rooms, room options, lobbies, streams, RPC attribute, interfaces.
using System;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(int x) : base(x) { }
		public new object this[object key]
		{
			get { object v; TryGetValue(key, out v); return v; }
			set { base[key] = value; }
		}
		internal void MergeIn(Hashtable props)
		{
			if (props == null) return;
			foreach (var kv in props) if (kv.Value == null) Remove(kv.Key); else base[kv.Key] = kv.Value;
		}
	}
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum CloudRegionCode { eu, us, asia, jp, none = 4, au, usw, sa, cae, kr, @in, ru, rue }
public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly PhotonView photonView;
	readonly double time;
	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; time = timestamp; photonView = view; }
	public double timestamp => time;
}

public class PhotonStream
{
	readonly bool write;
	readonly Queue<object> data = new Queue<object>();
	public PhotonStream(bool write, object[] incomingData) { this.write = write; if (incomingData != null) foreach (var o in incomingData) data.Enqueue(o); }
	public bool isWriting => write;
	public bool isReading => !write;
	public void SendNext(object obj) { if (write) data.Enqueue(obj); else Debug.LogError("Error: you cannot write/send to a stream that is in 'reading' mode!"); }
	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data.Dequeue();
	}
	public object[] ToArray() => data.ToArray();
}

public class PhotonPlayer
{
	public int ID { get; internal set; } = -1;
	public string NickName { get; set; } = "";
	public Hashtable CustomProperties { get; } = new Hashtable();
	public bool IsMasterClient => PhotonNetwork.masterClient == this;
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		CustomProperties.MergeIn(propertiesToSet);
		PhotonNetwork.Later(() => PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet }));
	}
	public static PhotonPlayer Find(int ID) => ID > 0 && ID == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
	public override string ToString() => "#" + ID.ToString("00") + " '" + NickName + "'";
}

public class RoomInfo
{
	public string Name { get; internal set; }
	public int PlayerCount { get; internal set; }
	public int MaxPlayers { get; set; }
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public Hashtable CustomProperties { get; } = new Hashtable();
	public string name => Name;
	public int playerCount => PlayerCount;
	public int maxPlayers => MaxPlayers;
}

public class Room : RoomInfo
{
	internal Room(string roomName, RoomOptions options)
	{
		Name = roomName;
		PlayerCount = 1;
		if (options == null) return;
		MaxPlayers = options.MaxPlayers;
		IsOpen = options.IsOpen;
		IsVisible = options.IsVisible;
		CustomProperties.MergeIn(options.CustomRoomProperties);
	}
	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		CustomProperties.MergeIn(propertiesToSet);
		PhotonNetwork.Later(() => PhotonNetwork.SendMonoMessage("OnPhotonCustomRoomPropertiesChanged", propertiesToSet));
	}
	public override string ToString() => "Room: '" + Name + "' " + (IsVisible ? "visible" : "hidden") + "," + (IsOpen ? "open" : "closed") + " " + MaxPlayers + " players.";
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsOpen = true;
	public bool IsVisible = true;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby = new string[0];
}

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
	public static readonly TypedLobby Default = new TypedLobby();
	public TypedLobby() { Name = ""; }
	public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
}
