// Stand-in for PhotonMessageInfo and PhotonStream (Photon Unity Networking): who sent an RPC or instantiation, and the stream of synced values.
public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	internal PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
	}
}

// Nothing here makes a stream: no values are synced.
public class PhotonStream
{
	public bool isWriting { get { return false; } }

	public void SendNext(object obj)
	{
	}

	public object ReceiveNext()
	{
		return null;
	}
}
