using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 期間・回数限定パッケージの購入ボタン1つ.
/// サーバーの答えを待つ間は押せず、買える時は activeButton、買えない時は deactiveButton で理由を出す.
/// </summary>
public class CaltavexShopContentCtrl : MonoBehaviour
{
	[SerializeField]
	private ButtonCtrl m_Button;

	// 買えない理由 (残り日数など)
	[SerializeField]
	private Text m_MessageText;

	private void Awake()
	{
		// サーバーの答えが来るまでは押せない
		m_Button.SetInteractive(false);
		m_MessageText.gameObject.SetActive(false);
	}

	/// <summary>
	/// 買える状態にする
	/// </summary>
	/// <param name="a_OnClick">押された時の処理</param>
	public void activeButton(Action a_OnClick)
	{
		m_MessageText.gameObject.SetActive(false);
		m_Button.SetInteractive(true);
		m_Button.SetOnPointerClickCallback(a_OnClick);
	}

	/// <summary>
	/// 買えない状態にして理由を出す
	/// </summary>
	/// <param name="a_Message">買えない理由</param>
	public void deactiveButton(string a_Message)
	{
		m_Button.SetInteractive(false);
		m_Button.SetOnPointerClickCallback(null);
		m_MessageText.text = a_Message;
		m_MessageText.gameObject.SetActive(true);
	}
}
