// Stand-in for PunRPC (Photon Unity Networking): marks a method that PhotonView.RPC may call.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
