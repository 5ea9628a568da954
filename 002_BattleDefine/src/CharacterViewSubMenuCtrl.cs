using UnityEngine;

/// <summary>
/// サブメニューの移動・回転・フェード
/// </summary>
public class CharacterViewSubMenuCtrl : CharacterViewEdgeUIBase
{
    [SerializeField, Tooltip("透明度を変えるCanvasGroup")]
    private CanvasGroup m_CanvasGroup;

    /// <summary>
    /// 透明度を取得
    /// </summary>
    public float GetAlpha()
    {
        return m_CanvasGroup.alpha;
    }

    /// <summary>
    /// 透明度を設定
    /// </summary>
    public void SetAlpha(float alpha)
    {
        m_CanvasGroup.alpha = alpha;
    }

    /// <summary>
    /// レイキャストを受け付けるか
    /// </summary>
    public void SetBlocksRaycasts(bool isBlock)
    {
        m_CanvasGroup.blocksRaycasts = isBlock;
    }

    /// <summary>
    /// レイキャストを受け付けるようにする
    /// </summary>
    public void ChangeBlocksRaycasts()
    {
        SetBlocksRaycasts(true);
    }
}
