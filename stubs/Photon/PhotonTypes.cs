// Stand-in for Photon PUN classic (the game's server): players, rooms, room options, lobbies, streams, RPC attribute, interfaces.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object> { }
}

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public interface IPunObservable { void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info); }

public interface IPunPrefabPool
{
	GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);
	void Destroy(GameObject gameObject);
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
	readonly bool write;
	readonly Queue<object> data = new Queue<object>();
	public bool isWriting => write;
	public void SendNext(object obj) { if (write) data.Enqueue(obj); else Debug.LogError("Error: you cannot write/send to a stream that is in 'reading' mode!"); }
	public object ReceiveNext()
	{
		if (write) { Debug.LogError("Error: you cannot read this stream that you are writing!"); return null; }
		return data.Dequeue();
	}
}

public class PhotonPlayer
{
	public int ID { get; internal set; } = -1;
	public string NickName { get; set; } = "";
	/// <summary>
	/// Unlike PUN, which looks the ID up among all players in the room, this stub finds only the
	/// local player and gives null for any other ID.
	/// </summary>
	public static PhotonPlayer Find(int ID) => ID > 0 && ID == PhotonNetwork.player.ID ? PhotonNetwork.player : null;
}

public class RoomInfo
{
	public string Name { get; internal set; }
	public int PlayerCount { get; internal set; }
}

public class Room : RoomInfo
{
	internal Room(string roomName) { Name = roomName; PlayerCount = 1; }
}

public class RoomOptions
{
	public byte MaxPlayers;
}

public class TypedLobby { }
