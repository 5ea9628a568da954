// Stand-in for PhotonMessageInfo and PhotonStream (Photon Unity Networking): who sent an RPC or instantiation, and the stream of synced values.
using System.Collections.Generic;

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;

	internal PhotonMessageInfo(PhotonPlayer sender)
	{
		this.sender = sender;
	}
}

// Values written by the owner, read back in the same order by the others.
public class PhotonStream
{
	readonly bool m_write;
	readonly Queue<object> m_data = new Queue<object>();

	public bool isWriting { get { return m_write; } }

	internal PhotonStream(bool write)
	{
		m_write = write;
	}

	public void SendNext(object obj)
	{
		m_data.Enqueue(obj);
	}

	public object ReceiveNext()
	{
		return m_data.Dequeue();
	}
}
