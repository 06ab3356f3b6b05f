// Stand-in for Photon PUN classic (the game's server): PhotonView (view ids, ownership, RPCs run on this client) and PunBehaviour.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int ownerId;
	[SerializeField] int viewIdField;
	internal bool isRuntimeInstantiated;

	public int viewID
	{
		get => viewIdField;
		set
		{
			PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);
			viewIdField = value;
			ownerId = value / 1000;
			if (value != 0) PhotonNetwork.networkingPeer.views[value] = this;
		}
	}
	/// <summary>
	/// Unlike PUN, where the master client owns only views whose owner is inactive, here the master
	/// client counts every view as mine.
	/// </summary>
	public bool isMine => ownerId == PhotonNetwork.player.ID || PhotonNetwork.isMasterClient;
	public PhotonPlayer owner => PhotonPlayer.Find(ownerId);

	void Awake() { if (viewIdField != 0) viewID = viewIdField; }
	void OnDestroy() => PhotonNetwork.networkingPeer.LocalCleanPhotonView(this);

	public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();
	public static PhotonView Find(int viewID) => PhotonNetwork.networkingPeer.GetPhotonView(viewID);

	// This client is the only one: targets that include it run here, "ViaServer" ones after the round trip (next frame).
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		parameters = parameters ?? new object[0];
		if (!PhotonNetwork.inRoom) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all."); return; }
		if (viewID < 1) Debug.LogError("Illegal view ID:" + viewID + " method: " + methodName + " GO:" + gameObject.name);
		switch (target)
		{
			case PhotonTargets.Others: case PhotonTargets.OthersBuffered: return;
			case PhotonTargets.AllViaServer: case PhotonTargets.AllBufferedViaServer:
				int id = viewID;
				PhotonNetwork.Later(() => { if (this != null && viewID == id && PhotonNetwork.inRoom) ExecuteRpc(methodName, parameters); });
				return;
			default: ExecuteRpc(methodName, parameters); return;
		}
	}

	static readonly Dictionary<Type, MethodInfo[]> rpcMethods = new Dictionary<Type, MethodInfo[]>();

	static MethodInfo[] RpcMethods(Type type)
	{
		MethodInfo[] found;
		if (rpcMethods.TryGetValue(type, out found)) return found;
		var list = new List<MethodInfo>();
		var seen = new HashSet<MethodInfo>();
		for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.IsDefined(typeof(PunRPC), false) && seen.Add(m.GetBaseDefinition())) list.Add(m);
		return rpcMethods[type] = list.ToArray();
	}

	static bool Takes(ParameterInfo[] ps, object[] args)
	{
		int n = ps.Length;
		if (n == args.Length + 1 && ps[n - 1].ParameterType == typeof(PhotonMessageInfo)) n--;
		if (n != args.Length) return false;
		for (int i = 0; i < n; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}

	void ExecuteRpc(string methodName, object[] args)
	{
		int receivers = 0;
		foreach (var mb in GetComponents<MonoBehaviour>())
		{
			if (mb == null) continue;
			foreach (var m in RpcMethods(mb.GetType()))
			{
				if (m.Name != methodName) continue;
				var ps = m.GetParameters();
				if (!Takes(ps, args)) continue;
				receivers++;
				var call = args;
				if (ps.Length > args.Length)
				{
					call = new object[ps.Length];
					args.CopyTo(call, 0);
					call[args.Length] = new PhotonMessageInfo();
				}
				try { m.Invoke(mb, call); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
				break;
			}
		}
		if (receivers == 0)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) property that takes " + args.Length + " argument(s).");
	}

	public override string ToString() => "View (" + viewID + ") on " + name;
}

namespace Photon
{
	// PUN's Photon.MonoBehaviour is folded in here: a second class named MonoBehaviour would make `MonoBehaviour` ambiguous in src files that have `using Photon;`.
	public class PunBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView pvCache;
		public PhotonView photonView { get { if (pvCache == null) pvCache = PhotonView.Get(this); return pvCache; } }
	}
}
