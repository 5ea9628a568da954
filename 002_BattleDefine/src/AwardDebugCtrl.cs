/*
 * Debug panel whose two toggles and text field other code reads through the properties;
 * OnClickOpen flips whether the panel is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class AwardDebugCtrl : MonoBehaviour
{
    [SerializeField] private Toggle m_HelperToggle, m_FollowToggle;
    [SerializeField] private InputField m_CoopAwardIdField;

    public bool IsHelperAward { get { return m_HelperToggle.isOn; } }

    public bool IsFollowAward { get { return m_FollowToggle.isOn; } }

    public string CoopAwardId { get { return m_CoopAwardIdField.text; } }

    public void OnClickOpen ()
    {
        gameObject.SetActive( !gameObject.GetActive() );
    }
}
