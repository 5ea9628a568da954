/*
 * Manages three on/off switches for home-screen performances. Init stores the caller's label
 * formatter, loads each switch from its prefs key (default 1), and mirrors it into the matching
 * slider and label. It then binds button i to OnClickSwitchButton(i), after which the new value is
 * copied into the matching SVO field. Each click flips the value between 0 and 1, updates the
 * slider and label, saves prefs at once, and plays a sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingPerformanceSkipConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Text m_TitleTop;

	[SerializeField]
	private List<Slider> m_MenuSliders;

	[SerializeField]
	private List<ButtonCtrl> m_MenuButtons;

	[SerializeField]
	private List<Text> m_MenuOnOffTexts;

	[SerializeField]
	private List<Text> m_MenuTexts;

	[SerializeField]
	private List<Text> m_MenuDescs;

	private Action<Text, bool> m_SetOnOffTextCallback;

	/// <summary>
	/// Indexed by button number 0 to 2, so the slider, text and prefs-key lists must follow the
	/// same order.
	/// </summary>
	private int[] m_switchButtons = new int[3] { 1, 1, 1 };

	public void Init(Action<Text, bool> setOnOffTextCallback)
	{
		m_SetOnOffTextCallback = setOnOffTextCallback;
		m_TitleTop.text = text_mast_Proxy.Get_string("SKIP_SETTING_TITLE");
		m_MenuTexts[0].text = text_mast_Proxy.Get_string("SKIP_SETTING_HOMECOMPLETEDREQ");
		m_MenuTexts[1].text = text_mast_Proxy.Get_string("SKIP_SETTING_HOMEBADMOOD");
		m_MenuTexts[2].text = text_mast_Proxy.Get_string("SKIP_SETTING_HOMEPROPOSALREQ");
		// m_MenuButtons may hold at most three entries, since m_switchButtons has length 3.
		for (int i = 0; i < m_MenuButtons.Count; i++)
		{
			m_switchButtons[i] = PlayerPrefs.GetInt(OutGameConst.settingPerformancePrefsKeys[i], 1);
			m_MenuSliders[i].value = m_switchButtons[i];
			m_SetOnOffTextCallback(m_MenuOnOffTexts[i], m_switchButtons[i] != 0);
		}
		m_MenuButtons[0].SetOnPointerClickCallback(delegate
		{
			OnClickSwitchButton(0);
			SVO.m_IsPlaySetting_HomeCompletedReq = m_switchButtons[0];
		}, null);
		m_MenuButtons[1].SetOnPointerClickCallback(delegate
		{
			OnClickSwitchButton(1);
			SVO.m_IsPlaySetting_HomeBadMode = m_switchButtons[1];
		}, null);
		m_MenuButtons[2].SetOnPointerClickCallback(delegate
		{
			OnClickSwitchButton(2);
			SVO.m_IsPlaySetting_HomeProposalReq = m_switchButtons[2];
		}, null);
	}

	private void OnClickSwitchButton(int btnNo)
	{
		// A saved nonzero value other than 1 shows as on, and the first click turns it to 0.
		m_switchButtons[btnNo] = ((m_switchButtons[btnNo] == 0) ? 1 : 0);
		m_MenuSliders[btnNo].value = m_switchButtons[btnNo];
		m_SetOnOffTextCallback(m_MenuOnOffTexts[btnNo], m_switchButtons[btnNo] != 0);
		PlayerPrefs.SetInt(OutGameConst.settingPerformancePrefsKeys[btnNo], m_switchButtons[btnNo]);
		PlayerPrefs.Save();
		SA.m_SoundManagerCtrl.PlayCommonSE(4);
	}
}
