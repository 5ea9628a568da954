/*
 * Fills a gacha info panel with an accessory's icon and skill figures, looked up in master data by
 * the id taken from the product id. Init requests a pooled icon on its first call and shrinks it
 * to 0.8. It then writes the name, power, effect time, bullet count, cool time and description
 * texts. ResetParam clears only the texts. AllSpriteRelease restores the icon to scale 1 before
 * returning it to the pool, so the next user of that pooled icon is not left shrunk.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaSkillContentCtrl : BaseGachaInfoContent
{
    [SerializeField]
    [Header("アイコンの親オブジェクト")]
    private Transform m_IconParent;

    [SerializeField]
    [Header("技名")]
    private Text m_SkillName;

    [SerializeField]
    [Header("効果値")]
    private Text m_Power;

    [SerializeField]
    [Header("効果時間")]
    private Text m_EffectTime;

    [SerializeField]
    [Header("弾数")]
    private Text m_BulletNum;

    [SerializeField]
    [Header("クールタイム")]
    private Text m_CoolTime;

    [SerializeField]
    [Header("スキル情報")]
    private Text m_SkillDescription;

    private cItemIconController m_Icon;

    private const float ICON_SCALE = 0.8f;

    /// <summary>
    /// a_ProductId must contain a ':' with the accessory id after the first one. Otherwise indexing
    /// productIdParts[1] throws.
    /// </summary>
    public override void Init(string a_ProductId)
    {
        base.Init(a_ProductId);
        string[] productIdParts = a_ProductId.Split(new char[]
        {
            ':'
        });
        string id = productIdParts[1];
        accessory_mast_VO accessory_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(id);
        if (this.m_Icon == null)
        {
            this.m_Icon = SA.m_ItemIconPoolCtrl.Request(this.m_IconParent);
        }
        // The load-finished delegate sets the inherited m_IsLoadCompleted flag.
        this.m_Icon.Initialize(1, accessory_mast_VO.accessory_id, delegate
        {
            this.m_IsLoadCompleted = true;
        }, (RarityType)accessory_mast_VO.rarity, (Element)accessory_mast_VO.element_type, CharacterType.UNDEFINED, CharacterStatusType.None, string.Empty, "normal", false);
        this.m_Icon.transform.SetLocalScale(0.8f, 0.8f, 0.8f);
        this.m_SkillName.text = accessory_mast_VO.accessory_name;
        // For skill types 2 and 3, the localized PARAM_NOTHING text is shown in place of
        // power_max.
        if (accessory_mast_VO.accessory_skill_type == 2 || accessory_mast_VO.accessory_skill_type == 3)
        {
            this.m_Power.text = text_mast_Proxy.Get_string("PARAM_NOTHING");
        }
        else
        {
            this.m_Power.text = accessory_mast_VO.power_max.ToStringParam(true, true);
        }
        this.m_EffectTime.text = accessory_mast_VO.buff_time_max.ToString() + text_mast_Proxy.Get_string("GACHA_TIME_SEC");
        // Computed in uint: count_default + count_add × max_limit_over; for example, 3 + 1 × 4 =
        // 7.
        uint bulletNum = (uint)accessory_mast_VO.count_default + (uint)accessory_mast_VO.count_add * accessory_mast_VO.max_limit_over;
        this.m_BulletNum.text = bulletNum.ToString();
        // Cool time drops by cooltime_add for each max_limit_over; for example, 10 - 0.5 × 4 = 8.
        float coolTime = accessory_mast_VO.cooltime_default - accessory_mast_VO.cooltime_add * (float)accessory_mast_VO.max_limit_over;
        this.m_CoolTime.text = coolTime.ToString() + text_mast_Proxy.Get_string("GACHA_TIME_SEC");
        // The master text holds a literal backslash-n, which is turned into real line breaks here.
        this.m_SkillDescription.text = accessory_mast_VO.accessory_desc.Replace("\\n", "\n");
    }

    public override void ResetParam()
    {
        this.m_SkillName.text = string.Empty;
        this.m_Power.text = string.Empty;
        this.m_EffectTime.text = string.Empty;
        this.m_BulletNum.text = string.Empty;
        this.m_CoolTime.text = string.Empty;
        this.m_SkillDescription.text = string.Empty;
    }

    public override void AllSpriteRelease()
    {
        if (this.m_Icon != null)
        {
            this.m_Icon.transform.SetLocalScale(1f, 1f, 1f);
            if (SA.m_ItemIconPoolCtrl != null)
            {
                SA.m_ItemIconPoolCtrl.Return(this.m_Icon);
            }
        }
        // The reference is cleared even when no pool exists, so the next Init requests a fresh
        // icon.
        this.m_Icon = null;
    }
}
