/*
 * Decides whether the player may take on a co-op quest and, when not, shows a dialog with the
 * reason. SetParam must be called first to store the event window, the required level and the two
 * messages. Until then both times are zero, so IsInPeriod is false and the check fails. IsInPeriod
 * reads the current time on every access, so CanPlayCoopQuest and ShowDialog each judge against
 * the moment they run.
 */
using System;

/// <summary>
/// 共闘任務に挑戦できるかの判定
/// 開催期間中で、プレイヤーレベルが挑戦できるレベル以上なら挑戦できる。
/// </summary>
public class QuestOpenCoopCheckCtrl
{
	private long	m_FromTime = 0;					// 開催開始（Unix時間）
	private long	m_ToTime = 0;					// 開催終了（Unix時間）
	private int		m_ChallengeableLevel = 0;		// 挑戦できるプレイヤーレベル
	private string	m_SentenceForExpiration = string.Empty;	// 期間外の文言
	private string	m_LevelLimitMessage = string.Empty;		// レベル不足の文言

	/// <summary>
	/// 開催期間中か
	/// </summary>
	private bool IsInPeriod
	{
		get
		{
			long now = TimeUtil.GetNowUnixTimeStamp();
			// The window is half-open: a time equal to m_ToTime already counts as outside the
			// period.
			return m_FromTime <= now && now < m_ToTime;
		}
	}

	/// <summary>
	/// 共闘任務に挑戦できるか
	/// </summary>
	public bool CanPlayCoopQuest
	{
		get { return IsInPeriod && SVO.user_data.rank >= m_ChallengeableLevel; }
	}

	/// <summary>
	/// 判定に使う値の設定
	/// </summary>
	public void SetParam(long a_FromTime, long a_ToTime, int a_ChallengeableLevel, string a_SentenceForExpiration, string a_LevelLimitMessage)
	{
		m_FromTime = a_FromTime;
		m_ToTime = a_ToTime;
		m_ChallengeableLevel = a_ChallengeableLevel;
		m_SentenceForExpiration = a_SentenceForExpiration;
		m_LevelLimitMessage = a_LevelLimitMessage;
	}

	/// <summary>
	/// 挑戦できない理由のダイアログを出す
	/// </summary>
	public void ShowDialog(Action a_OnClose)
	{
		// Inside the period, the only reason left to fail is the level, so the level message is
		// shown. Outside it, the expiration text is shown even if the level is also too low.
		string message = IsInPeriod ? m_LevelLimitMessage : m_SentenceForExpiration;
		SA.m_CommonDialogCtrl.OpenRq(
			CommonDialogCtrl.TYPE_SMALL,
			string.Empty,
			message,
			false, string.Empty, null,
			false, string.Empty, null,
			true, text_mast_Proxy.Get_string("TEXT_CLOSE"), a_OnClose);
	}
}
