/*
 * Shows a character result icon for a gacha rendition check: a pooled item icon under
 * m_PoolIconParentTransform plus New, rank-up, soul and bonus badges. Set must run first, because
 * it requests the pooled icon that ChangeCharaIconToSoul later reinitializes and OnDestroy returns
 * to the pool. Open and close are requested by flag, and Update triggers them only once the
 * Animator rests in the opposite loop state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 演出確認用キャラアイコンコントローラ
/// </summary>
public class GachaRenditionResultCharaIconCtrl : MonoBehaviour
{
    [SerializeField]
    private Animator m_Animator;

    [SerializeField]
    private Image m_NewImage;

    [SerializeField]
    private Image m_RankUpImage;

    [SerializeField]
    private Image m_SoulImage;

    [SerializeField]
    private Image m_BonusImage;

    [SerializeField]
    private Transform m_PoolIconParentTransform;

    /// <summary>
    /// Requested from SA.m_ItemIconPoolCtrl on the first Set, reused by later calls and returned in
    /// OnDestroy.
    /// </summary>
    private cItemIconController m_PoolIconCtrl;

    /// <summary>
    /// Pending open and close requests. Each request method clears the other flag, so only the
    /// latest request is kept.
    /// </summary>
    private bool m_OpenRq = false;
    private bool m_CloseRq = false;

    /// <summary>
    /// ガシャキャラVO
    /// </summary>
    public chara_mast_VO CharaMastVO { get; private set; }
    
    /// <summary>
    /// キャラソウルかどうか
    /// </summary>
    private bool m_IsSoul = false;
    /// <summary>
    /// Set to true by SetSoulIcon; ResetIcon does not clear it.
    /// </summary>
    public bool IsSoul
    {
        get
        {
            return m_IsSoul;
        }
    }

    /// <summary>
    /// 読み込みが終わったかどうか
    /// </summary>
    public bool IsLoadCompleted { get; private set; }

    /// <summary>
    /// A null master leaves the icon and its stored data unchanged.
    /// </summary>
    public void Set(chara_mast_VO a_CharaMastVO, bool isBonus = false)
    {
        if (a_CharaMastVO == null)
        {
            return;
        }

        this.CharaMastVO = a_CharaMastVO;
        ResetIcon();
        m_BonusImage.gameObject.SetActive(isBonus);

        if (this.m_PoolIconCtrl == null)
        {
            // Requested only once; later Set calls reinitialize the same pooled icon.
            this.m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(this.m_PoolIconParentTransform);
        }

        // The load callback sets IsLoadCompleted when the icon finishes loading, so callers poll
        // it rather than assume the icon is ready on return.
        m_PoolIconCtrl.Initialize(
            0,
            this.CharaMastVO.chara_id,
            () => { IsLoadCompleted = true; },
            (RarityType)this.CharaMastVO.rarity,
            (Element)this.CharaMastVO.element_type,
            chara_sort_mast_Proxy.GetMainTypeFromCharaType(CharaMastVO.chara_type),
            CharacterStatusType.None, string.Empty, "normal", false);
    }

    public void ResetIcon()
    {
        this.m_NewImage.gameObject.SetActive(false);
        this.m_RankUpImage.gameObject.SetActive(false);
        this.m_SoulImage.gameObject.SetActive(false);
        this.m_BonusImage.gameObject.SetActive(false);
    }

    /// <summary>New表示</summary>
    public void SetNewIcon()
    {
        // New, rank-up and soul badges are mutually exclusive: each setter hides the other two and
        // leaves the bonus badge as it is.
        this.m_NewImage.gameObject.SetActive(true);
        this.m_RankUpImage.gameObject.SetActive(false);
        this.m_SoulImage.gameObject.SetActive(false);
    }

    /// <summary>限界突破表示</summary>
    public void SetRankUpIcon()
    {
        this.m_RankUpImage.gameObject.SetActive(true); 
        this.m_NewImage.gameObject.SetActive(false);
        this.m_SoulImage.gameObject.SetActive(false);
    }

    /// <summary>キャラソウル表示</summary>
    public void SetSoulIcon()
    {
        this.m_SoulImage.gameObject.SetActive(true);
        this.m_NewImage.gameObject.SetActive(false);
        this.m_RankUpImage.gameObject.SetActive(false);
        m_IsSoul = true;
    }

    /// <summary>
    /// キャラのアイコンをキャラソウルに変更
    /// </summary>
    /// <param name="itemId"></param>
    public void ChangeCharaIconToSoul(string itemId)
    {
        // Reloads the same pooled icon with itemId, rarity N and no element or type. No callback
        // is given, so IsLoadCompleted does not change.
        m_PoolIconCtrl.Initialize(
            7,
            itemId,
            null,
            RarityType.N,
            Element.NON,
            CharacterType.UNDEFINED,
            CharacterStatusType.None, string.Empty, "normal", false);

        // キャラネクと属性アイコン非表示
        m_PoolIconCtrl.SetExtraStatusActive(false);
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // Without an Animator, pending requests stay pending.
        if (m_Animator == null)
        {
            return;
        }

        // Example: an OpenRq made during a transition or while in OpenLoop waits. The Open trigger
        // fires on the first frame the state is CloseLoop, and the request then clears.
        if (m_OpenRq && IsClose())
        {
            Open();
            m_OpenRq = false;
        }

        if (m_CloseRq && IsOpen())
        {
            Close();
            m_CloseRq = false;
        }
    }

    private void OnDestroy()
    {
        // Returned only while the pool still exists; otherwise the reference is left as it is.
        if (m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
            m_PoolIconCtrl = null;
        }

        MemUtil.SafeReleaseSprite(m_NewImage);
        MemUtil.SafeReleaseSprite(m_RankUpImage);
        MemUtil.SafeReleaseSprite(m_SoulImage);
        MemUtil.SafeReleaseSprite(m_BonusImage);
    }

    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;
    }

    public bool IsOpen()
    {
        // A state in transition counts as neither open nor closed, so Update waits until the
        // transition ends.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }

        return false;
    }

    private void Open()
    {
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// Closeトリガー_Animator
    /// </summary>
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
        {
            return true;
        }

        return false;
    }

    private void Close()
    {
        m_Animator.SetTrigger("Close");
    }
}
