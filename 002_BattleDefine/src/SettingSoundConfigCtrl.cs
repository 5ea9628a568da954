/*
 * Builds the sound settings panel with BGM, SE and voice volume sliders. Init labels the rows,
 * gives each slider its saved volume and a listener, and hands each release helper its category.
 * The listener marks its category as changed, sets the sound manager's main volume, and writes the
 * value to prefs. On destroy, one log entry is added for each category changed since Init,
 * carrying the slider's final value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingSoundConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Slider m_BGMVolumeSlider;

	[SerializeField]
	private Slider m_SEVolumeSlider;

	[SerializeField]
	private Slider m_VoiceVolumeSlider;

	[SerializeField]
	private SettingSliderDrag m_BGMSliderDrag;

	[SerializeField]
	private SettingSliderDrag m_SESliderDrag;

	[SerializeField]
	private SettingSliderDrag m_VoiceSliderDrag;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_TextBGM;

	[SerializeField]
	private Text m_TextSE;

	[SerializeField]
	private Text m_TextVoice;

	[SerializeField]
	private Text m_ShutterSoundDescText;

	private bool m_IsChangedBGMVolume;

	private bool m_IsChangedSEVolume;

	private bool m_IsChangedVoiceVolume;

	private void OnDestroy()
	{
		if (m_IsChangedBGMVolume)
		{
			// Only the value at destroy time is logged, however many steps the slider went
			// through.
			SA.m_HadoopLogManager.Add("SETTING_CHANGE_SOUND", "category", "bgm", "value", m_BGMVolumeSlider.value.ToString());
		}
		if (m_IsChangedSEVolume)
		{
			SA.m_HadoopLogManager.Add("SETTING_CHANGE_SOUND", "category", "se", "value", m_SEVolumeSlider.value.ToString());
		}
		if (m_IsChangedVoiceVolume)
		{
			SA.m_HadoopLogManager.Add("SETTING_CHANGE_SOUND", "category", "voice", "value", m_VoiceVolumeSlider.value.ToString());
		}
	}

	public void Init()
	{
		m_Title.text = text_mast_Proxy.Get_string("SOUND_SETTING_TITLE");
		m_TextBGM.text = text_mast_Proxy.Get_string("SOUND_SETTING_BGM");
		m_TextSE.text = text_mast_Proxy.Get_string("SOUND_SETTING_SE");
		m_TextVoice.text = text_mast_Proxy.Get_string("SOUND_SETTING_VOICE");
		// The shutter text and the three release helpers are optional; a null reference is
		// skipped.
		if (m_ShutterSoundDescText != null)
		{
			m_ShutterSoundDescText.text = text_mast_Proxy.Get_string("SHUTTER_SOUND_SETTING_DESC");
		}
		SetVolumeSliderProperty(m_BGMVolumeSlider, Adx2Const.CATEGORY.BGM);
		SetVolumeSliderProperty(m_SEVolumeSlider, Adx2Const.CATEGORY.SE);
		SetVolumeSliderProperty(m_VoiceVolumeSlider, Adx2Const.CATEGORY.VOICE);
		if (m_SESliderDrag != null)
		{
			m_SESliderDrag.Init(Adx2Const.CATEGORY.SE);
		}
		if (m_VoiceSliderDrag != null)
		{
			m_VoiceSliderDrag.Init(Adx2Const.CATEGORY.VOICE);
		}
		if (m_BGMSliderDrag != null)
		{
			m_BGMSliderDrag.Init(Adx2Const.CATEGORY.BGM);
		}
		// Clearing the flags here limits the OnDestroy log to changes made after Init.
		m_IsChangedBGMVolume = false;
		m_IsChangedSEVolume = false;
		m_IsChangedVoiceVolume = false;
	}

	private void SetVolumeSliderProperty(Slider slider, Adx2Const.CATEGORY category)
	{
		// The category's integer value indexes both the prefs-key and default-value arrays, so
		// both must follow the enum order.
		slider.value = PlayerPrefs.GetFloat(OutGameConst.settingSoundPrefsKeys[(int)category], OutGameConst.settingSoundDefaultValues[(int)category]);
		// The listener is added after the saved value is assigned, so loading does not mark the
		// volume as changed.
		slider.onValueChanged.AddListener(delegate(float value)
		{
			if (category == Adx2Const.CATEGORY.BGM)
			{
				m_IsChangedBGMVolume = true;
			}
			if (category == Adx2Const.CATEGORY.SE)
			{
				m_IsChangedSEVolume = true;
			}
			if (category == Adx2Const.CATEGORY.VOICE)
			{
				m_IsChangedVoiceVolume = true;
			}
			SA.m_SoundManagerCtrl.SetMainVolume(category, value);
			// Unlike the switch panels, there is no PlayerPrefs.Save call here, so the value is
			// written at the next prefs save.
			PlayerPrefs.SetFloat(OutGameConst.settingSoundPrefsKeys[(int)category], value);
		});
	}
}
