/*
 * Fills the mission detail dialog for either a daily mission or an achievement. Awake writes the
 * fixed localized labels and caches the gauge template. SetDailyMissionData or SetAchievementData
 * then writes the description, the progress gauge and the reward rows. Rewards are spread over the
 * m_ContentList slots, one semicolon-separated segment per slot, and unused slots are hidden.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デイリーミッション詳細ダイアログのクラス
/// </summary>
public class cDailyMissionRewardInfoDialogCtrl : StandardDialogCtrl {
	/// <summary>
	/// ダイアログのタイトル
	/// </summary>
	[SerializeField, Header("ダイアログのタイトル")]
	private Text m_DialogTitle;

	/// <summary>
	/// ミッション説明用
	/// </summary>
	[SerializeField, Header("ミッション名")]
	private Text m_MissionTitle;

	/// <summary>
	/// 達成率表示
	/// </summary>
	[SerializeField, Header("達成率")]
	private Text m_AchievementRateText;

	/// <summary>
	/// ゲージ画像
	/// </summary>
	[SerializeField, Header("ゲージ画像")]
	private Image m_CompletionGaugeImage;

	/// <summary>
	/// ゲージ値表示
	/// </summary>
	[SerializeField, Header("ゲージ値")]
	private Text m_CompletionGaugeValueText;

	/// <summary>
	/// クリア報酬表示用
	/// </summary>
	[SerializeField, Header("クリア報酬")]
	private Text m_ClearText;

	/// <summary>
	/// 報酬コンテンツ一覧
	/// </summary>
	[SerializeField, Header("報酬コンテンツ一覧")]
	private cDailyMissionRewardInfoContentCtrl[] m_ContentList = new cDailyMissionRewardInfoContentCtrl[6];

	/// <summary>
	/// グレー背景
	/// </summary>
	[SerializeField, Header("グレー背景")]
	private RectTransform m_ModalBGRectTransform;

	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// Format template that SetMissionGauge fills with the shown progress and the target. It is
	/// loaded in Awake, so the gauge text relies on Awake having run first.
	/// </summary>
	private string m_GaugeValueText = string.Empty;

	/// <summary>
	/// ダイアログの初期化処理
	/// </summary>
	protected override void Awake()
    {
        base.Awake();
        m_DialogTitle.text = text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_INFO_DIALOG_TITLE");
        m_AchievementRateText.text = text_mast_Proxy.Get_string("DAILY_MISSION_ACHIEVEMENT_RATE");
        m_ClearText.text = text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_INFO_DIALOG_CLEAR");
		m_GaugeValueText = text_mast_Proxy.Get_string("DAILY_MISSION_REWARD_INFO_DIALOG_GAUGE");
	}

	/// <summary>
	/// ミッション進捗設定
	/// </summary>
	/// <param name="_clearTimes">クリアしている個数</param>
	/// <param name="_targetTimes">目標個数</param>
	private void SetMissionGauge(int _clearTimes, int _targetTimes)
	{
		// If either UI reference is missing, the whole gauge is skipped and its fill and text stay
		// as they were.
		if (m_CompletionGaugeImage == null || m_CompletionGaugeValueText == null)
		{
			return;
		}

		// The integer counts are cast to float before dividing, so 3 of 5 gives 0.6 rather than 0.
		// Image.fillAmount clamps to the range 0 to 1, so 7 of 5 stores 1.
		m_CompletionGaugeImage.fillAmount = (float)_clearTimes / _targetTimes;
		bool has_cleared = m_CompletionGaugeImage.fillAmount >= 1.0f;
		// Once the stored fill reaches 1, the shown progress is capped at the target, so 7 of 5
		// displays the target as both numbers.
		m_CompletionGaugeValueText.text = string.Format(m_GaugeValueText, has_cleared ? _targetTimes : _clearTimes, _targetTimes);
	}

	/// <summary>
	/// ミッションの報酬を記述
	/// </summary>
	/// <param name="rewardBase">報酬情報</param>
	/// <param name="rewardInfo">報酬情報文字列</param>
    private void SetMissionReward(RewardBase rewardBase, string rewardInfo)
    {
        // 報酬情報;報酬情報;…（末尾が個数）
        string[] rewardInfoSplit = rewardInfo.Split(';');
		// Segments fill the slots in order, and any segments beyond the slot count are ignored.
		int split_length = rewardInfoSplit.Length;

		// 最大数まで処理
		for (int i = 0; i < m_ContentList.Length; i++)
		{
			if (i >= split_length)
			{
				// For example, two segments with six slots hide slots 2 through 5.
				m_ContentList[i].gameObject.SetActive(false);
			}
			else
			{
				string[] rewardInfoSplitChild = rewardInfoSplit[i].Split(':');
				if (rewardInfoSplitChild == null || rewardInfoSplitChild.Length <= 1)
				{
					// A segment with no ':' is logged and skipped, and that slot's active state is
					// left unchanged.
					m_BaseDebug.LogErrorFormat("rewardInfoSplitが異常値です {0}", rewardInfoSplit[i]);
					continue;
				}
				// Only the last field, the count, is read from each segment; every shown row gets
				// the same rewardBase.
				string rewardCount = rewardInfoSplitChild[rewardInfoSplitChild.Length - 1];

				m_ContentList[i].Set(rewardBase, rewardCount);
				m_ContentList[i].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// ミッションの報酬を記述
	/// </summary>
	private void SetMissionReward(string rewardInfo)
	{
		// 報酬情報;報酬情報;…
		string[] rewardInfoSplit = rewardInfo.Split(';');
		int split_length = rewardInfoSplit.Length;

		// 最大数まで処理
		for (int i = 0; i < m_ContentList.Length; i++)
		{
			if (i >= split_length)
			{
				m_ContentList[i].gameObject.SetActive(false);
			}
			else
			{
				// Each whole segment goes to the content's string overload, which reads the type,
				// ID and count itself.
				m_ContentList[i].Set(rewardInfoSplit[i]);
				m_ContentList[i].gameObject.SetActive(true);
			}
		}
	}

	public void SetDailyMissionData(DailyMissionVO dailyMissionVO)
	{
		// The master record supplies the description and the reward string; the progress numbers
		// come from the player's mission VO.
		daily_mission_mast_VO daily_mission_mast_vo = daily_mission_mast_proxy.Get_Daily_Mission_VO_From_ID(dailyMissionVO.daily_mission_id);

		// ミッションダイアログの記述
		m_MissionTitle.text = daily_mission_mast_vo.complete_cinditon;   // ミッション説明文章

		// ミッションゲージの設定
		SetMissionGauge(dailyMissionVO.clear_times, dailyMissionVO.target_times);

		// ミッション報酬の設定
		SetMissionReward(dailyMissionVO.daily_mission_reward, daily_mission_mast_vo.clear_item_info);
	}

	public void SetAchievementData(AchievementVO achievementVO)
	{
		// Achievements use the string-only reward path, so each incentive segment carries its own
		// type and ID.
		achievement_mast_VO achievement_mast_vo = achievement_mast_proxy.GetById(achievementVO.achievement_id);

		// 実績ダイアログの記述
		m_MissionTitle.text = achievement_mast_vo.desc;   // ミッション説明文章

		// ミッションゲージの設定
		SetMissionGauge(achievementVO.current_times, achievementVO.times);

		// ミッション報酬の設定
		SetMissionReward(achievementVO.incentive);
	}

	/// <summary>
	/// ダイアログを開く時の初期化処理
	/// </summary>
	public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// ダイアログを閉じる時の初期化処理
    /// </summary>
    public override void Close()
    {
        base.Close();
    }
}
