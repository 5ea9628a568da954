using UnityEngine;

/// <summary>
/// プレゼント送信デバッグメニュー
/// </summary>
public class SendPresentDebugCtrl : MonoBehaviour
{
	private void Awake()
	{
		SA.m_SendPresentDebugCtrl = this;
		this.gameObject.SetActive( false );
	}
}
