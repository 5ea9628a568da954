/*
 * Record window on the user info screen. SetUp copies each counter from the record object into its
 * matching Text, one field per statistic, and keeps no other state. Every call overwrites all the
 * texts, so the same window can be reused for different records without clearing it first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ユーザー情報の戦績ウィンドウ. 戦績の各数値をテキストに出す.
/// </summary>
public class UserInfoPageRecordWindow : MonoBehaviour
{
	/// <summary>
	/// Each of these references is written unconditionally by SetUp, so every one must be assigned
	/// on the prefab.
	/// </summary>
	[SerializeField, Header("プレイ日数")] private Text m_PlayDays = null;
	[SerializeField, Header("最大連続ログイン日数")] private Text m_MaxContinuousLoginDays = null;
	[SerializeField, Header("通常クエストクリア数")] private Text m_BattleClearCntNormal = null;
	[SerializeField, Header("イベントクエストクリア数")] private Text m_BattleClearCntEvent = null;
	[SerializeField, Header("共闘主催数")] private Text m_CoopOwnerCnt = null;
	[SerializeField, Header("共闘参加数")] private Text m_CoopPlayCnt = null;
	[SerializeField, Header("救援数")] private Text m_BattleHelpCnt = null;
	[SerializeField, Header("依頼達成数")] private Text m_RequestClearCnt = null;
	[SerializeField, Header("キャラ総レベル")] private Text m_CharaTotalLevel = null;
	[SerializeField, Header("キャラ総親密度")] private Text m_CharaTotalTrustLevel = null;
	[SerializeField, Header("贈り物の数")] private Text m_GiftCnt = null;
	[SerializeField, Header("お返しの数")] private Text m_GiftReturnCnt = null;
	[SerializeField, Header("磨いた数")] private Text m_BurnishCnt = null;
	[SerializeField, Header("スキル強化数")] private Text m_SkillPowerupCnt = null;
	[SerializeField, Header("スキル限界突破数")] private Text m_SkillLimitoverCnt = null;
	[SerializeField, Header("装備強化数")] private Text m_EquipPowerupCnt = null;
	[SerializeField, Header("装備限界突破数")] private Text m_EquipLimitoverCnt = null;
	[SerializeField, Header("キャラ所持数")] private Text m_CharaCnt = null;
	[SerializeField, Header("スキル所持数")] private Text m_SkillTotalNum = null;
	[SerializeField, Header("装備所持数")] private Text m_EquipTotalNum = null;
	[SerializeField, Header("秘話開放数")] private Text m_CharaStoryOpenCnt = null;

	/// <summary>
	/// 戦績を表示する
	/// </summary>
	/// <param name="a_MemberRecordVO">戦績情報</param>
	public void SetUp(MemberRecordVO a_MemberRecordVO)
	{
		// Values use their default ToString, so they appear as plain digits with no grouping
		// separators or padding.
		m_PlayDays.text = a_MemberRecordVO.play_days.ToString();
		m_MaxContinuousLoginDays.text = a_MemberRecordVO.max_continuous_login_days.ToString();
		m_BattleClearCntNormal.text = a_MemberRecordVO.battle_clear_cnt_normal.ToString();
		m_BattleClearCntEvent.text = a_MemberRecordVO.battle_clear_cnt_event.ToString();
		m_CoopOwnerCnt.text = a_MemberRecordVO.coop_owner_cnt.ToString();
		m_CoopPlayCnt.text = a_MemberRecordVO.coop_play_cnt.ToString();
		m_BattleHelpCnt.text = a_MemberRecordVO.battle_help_cnt.ToString();
		m_RequestClearCnt.text = a_MemberRecordVO.request_clear_cnt.ToString();
		m_CharaTotalLevel.text = a_MemberRecordVO.chara_total_level.ToString();
		m_CharaTotalTrustLevel.text = a_MemberRecordVO.chara_total_trust_level.ToString();
		m_GiftCnt.text = a_MemberRecordVO.gift_cnt.ToString();
		m_GiftReturnCnt.text = a_MemberRecordVO.gift_return_cnt.ToString();
		m_BurnishCnt.text = a_MemberRecordVO.burnish_cnt.ToString();
		m_SkillPowerupCnt.text = a_MemberRecordVO.skill_powerup_cnt.ToString();
		m_SkillLimitoverCnt.text = a_MemberRecordVO.skill_limitover_cnt.ToString();
		m_EquipPowerupCnt.text = a_MemberRecordVO.equip_powerup_cnt.ToString();
		m_EquipLimitoverCnt.text = a_MemberRecordVO.equip_limitover_cnt.ToString();
		m_CharaCnt.text = a_MemberRecordVO.chara_cnt.ToString();
		m_SkillTotalNum.text = a_MemberRecordVO.skill_total_num.ToString();
		m_EquipTotalNum.text = a_MemberRecordVO.equip_total_num.ToString();
		m_CharaStoryOpenCnt.text = a_MemberRecordVO.chara_story_open_cnt.ToString();
	}
}
