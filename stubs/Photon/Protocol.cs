// Stand-in for ExitGames.Client.Photon.Protocol (Photon client library): big-endian writing and reading of numbers and typed values into byte arrays.
using System;
using System.Text;

namespace ExitGames.Client.Photon
{
	public static class Protocol
	{
		const byte TypeNull = 42;     // '*'
		const byte TypeString = 115;  // 's'
		const byte TypeInteger = 105; // 'i'
		const byte TypeShort = 107;   // 'k'
		const byte TypeFloat = 102;   // 'f'

		public static void Serialize(short value, byte[] target, ref int targetOffset)
		{
			target[targetOffset++] = (byte)(value >> 8);
			target[targetOffset++] = (byte)value;
		}

		public static void Serialize(int value, byte[] target, ref int targetOffset)
		{
			target[targetOffset++] = (byte)(value >> 24);
			target[targetOffset++] = (byte)(value >> 16);
			target[targetOffset++] = (byte)(value >> 8);
			target[targetOffset++] = (byte)value;
		}

		public static void Serialize(float value, byte[] target, ref int targetOffset)
		{
			Serialize(BitConverter.SingleToInt32Bits(value), target, ref targetOffset);
		}

		public static void Deserialize(out short value, byte[] source, ref int offset)
		{
			value = (short)((source[offset] << 8) | source[offset + 1]);
			offset += 2;
		}

		public static void Deserialize(out int value, byte[] source, ref int offset)
		{
			value = (source[offset] << 24) | (source[offset + 1] << 16) | (source[offset + 2] << 8) | source[offset + 3];
			offset += 4;
		}

		public static void Deserialize(out float value, byte[] source, ref int offset)
		{
			int bits;
			Deserialize(out bits, source, ref offset);
			value = BitConverter.Int32BitsToSingle(bits);
		}

		// A value with its type code in front.
		public static byte[] Serialize(object obj)
		{
			int offset = 0;
			switch (obj)
			{
				case null:
					return new[] { TypeNull };
				case string s:
					byte[] text = Encoding.UTF8.GetBytes(s);
					byte[] result = new byte[3 + text.Length];
					result[offset++] = TypeString;
					Serialize((short)text.Length, result, ref offset);
					Array.Copy(text, 0, result, offset, text.Length);
					return result;
				case int i:
					byte[] ib = new byte[5];
					ib[offset++] = TypeInteger;
					Serialize(i, ib, ref offset);
					return ib;
				case short sh:
					byte[] sb = new byte[3];
					sb[offset++] = TypeShort;
					Serialize(sh, sb, ref offset);
					return sb;
				case float f:
					byte[] fb = new byte[5];
					fb[offset++] = TypeFloat;
					Serialize(f, fb, ref offset);
					return fb;
			}
			// Only null, string, int, short and float are handled in this stub; the real Protocol
			// also serializes types such as byte, bool, long, double, arrays and Hashtables.
			throw new NotSupportedException("Protocol.Serialize: type " + obj.GetType() + " is not serializable");
		}

		public static object Deserialize(byte[] serializedData)
		{
			int offset = 1;
			switch (serializedData[0])
			{
				case TypeString:
					short length;
					Deserialize(out length, serializedData, ref offset);
					return Encoding.UTF8.GetString(serializedData, offset, length);
				case TypeInteger:
					int i;
					Deserialize(out i, serializedData, ref offset);
					return i;
				case TypeShort:
					short s;
					Deserialize(out s, serializedData, ref offset);
					return s;
				case TypeFloat:
					float f;
					Deserialize(out f, serializedData, ref offset);
					return f;
				default:
					return null;
			}
		}
	}
}
