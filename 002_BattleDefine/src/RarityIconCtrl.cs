/*
 * Shows one rarity badge by swapping the sprite of an Image. Both Init overloads first show the
 * image. For a zero or NONE rarity they hide it again and log an error; otherwise they pick a
 * sprite and resize the image to it. The int overload first maps the numeric rarity to the enum,
 * and unmapped values throw instead of returning a default.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RarityIconCtrl : MonoBehaviour
{
    /// <summary>
    /// Indexed by rarity: 0 is N, 1 is R, 2 is SR, 3 is UR; fewer than four entries makes the
    /// higher ranks throw.
    /// </summary>
    [SerializeField]
    private Sprite[] m_IconArry;

    [SerializeField]
    private Image m_RarityIcon;

    //-----------------------------------------------------
    //全てのレアリティを表示しないといけないので、
    //ここにレアリティによる表示変えなどを実装しない。
    //-----------------------------------------------------

    private void OnDestroy()
    {
        // Clears the sprite references held by the array and by the image when the component is
        // destroyed.
        for (int i = 0; i < m_IconArry.Length; ++i)
        {
            m_IconArry[i] = null;
        }
        m_RarityIcon.sprite = null;
    }

    /// <summary>
    /// For NONE the icon is hidden, an error logged, and the method returns without setting a
    /// sprite.
    /// </summary>
    public void Init(RarityType a_RarityType)
    {
        // Activated before the check so that an icon hidden by an earlier zero rarity reappears
        // when reused.
        m_RarityIcon.gameObject.SetActive(true);
        if (a_RarityType == RarityType.NONE)
        {
            m_RarityIcon.gameObject.SetActive(false);

            BaseDebug baseDebug = new BaseDebug();
            baseDebug.LogError("rarityが0で設定されています。");
            return;
        }
        m_RarityIcon.sprite = GetIconSprite(a_RarityType);
        // Sizes the image to the chosen sprite's native pixel size.
        m_RarityIcon.SetNativeSize();
    }

    public void Init(int a_Rarity)
    {
        m_RarityIcon.gameObject.SetActive(true);
        // Rarity 0 hides the icon and logs, then returns.
        if (a_Rarity == 0)
        {
            m_RarityIcon.gameObject.SetActive(false);

            BaseDebug baseDebug = new BaseDebug();
            baseDebug.LogError("rarityが0で設定されています。");
            return;
        }

        m_RarityIcon.sprite = GetIconSprite(GetRarityTypeFromInt(a_Rarity));
        m_RarityIcon.SetNativeSize();
    }

    /// <summary>
    /// Only the exact values 10, 20, 30 and 40 map; for example 30 gives SR and then m_IconArry[2],
    /// while 25 throws.
    /// </summary>
    private RarityType GetRarityTypeFromInt(int a_Rarity)
    {
        switch (a_Rarity)
        {
            case 10:
                return RarityType.N;
            case 20:
                return RarityType.R;
            case 30:
                return RarityType.SR;
            case 40:
                return RarityType.UR;
        }

        throw new Exception("this type is not found");
    }

    private Sprite GetIconSprite(RarityType a_RarityType)
    {
        switch (a_RarityType)
        {
            case RarityType.N:
                return m_IconArry[0];
            case RarityType.R:
                return m_IconArry[1];
            case RarityType.SR:
                return m_IconArry[2];
            case RarityType.UR:
                return m_IconArry[3];
        }

        throw new Exception("this type is not found");
    }
}
