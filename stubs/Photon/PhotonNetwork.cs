// Stand-in for Photon PUN classic (the game's server): PhotonNetwork, one room on this machine with this client its master; answers on later frames with PUN's callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class NetworkingPeer
{
	internal readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
	public PhotonView GetPhotonView(int viewID) { PhotonView v; return views.TryGetValue(viewID, out v) && v != null ? v : null; }
	public bool LocalCleanPhotonView(PhotonView view)
	{
		if (ReferenceEquals(view, null)) return false;
		PhotonView listed;
		if (!views.TryGetValue(view.viewID, out listed) || !ReferenceEquals(listed, view)) return false;
		views.Remove(view.viewID);
		return true;
	}
}

public static class PhotonNetwork
{
	enum State { Off, Connecting, Master, Busy, Room }
	const int MAX_VIEW_IDS = 1000;
	static State state;
	static int generation, lastSubId, lastSceneSubId;
	static readonly HashSet<int> manualIds = new HashSet<int>();
	static readonly List<GameObject> instantiated = new List<GameObject>();

	public static NetworkingPeer networkingPeer { get; private set; }
	public static PhotonPlayer player { get; private set; }
	public static Room room { get; private set; }
	public static IPunPrefabPool PrefabPool { get; set; }

	static PhotonNetwork() { ResetState(); EngineHost.OnReset += ResetState; }

	static void ResetState()
	{
		generation++;
		state = State.Off;
		lastSubId = lastSceneSubId = 0;
		manualIds.Clear();
		instantiated.Clear();
		networkingPeer = new NetworkingPeer();
		player = new PhotonPlayer();
		room = null;
		PrefabPool = null;
	}

	public static bool connected => state >= State.Master;
	public static bool connecting => state == State.Connecting;
	public static bool connectedAndReady => state == State.Master || state == State.Room;
	public static bool inRoom => room != null;
	/// <summary>
	/// In this stub this is true whenever in a room; in PUN it is true only when the local player
	/// is the room's master client.
	/// </summary>
	public static bool isMasterClient => room != null;
	public static string playerName { get => player.NickName; set => player.NickName = value; }
	/// <summary>
	/// This stub gives the local Time.time; PUN gives the synchronized server time in seconds.
	/// </summary>
	public static double time => Time.time;
	/// <summary>
	/// This stub gives a fixed 1 when connected; PUN gives the measured round-trip time in
	/// milliseconds.
	/// </summary>
	public static int GetPing() => connected ? 1 : 0;

	// Helpers of the stand-in: an answer on a later frame (dropped after a reset), and a callback sent to every active object.
	internal static void Later(Action a) { int g = generation; EngineHost.Later(() => { if (g == generation) a(); }); }

