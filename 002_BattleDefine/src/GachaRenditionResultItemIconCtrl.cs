/*
 * Shows a reward item icon taken from a shared icon pool, together with New and bonus badges. Both
 * Set overloads request a pooled icon controller under m_PoolIconParentTransform on the first call
 * and reuse it on later calls. They then initialize it with a numeric icon type and the item id,
 * and its load-finished delegate sets IsLoadCompleted. OnDestroy gives the controller back to the
 * pool and releases the badge sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaRenditionResultItemIconCtrl : MonoBehaviour
{
    [SerializeField]
    [Header("アイテムアイコン親オブジェクト")]
    private Transform m_PoolIconParentTransform;

    private cItemIconController m_PoolIconCtrl;

    [SerializeField]
    [Header("Newアイコン")]
    private Image m_NewIcon;

    [SerializeField]
    [Header("おまけアイコン")]
    private Image m_BonusIcon;

    private bool m_IsLoadCompleted;

    public bool IsLoadCompleted
    {
        get
        {
            return this.m_IsLoadCompleted;
        }
    }

    public void Set(string id, int? count, item_mast_VO itemMast, bool isNew, bool isBonus = false)
    {
        // Chooses the icon type from the master icon_type; 3 is the fallback when icon_type
        // matches none of the four constants checked below.
        int type = 3;
        if (itemMast.icon_type == OutGameConst.item_icon_costume)
        {
            type = 5;
        }
        else if (itemMast.icon_type == OutGameConst.item_icon_bg)
        {
            type = 6;
        }
        else
        {
            if (itemMast.icon_type == OutGameConst.item_icon_gift)
            {
                type = 4;
            }
            else
            {
                if (itemMast.icon_type == OutGameConst.item_icon_consume)
                {
                    type = 7;
                }
            }
        }
        // Only the first call requests from the pool; later calls initialize the same controller
        // again.
        if (this.m_PoolIconCtrl == null)
        {
            this.m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_PoolIconParentTransform);
        }
        this.m_PoolIconCtrl.Initialize(type, id, delegate
        {
            this.m_IsLoadCompleted = true;
        }, (RarityType)itemMast.rarity, (Element)itemMast.element_type, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
        // A count is drawn only when it is present and above 1, so a null count or a count of 1
        // shows no number.
        if (count.HasValue && count.Value > 1)
        {
            this.m_PoolIconCtrl.SetItemCount(count.Value, false);
        }
        this.m_NewIcon.gameObject.SetActive(isNew);
        this.m_BonusIcon.gameObject.SetActive(isBonus);
    }

    /// <summary>
    /// Uses icon type 8 with fixed N rarity and no element, and never shows the New badge.
    /// </summary>
    public void Set(string id, int? count, bool isBonus = false)
    {
        if (this.m_PoolIconCtrl == null)
        {
            this.m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_PoolIconParentTransform);
        }
        this.m_PoolIconCtrl.Initialize(8, id, delegate
        {
            this.m_IsLoadCompleted = true;
        }, RarityType.N, Element.NON, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
        // Reads count.Value without checking it, so this overload needs a non-null count; it is
        // passed even when it is 1.
        this.m_PoolIconCtrl.SetItemCount(count.Value, false);
        this.m_NewIcon.gameObject.SetActive(false);
        this.m_BonusIcon.gameObject.SetActive(isBonus);
    }

    private void OnDestroy()
    {
        // The controller goes back to the pool only while the pool still exists; the badge sprites
        // are released either way.
        if (this.m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(this.m_PoolIconCtrl);
            this.m_PoolIconCtrl = null;
        }
        MemUtil.SafeReleaseSprite(this.m_NewIcon);
        MemUtil.SafeReleaseSprite(this.m_BonusIcon);
    }
}
