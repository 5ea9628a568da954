/*
 * Top menu of the emote debug screen. Its buttons are public so another controller can attach
 * actions, and this class only shows or hides itself and labels the input toggle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エモート確認デバッグ画面のメインメニュー
/// </summary>
public class DebugEmoteMainMenuCtrl : MonoBehaviour
{
	public ButtonCtrl m_CharaSelectButton;				// キャラ選択メニューを開く
	public ButtonCtrl m_AnimSelectButton;				// アニメーション選択メニューを開く
	public ButtonCtrl m_EffectSelectButton;				// エフェクト選択メニューを開く
	public ButtonCtrl m_SetInputEnableButton;			// タッチ入力の有効・無効
	public ButtonCtrl m_ResetCharacterTransformButton;	// キャラの位置・拡縮を戻す
	public ButtonCtrl m_SceneCloseButton;				// シーンを閉じる

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// タッチ入力の有効・無効の表示
	/// </summary>
	public void SetInputEnableText(bool a_IsEnable)
	{
		// Only the title is set here; no input state is stored.
		m_SetInputEnableButton.SetTitle(a_IsEnable ? "Input : ON" : "Input : OFF");
	}
}
