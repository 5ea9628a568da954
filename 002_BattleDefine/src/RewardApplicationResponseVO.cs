/*
 * Reads the after-collection coin totals from a server response dictionary. Each total is left
 * null when its key is absent or when the response itself is null.
 */
using System.Collections.Generic;

/// <summary>
/// 報酬を受け取った後の通貨の値。答えに無い通貨はnull。
/// </summary>
public class RewardApplicationResponseVO
{
	public RewardApplicationResponseVO(Dictionary<string, object> a_response)
	{
		gold_coin = GetAfter(a_response, "gold_coin_after");
		silver_coin = GetAfter(a_response, "silver_coin_after");
		copper_coin = GetAfter(a_response, "copper_coin_after");
	}

	public int? gold_coin { get; private set; }
	public int? silver_coin { get; private set; }
	public long? copper_coin { get; private set; }

	private static int? GetAfter(Dictionary<string, object> a_response, string a_key)
	{
		if (a_response == null || !a_response.ContainsKey(a_key)) { return null; }
		return DictionaryUtil.GetInt(a_response, a_key);
	}
}
