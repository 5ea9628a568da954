// Stand-in for PhotonPlayer (Photon Unity Networking): a player of the room with id, name and custom properties; only the local player exists.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	readonly Hashtable m_customProperties = new Hashtable();

	public int ID { get; internal set; }
	public string NickName { get; set; }
	public string UserId { get; }
	public bool IsLocal { get; private set; }
	public bool IsMasterClient { get { return PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID; } }
	public Hashtable CustomProperties { get { return m_customProperties; } }

	internal PhotonPlayer(bool isLocal, int id, string name)
	{
		IsLocal = isLocal;
		ID = id;
		NickName = name;
	}

	// Merges the given keys in; a null value removes its key.
	public void SetCustomProperties(Hashtable propertiesToSet)
	{
		if (propertiesToSet == null) return;
		foreach (System.Collections.Generic.KeyValuePair<object, object> pair in propertiesToSet)
		{
			if (pair.Value == null) m_customProperties.Remove(pair.Key);
			else m_customProperties[pair.Key] = pair.Value;
		}
	}

	public override string ToString()
	{
		return string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? "(master)" : "");
	}
}
