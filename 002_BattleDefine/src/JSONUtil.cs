using System.Collections;
using System.Collections.Generic;

/// <summary>
/// JSON の読み書き. 読むとオブジェクトは Hashtable, 配列は ArrayList になる.
/// </summary>
public static class JSONUtil
{
	/// <summary>JSON 文字列を読む. 読めなければ null.</summary>
	public static object Parse(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		return mfConvert(MiniJSON.Json.Deserialize(json));
	}

	/// <summary>Hashtable, ArrayList, List, Dictionary, 文字列, 数値, 真偽値を JSON 文字列にする.</summary>
	public static string Stringify(object obj)
	{
		return MiniJSON.Json.Serialize(obj);
	}

	private static object mfConvert(object value)
	{
		IDictionary<string, object> dict = value as IDictionary<string, object>;
		if (dict != null)
		{
			Hashtable table = new Hashtable();
			foreach (KeyValuePair<string, object> pair in dict)
			{
				table[pair.Key] = mfConvert(pair.Value);
			}
			return table;
		}
		IList list = value as IList;
		if (list != null && !(value is string))
		{
			ArrayList array = new ArrayList();
			foreach (object item in list)
			{
				array.Add(mfConvert(item));
			}
			return array;
		}
		return value;
	}
}
