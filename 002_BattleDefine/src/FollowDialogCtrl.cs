/*
 * Shows the battle helper's name from SVO.battle_helper in the dialog. The text is set before the
 * base open runs, so the name is already in place when the dialog appears.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト結果で、助っ人をフォローするか尋ねるダイアログ
/// 決定でフォロー、キャンセルでフォローせずに進む
/// </summary>
public class FollowDialogCtrl : StandardDialogCtrl
{
	/// <summary>助っ人のユーザー名</summary>
	[SerializeField]
	private Text m_UserNameText;

	/// <summary>
	/// 開く（助っ人のユーザー名を表示）
	/// </summary>
	public override void OpenRq(System.Action a_CalleBackAfterOpening = null)
	{
		m_UserNameText.text = SVO.battle_helper.user_name;
		base.OpenRq(a_CalleBackAfterOpening);
	}
}
