using UnityEngine;

/// <summary>
/// キャラ閲覧画面のUI背景の移動・回転
/// </summary>
public class CharacterViewBGCtrl : CharacterViewUIAnimationBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        m_HorizontalPosition = m_RectTransform.localPosition;
    }
}
