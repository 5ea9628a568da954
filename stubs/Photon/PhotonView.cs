// Stand-in for PhotonView and Photon.MonoBehaviour (Photon Unity Networking): a networked object's id and owner; RPCs aimed at the local player run on its scripts.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Stubs;

public class PhotonView : Photon.MonoBehaviour
{
	public int viewID;
	internal int ownerId;

	// A scene object (no owner) belongs to the master client.
	public bool isMine
	{
		get
		{
			PhotonPlayer local = PhotonNetwork.player;
			return ownerId == local.ID || (ownerId == 0 && local.IsMasterClient);
		}
	}

	public void TransferOwnership(PhotonPlayer newOwner)
	{
		ownerId = newOwner.ID;
	}

	// Nobody else is in the room, so only targets that include the local player run, All at once and AllViaServer on a later frame.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		switch (target)
		{
			case PhotonTargets.All:
			case PhotonTargets.AllBuffered:
				ExecuteRpc(methodName, parameters);
				break;
			case PhotonTargets.AllViaServer:
				LibraryFrames.Later(() => { if (this != null) ExecuteRpc(methodName, parameters); });
				break;
		}
	}

	void ExecuteRpc(string methodName, object[] parameters)
	{
		object[] args = parameters ?? new object[0];
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.player);
		bool found = false;
		foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
		{
			for (Type type = behaviour.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
					ParameterInfo[] ps = method.GetParameters();
					if (ps.Length == args.Length)
					{
						method.Invoke(behaviour, args);
						found = true;
					}
					else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
					{
						object[] withInfo = new object[args.Length + 1];
						Array.Copy(args, withInfo, args.Length);
						withInfo[args.Length] = info;
						method.Invoke(behaviour, withInfo);
						found = true;
					}
				}
			}
		}
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute taking " + args.Length + " arguments.");
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		PhotonView m_photonView;

		public PhotonView photonView
		{
			get
			{
				if (m_photonView == null) m_photonView = GetComponent<PhotonView>();
				return m_photonView;
			}
		}
	}
}

public static class PhotonViewExtensions
{
	public static PhotonView GetPhotonView(this GameObject go)
	{
		return go.GetComponent<PhotonView>();
	}
}
