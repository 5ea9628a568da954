using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ボタンに付く吹き出し
/// 文字が空なら吹き出しを消す
/// </summary>
public class ButtonBalloonCtrl : MonoBehaviour
{
	/// <summary>吹き出しの文字</summary>
	[SerializeField]
	private Text m_Text = null;

	/// <summary>
	/// 吹き出しの文字を設定
	/// </summary>
	public void SetTextMessage(string a_Text)
	{
		m_Text.text = a_Text;
		gameObject.SetActive(!string.IsNullOrEmpty(a_Text));
	}
}
