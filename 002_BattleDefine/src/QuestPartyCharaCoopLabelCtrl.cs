/*
 * Shows a co-op party member's labels: one image shows whether the member is the player or a
 * companion, and another shows their readiness. SetActive switches the object on or off and, when
 * it is on, refreshes both images from the player index and the party phase. OnDestroy releases
 * the images and sprites through MemUtil.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestPartyCharaCoopLabelCtrl : MonoBehaviour
{
    
    [SerializeField, Header("プレイヤーか同行者ラベルを貼るImage")]
    private Image m_PlayerTypeImage;
    [SerializeField, Header("プレイヤーの準備状態を表すImage")]
    private Image m_PlayerStatusImage;

    [SerializeField, Header("出撃準備中ラベル")]
    private Sprite m_WaitLabel;
    [SerializeField, Header("準備完了ラベル")]
    private Sprite m_ReadyLabel;
    [SerializeField, Header("編成中ラベル")]
    private Sprite m_OrganazingLabel;
    [SerializeField, Header("プレイヤータイプラベル 0…プレイヤー 1…同行者1 2…同行者2")]
    private Sprite[] m_TypeLabelList = new Sprite[3];

    private BaseDebug m_BaseDebug = new BaseDebug();
    
    private void OnDestroy()
    {
        MemUtil.SafeDestroyImage(ref m_PlayerTypeImage);
        MemUtil.SafeDestroyImage(ref m_PlayerStatusImage);
        MemUtil.SafeReleaseSprite(ref m_TypeLabelList);
        MemUtil.SafeReleaseSprite(ref m_WaitLabel);
        MemUtil.SafeReleaseSprite(ref m_ReadyLabel);
        MemUtil.SafeReleaseSprite(ref m_OrganazingLabel);
    }

    /// <summary>
    /// ラベルを使用可能にして、ラベルを表示、非表示
    /// </summary>
    /// <param name="enable">ラベルを表示するか、表示しないか</param>
    /// <param name="index">プレイヤーの番号</param>
    /// <param name="phase">パーティフェイズ</param>
    public void SetActive(bool enable, int index = 0, int phase = 0)
    {
        // The object is switched before the check, so a hidden label keeps its last sprites until
        // it is shown again.
        gameObject.SetActive(enable);
        if (!enable)
        {
            //非表示→処理終わり
            return;
        }
        SetPlayerType(index);
        SetPlayerStatus(phase);
    }
    
    /// <summary>
    /// ラベルを設定
    /// </summary>
    /// <param name="index">プレイヤーの番号</param>
    public void SetPlayerType(int index)
    {
        // Accepts only indexes inside m_TypeLabelList, which is 0 to 2 for three entries; any
        // other value is logged and the previous sprite stays in place.
        if (index < 0 || index > m_TypeLabelList.Length - 1)
        {
            m_BaseDebug.LogErrorFormat("indexが異常値です index:{0}", index);
            return;
        }
        m_PlayerTypeImage.sprite = m_TypeLabelList[index];
        // Resizes the Image to the pixel size of the new sprite, since the label sprites may
        // differ in size.
        m_PlayerTypeImage.SetNativeSize();
    }

    /// <summary>
    /// プレイヤーの準備状態ラベルを設定
    /// </summary>
    /// <param name="phase">パーティフェイズ</param>
    public void SetPlayerStatus(int phase)
    {
        // Phase 3 shows ready and phase 2 shows organizing; any other value, such as 0, 1 or 4,
        // falls through to the waiting label.
        if (phase == 3)
        {
            m_PlayerStatusImage.sprite = m_ReadyLabel;
        }
        else if (phase == 2)
        {
            m_PlayerStatusImage.sprite = m_OrganazingLabel;
        }
        else
        {
            m_PlayerStatusImage.sprite = m_WaitLabel;
        }
        m_PlayerStatusImage.SetNativeSize();
    }
}
