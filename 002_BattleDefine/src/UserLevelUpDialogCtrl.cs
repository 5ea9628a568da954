/*
 * Fills a level-up dialog from the quest reward response held in SVO: rank before and after,
 * milestone analytics events, localized texts and an optional line for the added frame count.
 * Setup reads only SVO.m_QuestRegisterResponseVO, so that response must be stored before Setup
 * runs. Open and Close wrap the base dialog's behaviour by starting and stopping a sound effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class UserLevelUpDialogCtrl : StandardDialogCtrl
{
	#region Show Parameter
	[SerializeField]
	private Text m_RankBeforeText;
	[SerializeField]
	private Text m_RankAfterText;
	[SerializeField]
	private Text m_ActRecoverText;
	[SerializeField]
	private Text m_IncreaseRequestBoxText;
	[SerializeField]
	private Text m_UserLvText;
	[SerializeField]
	private RectTransform m_BottomGradation;
	#endregion

	#region Get/Set Parameter
	/// <summary>
	/// アイテムの演出が終了したかどうか.
	/// スキップしたらtrueにする
	/// </summary>
	/// <value><c>true</c> if m_IsFinishedItemAnimation; otherwise, <c>false</c>.</value>
	public bool m_IsFinishedItemAnimation { get; private set; }
	#endregion

	#region Publicメソッド
	/// <summary> 初期化 </summary>
	public void Setup()
	{
		// クエスト報酬取得APIのレスポンス
		QuestRegisterResponseVO vo = SVO.m_QuestRegisterResponseVO;

		// ユーザーレベル表示変更前
		m_RankBeforeText.text = "" + vo.rank_before;

		// ユーザーレベル表示変更後
		m_RankAfterText.text = "" + vo.rank_after;

		//プレイヤーレベルアップをログに登録
		Dictionary<string, string> eventValue = new Dictionary<string, string>();
		// A milestone fires only when the rank goes from below N to N or more, so a jump from 4 to
		// 11 logs 5 and 10 but not 2; each event goes to all three analytics libraries, and the
		// same empty eventValue dictionary is passed to every call.
		if (vo.rank_before < 2 && vo.rank_after >= 2) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(2);
			AppsFlyer.trackRichEvent ("Level_2_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_2_Achieved");
		}
		if (vo.rank_before < 5 && vo.rank_after >= 5) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(5);
			AppsFlyer.trackRichEvent ("Level_5_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_5_Achieved");
		}
		if (vo.rank_before < 10 && vo.rank_after >= 10) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(10);
			AppsFlyer.trackRichEvent ("Level_10_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_10_Achieved");
		}
		if (vo.rank_before < 15 && vo.rank_after >= 15) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(15);
			AppsFlyer.trackRichEvent ("Level_15_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_15_Achieved");
		}
		if (vo.rank_before < 20 && vo.rank_after >= 20) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(20);
			AppsFlyer.trackRichEvent ("Level_20_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_20_Achieved");
		}
		if (vo.rank_before < 30 && vo.rank_after >= 30) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(30);
			AppsFlyer.trackRichEvent ("Level_30_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_30_Achieved");
		}
		if (vo.rank_before < 40 && vo.rank_after >= 40) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(40);
			AppsFlyer.trackRichEvent ("Level_40_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_40_Achieved");
		}
		if (vo.rank_before < 50 && vo.rank_after >= 50) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(50);
			AppsFlyer.trackRichEvent ("Level_50_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_50_Achieved");
		}
		if (vo.rank_before < 60 && vo.rank_after >= 60) {
			AdBrixRmAOS.AdBrixRm.gameLevelAchieved(60);
			AppsFlyer.trackRichEvent ("Level_60_Achieved", eventValue);
			Firebase.Analytics.FirebaseAnalytics.LogEvent ("Level_60_Achieved");
		}

		// Localized texts; the frame-increase text is overwritten below with a formatted count
		// when the count changed.
		m_UserLvText.text = text_mast_Proxy.Get_string("PLAYER_LEVEL");
		m_ActRecoverText.text = text_mast_Proxy.Get_string("QUEST_RESULT_USER_LEVEL_UP_INFO_1");
		m_IncreaseRequestBoxText.text = text_mast_Proxy.Get_string("QUEST_RESULT_USER_LEVEL_UP_INFO_2");

		// 枠
		m_ActRecoverText.rectTransform.anchoredPosition = Vector2.zero;
		m_IncreaseRequestBoxText.rectTransform.anchoredPosition = Vector2.zero;;

		// 枠数増加の表示
		int frameNumTemp = SVO.m_QuestRegisterResponseVO.max_salvage_cnt_after - SVO.m_QuestRegisterResponseVO.max_salvage_cnt_before;
		// Any nonzero difference counts; for example, before 3 and after 4 give 1, and the line is
		// shown.
		bool isIncreaseFrameNum = (frameNumTemp != 0);

		// 枠数.
		if (isIncreaseFrameNum)
		{
			// 枠i
			m_ActRecoverText.rectTransform.anchoredPosition = new Vector2(0, 25);
			// With two lines, they are placed 25 above and below centre; with no increase both
			// stay at zero and the second line is hidden below.
			m_IncreaseRequestBoxText.rectTransform.anchoredPosition = new Vector2(0, -25);

			// 増加枠数.
			m_IncreaseRequestBoxText.text = string.Format(text_mast_Proxy.Get_string("QUEST_RESULT_USER_LEVEL_UP_INFO_2"), frameNumTemp);
		}

		// オブジェクトのアクティブを制御.
		m_IncreaseRequestBoxText.gameObject.SetActive(isIncreaseFrameNum);
	}

	/// <summary> オープン </summary>
	public override void Open()
	{
		// SE再生
		SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_QuestResultUserLevelUp, 1f, 1f);

		// The sound starts before base.Open runs.
		base.Open();
	}

	/// <summary> クローズ </summary>
	public override void Close()
	{
		// SE停止
		SA.m_SoundManagerCtrl.StopSE("se036");

		// The sound is stopped by its id before the base dialog closes.
		base.Close();
	}
	#endregion
}
