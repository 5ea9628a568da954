/*
 * Toggleable debug panel for achievement data. Awake registers it on SA and hides it, and its
 * active state also serves as the debug-mode flag. SetAchievementInfo shows an id, its requirement
 * value and the description looked up by that id in the achievement master data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Achievement（シナリオ解放管理システム）※メダル含む
/// </summary>
public class AchievementDebugCtrl : MonoBehaviour
{
    #region DebugMode
    [SerializeField]
    private InputField m_ValueInputField;
    
    [SerializeField]
    private Button m_SetButton;

    [SerializeField]
    private Text m_AchievementidText;

    [SerializeField]
    private Text m_AchievementDescText;

    [SerializeField]
    private Text m_AchievementRequirementText;
    #endregion

    private BaseDebug m_BaseDebug = new BaseDebug();
    
    //===============Unity組み込み関数==============

    void Awake()
    {
        SA.m_AchievementDebugCtrl = this;
        this.gameObject.SetActive(false);
    }

    public void OnOffToggle()
    {
        this.gameObject.SetActive(!this.gameObject.activeInHierarchy);
    }

    /// <summary>
    /// Uses activeInHierarchy, so this also reads false while any parent object is inactive.
    /// </summary>
    public bool IsAchievementDebugMode()
    {
        return this.gameObject.activeInHierarchy;
    }

    public void SetAchievementInfo(string _id,int _Requirement)
    {
        this.m_AchievementidText.text = _id;
        this.m_AchievementRequirementText.text = _Requirement.ToString();
        this.m_AchievementDescText.text = achievement_mast_proxy.GetById(_id).desc;
    }
}
