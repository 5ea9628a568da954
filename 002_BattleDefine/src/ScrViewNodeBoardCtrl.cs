using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スクリプトビューアの一覧の1項目 (フォルダはボタン、シナリオは名前を渡すボタン)
/// </summary>
public class ScrViewNodeBoardCtrl : MonoBehaviour
{
	// 項目の名前
	[SerializeField]
	public Text m_AdventureScrName;

	// フォルダの項目のボタン (シナリオの項目には無い)
	[SerializeField]
	public ButtonCtrl m_ButtonCtrl;

	// シナリオの項目のボタン
	[SerializeField]
	public ScrViewNodeButtonCtrl m_AdventureScrButton;
}
