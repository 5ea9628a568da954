/*
 * Fills the download-setting panel's texts and binds the given callback to its button. The whole
 * panel is then hidden when the download-all pref holds 2, which is also its default, and the base
 * asset status pref is 4 or 5; otherwise the panel is shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingDownloadConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_Message;

	[SerializeField]
	public ButtonCtrl m_DownloadButton;

	public void Init(Action callbackDownload)
	{
		m_Title.text = text_mast_Proxy.Get_string("DOWNLOAD_SETTING_TITLE");
		m_Message.text = text_mast_Proxy.Get_string("DOWNLOAD_SETTING_MESSAGE");
		m_DownloadButton.SetOnPointerClickCallback(callbackDownload, text_mast_Proxy.Get_string("DOWNLOAD_SETTING_BUTTON"));
		bool isDownloadAll = PlayerPrefsEx.GetInt(OutGameConst.flag_IsDownloadAll, 2) == 2;
		bool isBaseAssetDownloaded = PlayerPrefsEx.GetInt("BaseAssetZipStatus", 0) == 4 || PlayerPrefsEx.GetInt("BaseAssetZipStatus", 0) == 5;
		if (isDownloadAll && isBaseAssetDownloaded)
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			base.gameObject.SetActive(value: true);
		}
	}
}