	internal static void SendMonoMessage(string method, object arg = null)
	{
		var seen = new HashSet<GameObject>();
		foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>())
			if (mb && seen.Add(mb.gameObject))
			{
				if (arg == null) mb.gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
				else mb.gameObject.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			}
	}

	/// <summary>
	/// This stub ignores gameVersion; PUN uses it to keep clients of different versions apart.
	/// </summary>
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (state != State.Off) { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. State: " + state); return false; }
		state = State.Connecting;
		Later(() => { SendMonoMessage("OnConnectedToPhoton"); OnMaster(); });
		return true;
	}

	static void OnMaster()
	{
		state = State.Master;
		SendMonoMessage("OnConnectedToMaster");
	}

	static bool Op(string what, Action done)
	{
		if (state != State.Master)
		{
			Debug.LogError(what + " failed. Client is not on Master Server or not ready. State: " + state);
			return false;
		}
		state = State.Busy;
		Later(done);
		return true;
	}

	/// <summary>
	/// This stub ignores the room options and the lobby, and gives a null name a local GUID; in PUN
	/// the server assigns a name.
	/// </summary>
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) => Op("CreateRoom", () => Enter(roomName));
	/// <summary>
	/// This stub always fails; PUN joins a matching open room when one exists.
	/// </summary>
	public static bool JoinRandomRoom() => Op("JoinRandomRoom", () => Fail("OnPhotonRandomJoinFailed", 32760, "No match found"));

	static void Fail(string callback, short code, string message)
	{
		state = State.Master;
		SendMonoMessage(callback, new object[] { code, message });
	}

	static void Enter(string roomName)
	{
		room = new Room(roomName ?? Guid.NewGuid().ToString());
		player.ID = 1;
		state = State.Room;
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}

	public static bool LeaveRoom()
	{
		if (state != State.Room) { Debug.LogWarning("LeaveRoom() failed: not in a room. State: " + state); return false; }
		state = State.Busy;
		Later(() =>
		{
			LeftRoom();
			Later(OnMaster);
		});
		return true;
	}

	static void LeftRoom()
	{
		foreach (var go in instantiated.ToArray()) if (go) RemoveInstantiated(go);
		instantiated.Clear();
		manualIds.Clear();
		lastSubId = lastSceneSubId = 0;
		room = null;
		player.ID = -1;
		SendMonoMessage("OnLeftRoom");
	}

	public static int AllocateSceneViewID()
	{
		if (!isMasterClient) { Debug.LogError("Only the Master Client can AllocateSceneViewID()."); return -1; }
		int id = Allocate(0);
		manualIds.Add(id);
		return id;
	}
	public static void UnAllocateViewID(int viewID) => manualIds.Remove(viewID);

	static int Allocate(int ownerId)
	{
		for (int i = 1; i < MAX_VIEW_IDS; i++)
		{
			int sub = ownerId == 0 ? (lastSceneSubId = lastSceneSubId % (MAX_VIEW_IDS - 1) + 1) : (lastSubId = lastSubId % (MAX_VIEW_IDS - 1) + 1);
			int id = ownerId * MAX_VIEW_IDS + sub;
			if (!manualIds.Contains(id) && networkingPeer.GetPhotonView(id) == null) return id;
		}
		throw new Exception("AllocateViewID() failed. User " + ownerId + " is out of subIds, as all viewIDs are used.");
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group) => Instantiate(prefabName, position, rotation, group, null);
	/// <summary>
	/// This stub ignores group and data; PUN puts data in the new PhotonView's instantiationData
	/// and sends the instantiation to other clients.
	/// </summary>
	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data) => Spawn(prefabName, position, rotation, false);
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject " + prefabName + ": not the MasterClient."); return null; }
		return Spawn(prefabName, position, rotation, true);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, bool scene)
	{
		if (room == null) { Debug.LogError("Failed to Instantiate " + prefabName + ": client should be in a room."); return null; }
		GameObject go;
		if (PrefabPool != null) go = PrefabPool.Instantiate(prefabName, position, rotation);
		else
		{
			var prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null) { Debug.LogError("Failed to Instantiate " + prefabName + ": no such prefab in Resources."); return null; }
			go = Object.Instantiate(prefab, position, rotation);
		}
		if (go == null) return null;
		var views = go.GetComponentsInChildren<PhotonView>(true);
		if (views.Length == 0) { Debug.LogError("Failed to Instantiate " + prefabName + ": it has no PhotonView."); return null; }
		foreach (var v in views)
		{
			v.viewID = 0;
			v.isRuntimeInstantiated = true;
			v.viewID = Allocate(scene ? 0 : player.ID);
		}
		instantiated.Add(go);
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(), SendMessageOptions.DontRequireReceiver);
		return go;
	}

	public static void Destroy(PhotonView targetView) => Destroy(targetView != null ? targetView.gameObject : null);
	public static void Destroy(GameObject targetGo)
	{
		var views = targetGo != null ? targetGo.GetComponentsInChildren<PhotonView>(true) : new PhotonView[0];
		if (views.Length == 0 || !views[0].isMine || !views[0].isRuntimeInstantiated) { Debug.LogError("Failed to 'network-remove' " + targetGo + ": null, no PhotonView, not mine or not instantiated."); return; }
		RemoveInstantiated(targetGo);
	}

	static void RemoveInstantiated(GameObject go)
	{
		instantiated.Remove(go);
		var views = go.GetComponentsInChildren<PhotonView>(true);
		foreach (var v in views) { networkingPeer.LocalCleanPhotonView(v); v.isRuntimeInstantiated = false; }
		if (PrefabPool != null) { foreach (var v in views) v.viewID = 0; PrefabPool.Destroy(go); }
		else Object.Destroy(go);
	}
}
