/*
 * Holds prefab references for My Page UI: the emote icon, the banner carousel scroll, and the
 * request start and end effect. All three are set in the inspector.
 */
using UnityEngine;

/// <summary>
/// マイページUI関連のPrefab集
/// </summary>
public class MyPageUI : MonoBehaviour
{
    /// <summary>
    /// マイページ演出時に使われるアイコン
    /// </summary>
    [SerializeField]
    public GameObject m_EmoteRenderImagePrefab;

    /// <summary>
    /// 広告用カルーセルスクロール
    /// </summary>
    [SerializeField]
    public GameObject m_BannerCarouselScrollPrefab;

    /// <summary>
    /// マイページ依頼開始終了演出用Prefab
    /// </summary>
    [SerializeField]
    public GameObject m_RequestStartEndRenditionPrefab;

    //------------------------------------------------

    private void OnDestroy()
    {
        // References are cleared when this object is destroyed.
        m_EmoteRenderImagePrefab              = null;
        m_BannerCarouselScrollPrefab          = null;
        m_RequestStartEndRenditionPrefab      = null;
    }
}
