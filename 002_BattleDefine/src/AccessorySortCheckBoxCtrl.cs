/*
 * Sort-option check box: SetOn shows exactly one of the On and Off objects, and SetLabel writes
 * the label text only when a label is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccessorySortCheckBoxCtrl : MonoBehaviour
{
	[SerializeField]
	private Text		m_Label;
	[SerializeField]
	private GameObject	m_On;
	[SerializeField]
	private GameObject	m_Off;
	[SerializeField]
	public SimpleButtonCtrl m_Button;

	void OnDestroy()
	{
		MemUtil.SafeDestroy(ref m_Label);
		MemUtil.SafeDestroyGameObject(ref m_On);
		MemUtil.SafeDestroyGameObject(ref m_Off);
		MemUtil.SafeDestroy(ref m_Button);
	}

	public void SetOn(bool on)
	{
		m_On.SetActive(on);
		m_Off.SetActive(!on);
	}

	public void SetLabel(string s)
	{
		if (m_Label != null)
		{
			m_Label.text = s;
		}
	}
}
