/*
 * Drives the emote animation on/off switch. InitAdventure can supply emote controllers, and Init
 * loads the saved switch (default 1, which shows the on label) and labels the row. Init also
 * registers a slider listener that plays a sound, flips the shared step-update flag, pushes it to
 * each supplied emote, saves the new value, and notifies the accelerometer-lock callback. The
 * button moves the slider between 0 and 1, which also fires that listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SettingEmoteAnimationConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Slider m_SwitchSlider;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private Text m_DescText;

	[SerializeField]
	private Button m_Button;

	[SerializeField]
	private Text m_OnOffText;

	private EmoteCtrl[] m_EmoteCtrls;

	public Action<bool> m_setAccelerometerLockCallback;

	private string[] m_OnOffString = new string[2];

	/// <summary>
	/// A null or omitted array means slider changes affect only the shared flag, not any emote.
	/// </summary>
	public void InitAdventure(EmoteCtrl[] emotes = null)
	{
		m_EmoteCtrls = emotes;
	}

	public void Init()
	{
		m_Title.text = text_mast_Proxy.Get_string("EMOTE_ANIMATION_SETTING_TITLE");
		m_Text.text = text_mast_Proxy.Get_string("EMOTE_ANIMATION_SETTING_MESSAGE");
		m_DescText.text = text_mast_Proxy.Get_string("EMOTE_ANIMATION_SETTING_DESC");
		m_OnOffString[0] = text_mast_Proxy.Get_string("SETTING_SWITCH_LABEL_OFF");
		m_OnOffString[1] = text_mast_Proxy.Get_string("SETTING_SWITCH_LABEL_ON");
		int switchValue = PlayerPrefs.GetInt("SETTING_EMOTE_ANIMATION_SWITCH", 1);
		m_SwitchSlider.value = switchValue;
		SetOnOffText(switchValue == 1);
		m_SwitchSlider.onValueChanged.AddListener(delegate(float value)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(4);
			// The shared flag is inverted on every value change rather than derived from value.
			SVO.m_EmoteStepUpdate = !SVO.m_EmoteStepUpdate;
			if (m_EmoteCtrls != null)
			{
				for (int i = 0; i < m_EmoteCtrls.Length; i++)
				{
					m_EmoteCtrls[i].SetStepUpdate(SVO.m_EmoteStepUpdate, false);
				}
			}
			PlayerPrefs.SetInt("SETTING_EMOTE_ANIMATION_SWITCH", (int)value);
			SetOnOffText((int)value == 1);
			if (m_setAccelerometerLockCallback != null)
			{
				// The callback receives true when the switch goes to 0.
				m_setAccelerometerLockCallback((int)value == 0);
			}
		});
		m_Button.onClick.AddListener(ButtonTapCallback);
	}

	public void ButtonTapCallback()
	{
		bool a_on = false;
		// A value strictly between 0 and 1 matches neither branch, so the slider is left unchanged
		// and the label shows off.
		if (m_SwitchSlider.value >= 1f)
		{
			m_SwitchSlider.value = 0f;
		}
		else if (m_SwitchSlider.value <= 0f)
		{
			m_SwitchSlider.value = 1f;
			a_on = true;
		}
		SetOnOffText(a_on);
	}

	private void SetOnOffText(bool a_on)
	{
		if (!(m_OnOffText == null))
		{
			if (a_on)
			{
				m_OnOffText.text = m_OnOffString[1];
				m_OnOffText.alignment = TextAnchor.MiddleLeft;
				m_OnOffText.color = OutGameConst.settingSwitchTextColor_On;
			}
			else
			{
				m_OnOffText.text = m_OnOffString[0];
				m_OnOffText.alignment = TextAnchor.MiddleRight;
				m_OnOffText.color = OutGameConst.settingSwitchTextColor_Off;
			}
		}
	}
}
