// Stand-in for ExitGames.Client.Photon.Hashtable (Photon client library): a dictionary whose indexer gives null for a missing key.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get
			{
				object value;
				TryGetValue(key, out value);
				return value;
			}
			set { base[key] = value; }
		}
	}
}
