/*
 * Fills an accessory result icon for a gacha rendition check from an AccessoryVO and toggles its
 * new mark and bonus badge.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 演出確認用アクセサリーアイコンコントローラ
/// </summary>
public class GachaRenditionResultAccessoryIconCtrl : MonoBehaviour
{
    // AccessoryPrefab
    [Header("AccessoryPrefab")]
    [SerializeField]
    private AccessoryCtrl m_AccessoryCtrl;

    /// <summary>
    /// アクセサリーコントローラー
    /// </summary>
    public AccessoryCtrl AccessoryPrefab
    {
        get
        {
            return m_AccessoryCtrl;
        }
    }

    // おまけアイコン
    [Header("おまけアイコン")]
    [SerializeField]
    private Image m_BonusIcon;

    /// <summary>
    /// 構築
    /// </summary>
    /// <param name="accessoryVO"></param>
    public void Make(AccessoryVO accessoryVO, bool isNew, bool isBonus = false)
    {
        // Builds the accessory with true as the second argument and hides the sort rule display
        // before setting the new mark on its data.
        AccessoryPrefab.Make(accessoryVO, true);
        AccessoryPrefab.DispSortRule(false);
        AccessoryPrefab.Data.SetActiveNewMark(isNew);
        m_BonusIcon.gameObject.SetActive(isBonus);
    }

    private void OnDestroy()
    {
        // Destroy on a component removes only the AccessoryCtrl component, not its game object.
        UnityEngine.Object.Destroy(m_AccessoryCtrl);
        m_AccessoryCtrl = null;
        MemUtil.SafeReleaseSprite(m_BonusIcon);
    }
}
