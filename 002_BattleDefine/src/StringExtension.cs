/*
 * String helpers and display formatting for numbers. The per-stat ToString methods all go through
 * mfFormat, which chooses digit grouping and a unit suffix, and for the Dst variants adds a
 * leading plus on positive values.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 文字列と画面に出す数値の書式.
/// </summary>
public static class StringExtension
{
	//=========================================================================
	//  文字列.
	//=========================================================================

	/// <summary>
	/// null, 空文字, またはマスターが空値として持つ文字列 "null" なら true.
	/// </summary>
	public static bool IsNullOrNullStringOrEmpty(this string str)
	{
		// The comparison is case-sensitive: "NULL" is not treated as empty.
		return string.IsNullOrEmpty(str) || str == "null";
	}

	/// <summary>
	/// マスターやサーバーの文字列にある "\n" (バックスラッシュと n の 2 文字) を改行にする.
	/// </summary>
	public static string ToCorrectLine(this string str)
	{
		if (str == null)
		{
			return null;
		}
		// Example: the four characters a, backslash, n, b become a, newline, b.
		return str.Replace("\\n", "\n");
	}

	/// <summary>
	/// 色コード ("#RRGGBB" / "#RRGGBBAA", # は無くてもよい) を色にする. 読めなければ白.
	/// </summary>
	public static Color ToColor(this string code)
	{
		string hex = code == null ? string.Empty : code.TrimStart('#');
		uint value;
		// Length is checked before parsing, so any other length or non-hex text returns white.
		if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
		{
			return Color.white;
		}
		if (hex.Length == 6)
		{
			// A six-digit code is shifted left and given full alpha: 0xFF8000 becomes 0xFF8000FF.
			value = (value << 8) | 0xFFu;
		}
		// Bytes are taken from the top down: red from bits 24 to 31, green, blue, then alpha from
		// the lowest byte.
		return new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
	}

	//=========================================================================
	//  パラメータ表示. isGroup で 3 桁区切り, isUnit で単位を付ける.
	//=========================================================================

	public static string ToStringParam(this int value, bool isGroup = false, bool isUnit = false)
	{
		return mfFormat(value, isGroup, string.Empty, false);
	}

	public static string ToStringParamDst(this int value)
	{
		return mfFormat(value, true, string.Empty, true);
	}

	/// <summary>運 (%).</summary>
	public static string ToStringLuck(this int value, bool isGroup = false, bool isUnit = false)
	{
		return mfFormat(value, isGroup, isUnit ? PERCENT : string.Empty, false);
	}

	public static string ToStringLuckDst(this int value)
	{
		return mfFormat(value, true, PERCENT, true);
	}

	/// <summary>キャラの技 (%).</summary>
	public static string ToStringCharTech(this int value, bool isGroup = false, bool isUnit = false)
	{
		return mfFormat(value, isGroup, isUnit ? PERCENT : string.Empty, false);
	}

	public static string ToStringCharTechDst(this int value)
	{
		return mfFormat(value, true, PERCENT, true);
	}

	/// <summary>装備の技 (%).</summary>
	public static string ToStringAcceTech(this int value, bool isGroup = false, bool isUnit = false)
	{
		return mfFormat(value, isGroup, isUnit ? PERCENT : string.Empty, false);
	}

	public static string ToStringAcceTechDst(this int value)
	{
		return mfFormat(value, true, PERCENT, true);
	}

	/// <summary>秒数. 小数第 1 位まで.</summary>
	public static string ToStringSecondParam(this float value, bool isUnit)
	{
		// Example: 2.0 gives "2" and 1.5 gives "1.5"; the invariant culture always uses a dot.
		string str = value.ToString("0.#", CultureInfo.InvariantCulture);
		return isUnit ? str + SECOND : str;
	}

	//=========================================================================
	//  内部処理.
	//=========================================================================

	private const string PERCENT = "%";
	private const string SECOND = "s";

	private static string mfFormat(int value, bool isGroup, string unit, bool isSign)
	{
		// Example: 12345 gives "12,345" with grouping and "12345" without; the invariant culture
		// keeps the comma separator on every locale.
		string str = value.ToString(isGroup ? "#,0" : "0", CultureInfo.InvariantCulture);
		// Only positives get "+": zero stays "0" and negatives keep their own minus. Example:
		// ToStringLuckDst(25) gives "+25%".
		if (isSign && value > 0)
		{
			str = "+" + str;
		}
		return str + unit;
	}
}
