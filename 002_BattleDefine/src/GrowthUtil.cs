using System.Collections.Generic;

/// <summary>
/// 成長テーブル (growth_mast) によるレベルごとの値.
/// </summary>
public static class GrowthUtil
{
	/// <summary>
	/// growthId の成長テーブルで level の値を求める.
	/// テーブルの最後の行の rate を 最大値 (max) として, default から max までを rate の割合で補間する.
	/// level の行が無ければその手前の行を使い, 最初の行より前なら default.
	/// テーブルが無ければ default. 端数は切り捨て.
	/// </summary>
	public static int CalcParamByGrowthId(int defaultValue, int maxValue, string growthId, int level)
	{
		List<growth_mast_VO> table = growth_mast_Proxy.GetGrowthTable(growthId);
		if (table == null || table.Count == 0)
		{
			return defaultValue;
		}

		int rateMax = table[table.Count - 1].rate_guard;
		if (rateMax == 0)
		{
			return defaultValue;
		}

		// テーブルはレベルの昇順.
		int rate = 0;
		for (int i = 0; i < table.Count; i++)
		{
			if (table[i].level > level)
			{
				break;
			}
			rate = table[i].rate_guard;
		}

		return defaultValue + (int)((long)(maxValue - defaultValue) * rate / rateMax);
	}
}
