/*
 * Sets up the debug-menu toggle row. Init fills the labels and starts the slider at 1 or 0
 * depending on whether the debug menu object is active in the hierarchy. The slider listener
 * activates that object at 1 and deactivates it at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingDebugConfigCtrl : MonoBehaviour
{
	[SerializeField]
	private Slider m_SwitchSlider;

	[SerializeField]
	private Button m_Button;

	[SerializeField]
	private Text m_Title;

	[SerializeField]
	private Text m_Text;

	[SerializeField]
	private Text m_DescText;

	public void Init()
	{
		m_Title.text = "デバッグメニュー";
		m_Text.text = "デバッグ機能";
		m_DescText.text = "*デバッグメニューのオン/オフを設定します";
		m_SwitchSlider.value = ((SA.m_DebugMenuCtrl.gameObject.activeInHierarchy) ? 1 : 0);
		m_SwitchSlider.onValueChanged.AddListener(delegate
		{
			if (m_SwitchSlider.value >= 1f)
			{
				SA.m_DebugMenuCtrl.gameObject.SetActive(value: true);
			}
			else if (m_SwitchSlider.value <= 0f)
			{
				SA.m_DebugMenuCtrl.gameObject.SetActive(value: false);
			}
		});
		m_Button.onClick.AddListener(ButtonTapCallback);
	}

	public void ButtonTapCallback()
	{
		// Flipping the slider here also fires the listener above, which toggles the object.
		if (m_SwitchSlider.value >= 1f)
		{
			m_SwitchSlider.value = 0f;
		}
		else if (m_SwitchSlider.value <= 0f)
		{
			m_SwitchSlider.value = 1f;
		}
	}
}
