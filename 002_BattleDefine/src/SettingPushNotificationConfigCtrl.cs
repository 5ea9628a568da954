/*
 * Builds the push-notification settings panel. Init labels the rows and binds the remote-push
 * button to the caller's callback. It also loads the action-recovery and request local-push
 * switches from prefs (default 1) into their sliders and labels. Each local switch has its own
 * click handler, which flips 0 and 1, refreshes the slider and label through the caller's
 * formatter, saves prefs at once, and plays a sound. The remote switch's slider and label are only
 * exposed through getters and are never set here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingPushNotificationConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Slider m_SwitchSlider;

	[SerializeField]
	private ButtonCtrl m_Button;

	[SerializeField]
	private Text m_OnOffText;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private Text m_DescText;

	[SerializeField]
	private Slider m_SliderActRecover;

	[SerializeField]
	private ButtonCtrl m_ButtonActRecover;

	[SerializeField]
	private Text m_ActRecoverOnOffText;

	[SerializeField]
	private Text m_TextActRecover;

	[SerializeField]
	private Slider m_SliderRequest;

	[SerializeField]
	private ButtonCtrl m_ButtonRequest;

	[SerializeField]
	private Text m_RequestOnOffText;

	[SerializeField]
	private Text m_TextRequest;

	private int m_SwitchButtonActRecover;

	private int m_SwitchButtonRequest;

	/// <summary>
	/// Set by Init; both click handlers call it, so Init must run before any click.
	/// </summary>
	private Action<Text, bool> m_SetOnOffTextCallback;

	public Slider switchSlider => m_SwitchSlider;

	public Text onOffText => m_OnOffText;

	public void Init(Action callback, Action<Text, bool> setOnOffTextCallback)
	{
		m_SetOnOffTextCallback = setOnOffTextCallback;
		m_Title.text = text_mast_Proxy.Get_string("PUSH_SETTING_TITLE");
		m_Text.text = text_mast_Proxy.Get_string("SETTING_PUSH_REMOTE_SWITCH_TITLE");
		m_DescText.text = text_mast_Proxy.Get_string("PUSH_SETTING_DESC");
		m_Button.SetOnPointerClickCallback(callback, null);
		m_TextActRecover.text = text_mast_Proxy.Get_string("SETTING_LOCALPUSH_ACT_RECOVER_SWITCH_TITLE");
		m_TextRequest.text = text_mast_Proxy.Get_string("SETTING_LOCALPUSH_REQUEST_SWITCH_TITLE");
		m_SwitchButtonActRecover = PlayerPrefs.GetInt(OutGameConst.settingPushSwitchActRecoverKey, 1);
		m_SwitchButtonRequest = PlayerPrefs.GetInt(OutGameConst.settingPushSwitchRequestKey, 1);
		m_SliderActRecover.value = m_SwitchButtonActRecover;
		m_SliderRequest.value = m_SwitchButtonRequest;
		m_SetOnOffTextCallback(m_ActRecoverOnOffText, m_SwitchButtonActRecover != 0);
		m_SetOnOffTextCallback(m_RequestOnOffText, m_SwitchButtonRequest != 0);
		m_ButtonActRecover.SetOnPointerClickCallback(OnClickActRecover, null);
		m_ButtonRequest.SetOnPointerClickCallback(OnClickRequest, null);
	}

	private void OnClickActRecover()
	{
		// Any nonzero saved value counts as on and becomes 0 on the first click.
		if (m_SwitchButtonActRecover == 0)
		{
			m_SwitchButtonActRecover = 1;
		}
		else
		{
			m_SwitchButtonActRecover = 0;
		}
		m_SliderActRecover.value = m_SwitchButtonActRecover;
		m_SetOnOffTextCallback(m_ActRecoverOnOffText, m_SwitchButtonActRecover != 0);
		PlayerPrefs.SetInt(OutGameConst.settingPushSwitchActRecoverKey, m_SwitchButtonActRecover);
		// Save writes the prefs right away instead of leaving it to a later save.
		PlayerPrefs.Save();
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
	}

	private void OnClickRequest()
	{
		// Mirrors OnClickActRecover for the request switch and its own prefs key.
		if (m_SwitchButtonRequest == 0)
		{
			m_SwitchButtonRequest = 1;
		}
		else
		{
			m_SwitchButtonRequest = 0;
		}
		m_SliderRequest.value = m_SwitchButtonRequest;
		m_SetOnOffTextCallback(m_RequestOnOffText, m_SwitchButtonRequest != 0);
		PlayerPrefs.SetInt(OutGameConst.settingPushSwitchRequestKey, m_SwitchButtonRequest);
		PlayerPrefs.Save();
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
	}
}
