/*
 * Keeps the received reward ids as one comma-joined string in PlayerPrefs. Saving checks
 * membership first, so each id is appended at most once.
 */
using UnityEngine;

/// <summary>
/// 端末に保存するデータの管理
/// </summary>
public static class LocalDataManager
{
	/// <summary>区切り文字</summary>
	private const char SEPARATOR = ',';

	/// <summary>
	/// 入手済み報酬のリストに報酬IDを追加して保存（既にあれば何もしない）
	/// </summary>
	public static void SaveGotUserRewardList(string a_RewardId)
	{
		if (IsGotUserReward(a_RewardId))
		{
			return;
		}
		string saved = PlayerPrefs.GetString(OutGameConst.key_GotRewardListDatas, string.Empty);
		// The first id is stored without a leading comma, for example "a", and later ids are
		// appended as in "a,b".
		PlayerPrefs.SetString(OutGameConst.key_GotRewardListDatas, string.IsNullOrEmpty(saved) ? a_RewardId : saved + SEPARATOR + a_RewardId);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 入手済み報酬のリストに報酬IDがあるか
	/// </summary>
	public static bool IsGotUserReward(string a_RewardId)
	{
		string saved = PlayerPrefs.GetString(OutGameConst.key_GotRewardListDatas, string.Empty);
		// Ids are matched as whole elements after the split, so "12" is not found in "112,5".
		return System.Array.IndexOf(saved.Split(SEPARATOR), a_RewardId) >= 0;
	}
}
