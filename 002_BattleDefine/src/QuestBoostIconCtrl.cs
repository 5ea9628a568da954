/*
 * Shows the active object when unselected and the selected object when selected; SetOff hides
 * both.
 */
using UnityEngine;

public class QuestBoostIconCtrl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ActiveObject;
    [SerializeField]
    private GameObject m_SelectedObject;

    public void SetOn(bool isSelected)
    {
        this.m_ActiveObject.SetActive(!isSelected);
        this.m_SelectedObject.SetActive(isSelected);
    }

    public void SetOff()
    {
        this.m_ActiveObject.SetActive(false);
        this.m_SelectedObject.SetActive(false);
    }

}
