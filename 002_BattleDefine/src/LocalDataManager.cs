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
		string saved = PlayerPrefs.GetString(OutGameConst.key_GotRewardListDatas, string.Empty);
		string[] ids = saved.Split(SEPARATOR);
		if (System.Array.IndexOf(ids, a_RewardId) >= 0)
		{
			return;
		}
		PlayerPrefs.SetString(OutGameConst.key_GotRewardListDatas, string.IsNullOrEmpty(saved) ? a_RewardId : saved + SEPARATOR + a_RewardId);
		PlayerPrefs.Save();
	}
}
