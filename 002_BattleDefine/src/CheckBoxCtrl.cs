/*
 * Shows a checkbox as two objects, m_On and m_Off, kept in opposite states, reads the checked
 * state from m_On alone, and passes click handling on to the wrapped button.
 */
using UnityEngine;
using System;

public class CheckBoxCtrl : MonoBehaviour {
    [SerializeField]
    private GameObject m_On;
    [SerializeField]
    private GameObject m_Off;
    [SerializeField]
    private SimpleButtonCtrl m_Button;

    private void OnDestroy()
    {
        // The callback is cleared before the references are released.
        m_Button.SetOnPointerClickCallback(null);

        MemUtil.SafeDestroyGameObject(ref m_On);
        MemUtil.SafeDestroyGameObject(ref m_Off);
        MemUtil.SafeDestroy(ref m_Button);
    }

    public void SetOn(bool on)
    {
        m_On.SetActive(on);
        m_Off.SetActive(!on);
    }

    public void ToggleOnOff()
    {
        var b = m_On.activeSelf;
        m_On.SetActive(!b);
        m_Off.SetActive(b);
    }

    public bool IsOn()
    {
        return m_On.activeSelf;
    }

    public void SetButtonClickCallback(Action callback)
    {
        m_Button.SetOnPointerClickCallback(callback);
    }
}
