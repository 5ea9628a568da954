/*
 * Shows one chapter banner in a chapter list. SetVO stores the index, chapter data and list mode
 * that the click and reset callbacks read later, so it must run before either callback is set or
 * fired. Lock and unlock switch the overlay and the button together. UnlockAnimPlay fires the
 * unlock trigger, waits a fixed time, then unlocks.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストの章の選択バナー
/// </summary>
public class QuestChapterCtrl : MonoBehaviour
{
	/// <summary>解放演出の時間（秒）</summary>
	private const float UNLOCK_ANIM_TIME = 1.0f;

	[SerializeField] private ButtonCtrl			m_ChapterButton = null;			// 章のボタン
	[SerializeField] private Image				m_BannerImage = null;			// 章のバナー
	[SerializeField] private Text				m_ChapterNameText = null;		// 章の名前
	[SerializeField] private Text				m_ClearRateText = null;			// 制圧率
	[SerializeField] private GameObject			m_SuppressionTextObject = null;		// 制圧率の表示
	[SerializeField] private GameObject			m_AllSuppressionTextObject = null;	// 全て制圧した表示
	[SerializeField] private GameObject			m_LockObject = null;			// 未解放の表示
	[SerializeField] private ButtonCtrl			m_ResetButton = null;			// リセットボタン
	[SerializeField] private Animator			m_Animator = null;				// 解放演出
	[SerializeField] private SlideContentCtrl	m_SlideContentCtrl = null;		// スライド演出

	private int			m_Index = 0;
	private QuestListVO	m_QuestListVO = null;
	/// <summary>
	/// Compared with QuestChapterListCtrl.LIST_MODE.COLLECTION to decide whether the reset button
	/// can show.
	/// </summary>
	private int			m_ListMode = 0;

	public SlideContentCtrl GetSlideContent()
	{
		return m_SlideContentCtrl;
	}

	/// <summary>
	/// 章を表示
	/// </summary>
	public void SetVO(int a_Index, QuestListVO a_QuestListVO, int a_ListMode, Sprite a_BannerSprite)
	{
		m_Index = a_Index;
		m_QuestListVO = a_QuestListVO;
		m_ListMode = a_ListMode;
		m_BannerImage.sprite = a_BannerSprite;
		// A chapter without area master data shows an empty name rather than failing.
		m_ChapterNameText.text = (a_QuestListVO.m_battle_area_mast_VO != null) ? a_QuestListVO.m_battle_area_mast_VO.chapter_name : string.Empty;
		// The rate is shown as given with a percent sign, so 75 becomes "75%".
		m_ClearRateText.text = a_QuestListVO.QuestClearRate + "%";
	}

	/// <summary>
	/// 章を押した時のコールバック設定
	/// </summary>
	public void SetOnChapterClickCallback(Action<int, QuestListVO> a_Callback)
	{
		// The lambda reads the fields at click time, so a later SetVO on a reused banner changes
		// what the callback receives.
		m_ChapterButton.SetOnPointerClickCallback(() =>
		{
			if (a_Callback != null)
			{
				a_Callback(m_Index, m_QuestListVO);
			}
		});
	}

	/// <summary>
	/// リセットボタンのコールバック設定（イベントの章一覧のE6の部屋だけに表示する）
	/// </summary>
	public void SetOnResetButtonClickCallback(Action<string> a_Callback, string a_ButtonText)
	{
		// Visible only when a callback exists, the list is in COLLECTION mode and the chapter's
		// event type is "E6". The click handler is still assigned while the button is hidden.
		m_ResetButton.gameObject.SetActive(a_Callback != null && m_ListMode == QuestChapterListCtrl.LIST_MODE.COLLECTION && m_QuestListVO.event_type == "E6");
		m_ResetButton.SetOnPointerClickCallback(() =>
		{
			if (a_Callback != null)
			{
				a_Callback(m_QuestListVO.chapter_id);
			}
		}, a_ButtonText);
	}

	/// <summary>
	/// 章を押せないようにする（未解放）
	/// </summary>
	public void LockChapterBannerButton()
	{
		m_LockObject.SetActive(true);
		m_ChapterButton.SetInteractive(false);
	}

	/// <summary>
	/// 章を押せるようにする
	/// </summary>
	public void UnlockChapterBannerButton()
	{
		m_LockObject.SetActive(false);
		m_ChapterButton.SetInteractive(true);
	}

	/// <summary>
	/// 全て制圧した表示にする
	/// </summary>
	public void ChangeAllSuppressitonText()
	{
		m_SuppressionTextObject.SetActive(false);
		m_AllSuppressionTextObject.SetActive(true);
	}

	/// <summary>
	/// 制圧率の表示にする
	/// </summary>
	public void ChangeSuppressitonText()
	{
		m_SuppressionTextObject.SetActive(true);
		m_AllSuppressionTextObject.SetActive(false);
	}

	/// <summary>
	/// 解放演出を再生し、終わったら章を押せるようにしてコールバックを呼ぶ
	/// </summary>
	public IEnumerator UnlockAnimPlay(Action a_OnFinish)
	{
		m_Animator.SetTrigger("Unlock");
		// The Animator is never queried for the clip length, so UNLOCK_ANIM_TIME has to be kept in
		// step with the unlock animation by hand.
		yield return new WaitForSeconds(UNLOCK_ANIM_TIME);

		UnlockChapterBannerButton();
		if (a_OnFinish != null)
		{
			a_OnFinish();
		}
	}
}
