using UnityEngine;

/// <summary>
/// 台詞ウィンドウの移動・回転
/// </summary>
public class CharacterViewMessageAnimationCtrl : CharacterViewUIAnimationBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        m_HorizontalPosition = m_RectTransform.localPosition;
    }
}
