/*
 * Reads typed values out of loosely typed response dictionaries without throwing on absent keys.
 * All integer getters go through mfGetLong and mfToLong and then narrow by cast, float and double
 * go through mfGetDouble, and the list getters convert each element with the same rules. Every
 * lookup starts in mfGet, which turns a null dictionary, a null key, a missing key and a stored
 * null into the same null. As extension methods, these can be called as response.GetInt(key).
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// サーバーの応答 (MiniJSON で読んだ Dictionary&lt;string, object&gt; など) から型付きで値を取り出す.
/// 数値は long / double / 文字列のどれで届いても読む. キーが無い・null・読めない値は
/// 数値なら 0, 真偽値なら false, 文字列なら空文字, リストと辞書なら null を返す.
/// </summary>
public static class DictionaryUtil
{
	//=========================================================================
	//  値.
	//=========================================================================

	public static int GetInt(this IDictionary<string, object> dict, string key)
	{
		// In the default unchecked context, a long outside int range wraps, so 4294967297 becomes
		// 1.
		return (int)mfGetLong(dict, key);
	}

	public static uint GetUInt(this IDictionary<string, object> dict, string key)
	{
		// A negative value wraps, so -1 becomes 4294967295.
		return (uint)mfGetLong(dict, key);
	}

	public static long GetLong(this IDictionary<string, object> dict, string key)
	{
		return mfGetLong(dict, key);
	}

	public static ulong GetULong(this IDictionary<string, object> dict, string key)
	{
		return (ulong)mfGetLong(dict, key);
	}

	public static float GetFloat(this IDictionary<string, object> dict, string key)
	{
		return (float)mfGetDouble(dict, key);
	}

	public static double GetDouble(this IDictionary<string, object> dict, string key)
	{
		return mfGetDouble(dict, key);
	}

	public static bool GetBool(this IDictionary<string, object> dict, string key)
	{
		object value = mfGet(dict, key);
		if (value is bool)
		{
			return (bool)value;
		}
		if (value is string)
		{
			string s = (string)value;
			bool b;
			// bool.TryParse ignores case, so "TRUE" works. Other strings fall back to number
			// parsing, so "1" is true and "abc" is false.
			if (bool.TryParse(s, out b))
			{
				return b;
			}
			return mfGetDouble(dict, key) != 0.0;
		}
		// 数値は 0 以外を true とする.
		return value != null && mfGetDouble(dict, key) != 0.0;
	}

	public static string GetString(this IDictionary<string, object> dict, string key)
	{
		object value = mfGet(dict, key);
		if (value == null)
		{
			return string.Empty;
		}
		// Numbers are formatted with the invariant culture, so 1.5 stays "1.5" in any locale. A
		// bool is not IFormattable and gives "True".
		if (value is IFormattable)
		{
			return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
		}
		return value.ToString();
	}

	/// <summary>ミリ秒の Unix 時刻を UTC の DateTime にする.</summary>
	public static DateTime GetDateTimeAddMilliseconds(this IDictionary<string, object> dict, string key)
	{
		// A value of 0 gives the epoch itself, and 1500 adds 1.5 seconds. A missing key also gives
		// the epoch.
		return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(mfGetLong(dict, key));
	}

	//=========================================================================
	//  入れ物.
	//=========================================================================

	public static Dictionary<string, object> GetDictionary(this IDictionary<string, object> dict, string key)
	{
		// Any other value type, including a list, gives null.
		return mfGet(dict, key) as Dictionary<string, object>;
	}

	public static List<Dictionary<string, object>> GetListDictionary(this IDictionary<string, object> dict, string key)
	{
		System.Collections.IList list = mfGet(dict, key) as System.Collections.IList;
		if (list == null)
		{
			return null;
		}
		List<Dictionary<string, object>> result = new List<Dictionary<string, object>>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			// Elements that are not dictionaries become null entries, so the count and positions
			// are kept.
			result.Add(list[i] as Dictionary<string, object>);
		}
		return result;
	}

	public static List<string> GetListString(this IDictionary<string, object> dict, string key)
	{
		System.Collections.IList list = mfGet(dict, key) as System.Collections.IList;
		if (list == null)
		{
			return null;
		}
		List<string> result = new List<string>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			// Numbers become invariant strings, so 3 gives "3", and null elements stay null.
			result.Add(list[i] == null ? null : Convert.ToString(list[i], CultureInfo.InvariantCulture));
		}
		return result;
	}

	public static List<long> GetListLong(this IDictionary<string, object> dict, string key)
	{
		System.Collections.IList list = mfGet(dict, key) as System.Collections.IList;
		if (list == null)
		{
			return null;
		}
		List<long> result = new List<long>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			// Unreadable elements become 0 instead of being skipped.
			result.Add(mfToLong(list[i]));
		}
		return result;
	}

	public static List<int> GetListInt(this IDictionary<string, object> dict, string key)
	{
		System.Collections.IList list = mfGet(dict, key) as System.Collections.IList;
		if (list == null)
		{
			return null;
		}
		List<int> result = new List<int>(list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			// The element rules are the same, and each value is then narrowed to int.
			result.Add((int)mfToLong(list[i]));
		}
		return result;
	}

	//=========================================================================
	//  内部処理.
	//=========================================================================

	private static object mfGet(IDictionary<string, object> dict, string key)
	{
		object value;
		// A key stored with a null value also ends up as null.
		if (dict == null || key == null || !dict.TryGetValue(key, out value))
		{
			return null;
		}
		return value;
	}

	private static long mfGetLong(IDictionary<string, object> dict, string key)
	{
		return mfToLong(mfGet(dict, key));
	}

	private static double mfGetDouble(IDictionary<string, object> dict, string key)
	{
		object value = mfGet(dict, key);
		// A bool yields 0 here, so GetFloat on true gives 0.
		if (value == null || value is bool)
		{
			return 0.0;
		}
		if (value is string)
		{
			double d;
			// The Float style accepts "2.5" and "1e3"; anything unparseable gives 0.
			return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0.0;
		}
		if (value is IConvertible)
		{
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
		return 0.0;
	}

	private static long mfToLong(object value)
	{
		if (value == null || value is bool)
		{
			return 0;
		}
		// Exact long values are returned unchanged.
		if (value is long)
		{
			return (long)value;
		}
		if (value is double || value is float || value is decimal)
		{
			// 小数で届いた値は 0 方向へ切り捨てる.
			return (long)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}
		if (value is string)
		{
			string s = (string)value;
			long l;
			// Whole-number text is parsed first. Decimal text is then truncated, so "12.7" gives
			// 12 and "1e3" gives 1000.
			if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
			{
				return l;
			}
			double d;
			if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
			{
				return (long)d;
			}
			return 0;
		}
		if (value is IConvertible)
		{
			// Other numeric types such as int go through Convert.ToInt64, which throws
			// OverflowException for a ulong above long.MaxValue.
			return Convert.ToInt64(value, CultureInfo.InvariantCulture);
		}
		return 0;
	}
}
