/*
 * Holds the archive screen's parts as references set in the Inspector, for other code to switch
 * between. SetAllListCtrlActive turns all six list controllers on or off together. The background,
 * the header layer and the click lock are left untouched.
 */
using UnityEngine;

/// <summary>
/// アーカイブ画面のUI (ArchiveUI プレハブ) の部品をまとめて持つ.
/// 各一覧の切り替えは SQ_ArchiveCtrl が行う.
/// </summary>
public class ArchiveUI : MonoBehaviour
{
	[SerializeField, Header("背景")]
	public ArchiveBackGroundCtrl m_ArchiveBackGroundCtrl;

	[SerializeField, Header("メニュー一覧")]
	public ArchiveMainListCtrl m_ArchiveMainListCtrl;

	[SerializeField, Header("部一覧")]
	public ArchivePartListCtrl m_ArchivePartListCtrl;

	[SerializeField, Header("章一覧")]
	public ArchiveChapterListCtrl m_ArchiveChapterListCtrl;

	[SerializeField, Header("クエスト一覧")]
	public ArchiveQuestListCtrl m_ArchiveQuestListCtrl;

	[SerializeField, Header("イベント一覧")]
	public ArchiveEventListCtrl m_ArchiveEventListCtrl;

	[SerializeField, Header("コンテンツ一覧")]
	public ArchiveContentListCtrl m_ArchiveContentListCtrl;

	[SerializeField, Header("ヘッダーを置く親")]
	public Transform m_HeaderLayer;

	[SerializeField, Header("クリックロック")]
	public GameObject m_ClickLockObject;

	/// <summary>
	/// 全ての一覧の表示を切り替える
	/// </summary>
	public void SetAllListCtrlActive(bool a_IsActive)
	{
		// Every list reference must be assigned in the prefab, because each one is dereferenced
		// here with no null check.
		m_ArchiveMainListCtrl.gameObject.SetActive(a_IsActive);
		m_ArchivePartListCtrl.gameObject.SetActive(a_IsActive);
		m_ArchiveChapterListCtrl.gameObject.SetActive(a_IsActive);
		m_ArchiveQuestListCtrl.gameObject.SetActive(a_IsActive);
		m_ArchiveEventListCtrl.gameObject.SetActive(a_IsActive);
		m_ArchiveContentListCtrl.gameObject.SetActive(a_IsActive);
	}
}
