/*
 * Fills three lists of buttons for the emote debug screen: facial timeline labels, diff labels and
 * rows of the character animation master. Each button calls back with its own label or ID. Init
 * clears the previous buttons first, so it can be called again for another character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エモート確認デバッグ画面のアニメーション選択メニュー
/// 表情・差分のタイムライン名とキャラアニメマスターの行をボタンで並べる
/// </summary>
public class DebugEmoteAnimSelectCtrl : MonoBehaviour
{
	public ButtonCtrl m_PlayAnimationButton;	// 選択したアニメーションを再生
	public ButtonCtrl m_CloseButton;			// 閉じる

	[SerializeField]
	private ButtonCtrl m_ItemButtonPrefab = null;	// 項目のボタン
	[SerializeField]
	private Transform m_MainListParent = null;		// 表情のボタンを並べる親
	[SerializeField]
	private Transform m_DiffListParent = null;		// 差分のボタンを並べる親
	[SerializeField]
	private Transform m_AnimMastListParent = null;	// キャラアニメマスターのボタンを並べる親

	/// <summary>
	/// 初期化（前のキャラのボタンは消す）
	/// </summary>
	public void Init(List<string> a_MainLabels, List<string> a_DiffLabels, List<chara_anime_mast_VO> a_AnimMasts,
		Action<string> a_OnMainSelect, Action<string> a_OnDiffSelect, Action<int> a_OnAnimMastSelect)
	{
		ClearList(m_MainListParent);
		ClearList(m_DiffListParent);
		ClearList(m_AnimMastListParent);

		foreach (string label in a_MainLabels)
		{
			// A per-iteration copy lets each button's closure keep its own label.
			string name = label;
			AddButton(m_MainListParent, name, () => a_OnMainSelect(name));
		}
		foreach (string label in a_DiffLabels)
		{
			string name = label;
			AddButton(m_DiffListParent, name, () => a_OnDiffSelect(name));
		}
		foreach (chara_anime_mast_VO vo in a_AnimMasts)
		{
			// The face value cast to int is shown in the title and passed to the callback, so a
			// title "3 : name" calls back with 3.
			int id = (int)vo.face;
			AddButton(m_AnimMastListParent, id + " : " + vo.name, () => a_OnAnimMastSelect(id));
		}
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	private void AddButton(Transform a_Parent, string a_Title, Action a_Callback)
	{
		ButtonCtrl button = Instantiate(m_ItemButtonPrefab, a_Parent, false);
		// Each copy is switched on explicitly, so an inactive template still yields visible
		// buttons.
		button.gameObject.SetActive(true);
		button.SetOnPointerClickCallback(a_Callback, a_Title);
	}

	private void ClearList(Transform a_Parent)
	{
		// Destroy is deferred to the end of the frame, so the old buttons stay under the parent
		// until then, next to the new ones.
		for (int i = a_Parent.childCount - 1; i >= 0; i--)
		{
			Destroy(a_Parent.GetChild(i).gameObject);
		}
	}
}
