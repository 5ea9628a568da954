// Stand-in for ExitGames.Client.Photon.PhotonPeer (Photon client library): holds the custom types registered for the wire.
using System;
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public delegate byte[] SerializeMethod(object customObject);

	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	public class PhotonPeer
	{
		static readonly Dictionary<Type, byte> s_typeCodes = new Dictionary<Type, byte>();
		static readonly Dictionary<byte, KeyValuePair<SerializeMethod, DeserializeMethod>> s_methods = new Dictionary<byte, KeyValuePair<SerializeMethod, DeserializeMethod>>();

		// false when the type or its code is taken already, as the real one answers.
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			if (s_typeCodes.ContainsKey(customType) || s_methods.ContainsKey(code)) return false;
			s_typeCodes.Add(customType, code);
			s_methods.Add(code, new KeyValuePair<SerializeMethod, DeserializeMethod>(serializeMethod, constructor));
			return true;
		}
	}
}
