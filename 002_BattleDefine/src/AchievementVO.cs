/*
 * Holds one achievement's progress, read from a string-keyed dictionary. The normal constructor
 * marks it as ACHIEVEMENT, and InstanceAward re-marks the same data as AWARD. After construction
 * only the receive time can change, through UpdateIncentiveReceiveDt. That change is what moves an
 * entry out of AchievementListVO's count of unreceived rewards.
 */
using System.Collections.Generic;

/// <summary>
/// アチーブメント1件の達成状況。称号のアチーブメントはInstanceAwardで作る。
/// 日時は0なら未達成・未受け取り。
/// </summary>
public class AchievementVO
{
	/// <summary>
	/// 種類(アイコンの並び順)
	/// </summary>
	public enum ACHIEVEMENT_TYPE
	{
		ACHIEVEMENT = 0,
		AWARD,
	}

	// 空の行用
	public AchievementVO()
	{
		// Only the two strings are set, so counts and times stay 0 and the type stays ACHIEVEMENT,
		// whose value is 0.
		achievement_id = string.Empty;
		incentive = string.Empty;
	}

	public AchievementVO(Dictionary<string, object> a_dictionary)
	{
		achievement_id = DictionaryUtil.GetString(a_dictionary, "achievement_id");
		current_times = DictionaryUtil.GetInt(a_dictionary, "current_times");
		times = DictionaryUtil.GetInt(a_dictionary, "times");
		incentive = DictionaryUtil.GetString(a_dictionary, "incentive");
		achievement_dt = DictionaryUtil.GetLong(a_dictionary, "achievement_dt");
		incentive_receive_dt = DictionaryUtil.GetLong(a_dictionary, "incentive_receive_dt");
		AchievementType = ACHIEVEMENT_TYPE.ACHIEVEMENT;
	}

	/// <summary>
	/// 称号のアチーブメントを作る
	/// </summary>
	public static AchievementVO InstanceAward(Dictionary<string, object> a_dictionary)
	{
		AchievementVO vo = new AchievementVO(a_dictionary);
		// Reuses the dictionary constructor, so an award entry reads exactly the same keys and
		// only the type differs.
		vo.AchievementType = ACHIEVEMENT_TYPE.AWARD;
		return vo;
	}

	public string achievement_id { get; private set; }
	public ACHIEVEMENT_TYPE AchievementType { get; private set; }
	public int current_times { get; private set; }		// 現在の回数
	public int times { get; private set; }				// 達成に必要な回数
	public string incentive { get; private set; }		// 報酬 "種類:ID:個数;..."
	public long achievement_dt { get; private set; }		// 達成日時
	public long incentive_receive_dt { get; private set; }	// 報酬受け取り日時

	/// <summary>
	/// Google Playの実績の番号(1から)。マスターに無い時は0。
	/// </summary>
	public int gpgs_type
	{
		get
		{
			// Looked up on every read. An id that is not in the master gives 0.
			achievement_mast_VO mast = achievement_mast_proxy.GetById(achievement_id);
			return mast == null ? 0 : mast.gpgs_type;
		}
	}

	/// <summary>
	/// 同じカテゴリの次のレベルのアチーブメント(受け取り後に表示する)
	/// </summary>
	public AchievementVO next_achievement_vo { get; set; }

	/// <summary>
	/// 受け取った日時を入れる
	/// </summary>
	public void UpdateIncentiveReceiveDt(long a_receive_dt)
	{
		// A nonzero time marks the reward as received, and AchievementListVO.GetClearedCount then
		// stops counting this entry.
		incentive_receive_dt = a_receive_dt;
	}
}
