/*
 * Reads Photon custom-property hashtable entries as int, long or string, giving 0, 0 or an empty
 * string for a null value instead of throwing.
 */
using System;
using System.Globalization;

/// <summary>
/// Photon のカスタムプロパティ (Hashtable) から型付きで値を取り出す. 無い値は 0 / 空文字.
/// </summary>
public static class PhotonHashtableUtil
{
	public static int GetInt(ExitGames.Client.Photon.Hashtable hash, string key)
	{
		object value = hash[key];
		// Convert accepts boxed numbers or numeric strings: the string "12" becomes 12, a double
		// 2.5 becomes 2 because rounding goes to the nearest even number, and a non-numeric string
		// throws.
		return value == null ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
	}

	public static long GetLong(ExitGames.Client.Photon.Hashtable hash, string key)
	{
		object value = hash[key];
		return value == null ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
	}

	public static string GetString(ExitGames.Client.Photon.Hashtable hash, string key)
	{
		object value = hash[key];
		return value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
