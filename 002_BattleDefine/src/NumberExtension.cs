/*
 * Formats counts so they never show more than a given number of digits, clamping larger values.
 * The int overload only widens to long and forwards.
 */
using System.Globalization;

/// <summary>
/// 所持数などの数値表示.
/// </summary>
public static class NumberExtension
{
	/// <summary>
	/// digit 桁で表せる最大値 (5 桁なら 99999) を上限として表示する.
	/// </summary>
	public static string ToStringNumberDigit(this long value, int digit)
	{
		long max = 1;
		// The loop stops before max overflows long. Digit 3 gives max 1000, so 1234 shows "999".
		// Digit 0 or less leaves max at 1, so any positive value shows "0".
		for (int i = 0; i < digit && max < long.MaxValue / 10; i++)
		{
			max *= 10;
		}
		if (value > max - 1)
		{
			value = max - 1;
		}
		// The invariant culture keeps the output the same on every device locale.
		return value.ToString(CultureInfo.InvariantCulture);
	}

	public static string ToStringNumberDigit(this int value, int digit)
	{
		return ToStringNumberDigit((long)value, digit);
	}
}
