// Stand-in for MiniJSON.Json (MiniJSON): JSON text to Dictionary<string,object>, List<object>, long, double, string, bool, null and back, through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		// Invalid JSON gives null, as MiniJSON does.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, s_options))
				{
					return ToObject(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					// Unlike MiniJSON, which parses any number without a dot as a long, here a
					// number with an exponent, or one past long's range, gives a double.
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out long l)) return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null) { sb.Append("null"); return; }
			switch (value)
			{
				case string s: WriteString(sb, s); return;
				case bool b: sb.Append(b ? "true" : "false"); return;
				case char c: WriteString(sb, c.ToString()); return;
				case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
				case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
				// A decimal is written as it is here, while MiniJSON converts it to a double and
				// writes that with "R".
				case decimal m: sb.Append(m.ToString(CultureInfo.InvariantCulture)); return;
				case IDictionary dict:
					sb.Append('{');
					bool firstKey = true;
					foreach (DictionaryEntry entry in dict)
					{
						if (!firstKey) sb.Append(',');
						WriteString(sb, entry.Key.ToString());
						sb.Append(':');
						Write(sb, entry.Value);
						firstKey = false;
					}
					sb.Append('}');
					return;
				case IList list:
					sb.Append('[');
					bool firstItem = true;
					foreach (object item in list)
					{
						if (!firstItem) sb.Append(',');
						Write(sb, item);
						firstItem = false;
					}
					sb.Append(']');
					return;
			}
			if (value is Enum) { WriteString(sb, value.ToString()); return; }
			if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong)
			{
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				return;
			}
			WriteString(sb, value.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						// Printable ASCII as it is, everything else as \uXXXX, as MiniJSON writes.
						if (c >= ' ' && c <= '~') sb.Append(c);
						else sb.Append("\\u").Append(((int)c).ToString("x4"));
						break;
				}
			}
			sb.Append('"');
		}
	}
}
