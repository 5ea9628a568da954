/// <summary>
/// 補間.
/// </summary>
public static class LerpUtil
{
	/// <summary>
	/// from から to へ ratio (0 ～ 1 に収める) の割合だけ進んだ値. 端数は切り捨て.
	/// </summary>
	public static long Lerp(float ratio, long from, long to)
	{
		if (ratio <= 0f)
		{
			return from;
		}
		if (ratio >= 1f)
		{
			return to;
		}
		return from + (long)((to - from) * (double)ratio);
	}
}
