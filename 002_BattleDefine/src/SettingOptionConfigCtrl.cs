/*
 * Fills the miscellaneous-settings panel. Init sets the title and button labels from the text
 * master and binds the information and purchase recovery buttons to the caller's actions. It also
 * hands the news count to the badge control shown with the information entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingOptionConfigCtrl : MonoBehaviour
{
	[SerializeField]
	public ButtonCtrl m_InformationButton;

	[SerializeField]
	public ButtonCtrl m_PurchaseRecoveryButton;

	[SerializeField]
	private NewCtrl m_NewsNewCtrl;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_InformationButtonText;

	[SerializeField]
	private Text m_PurchaseRecoveryButtonText;

	[SerializeField]
	private Text m_PurchaseRecoveryDescriptionText;

	public void Init(int newsCount, Action callbackInformation, Action callbackPurchaseRecovery)
	{
		m_Title.text = text_mast_Proxy.Get_string("ETC_SETTING_TITLE");
		m_InformationButtonText.text = text_mast_Proxy.Get_string("ETC_SETTING_BUTTON");
		// Both buttons are registered with null as the second argument, while the download panel
		// passes its label string there.
		m_InformationButton.SetOnPointerClickCallback(callbackInformation, null);
		m_NewsNewCtrl.Set(newsCount);
		m_PurchaseRecoveryButtonText.text = text_mast_Proxy.Get_string("ETC_SETTING_PURCHASE_RECOVERY_BUTTON");
		m_PurchaseRecoveryButton.SetOnPointerClickCallback(callbackPurchaseRecovery, null);
		m_PurchaseRecoveryDescriptionText.text = text_mast_Proxy.Get_string("ETC_SETTING_PURCHASE_RECOVERY_DESC");
	}
}
