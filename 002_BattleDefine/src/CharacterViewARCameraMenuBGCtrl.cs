/*
 * Edge-positioned menu background that can be mirrored horizontally.
 */
using UnityEngine;

/// <summary>
/// ARカメラメニューの背景の移動・回転
/// </summary>
public class CharacterViewARCameraMenuBGCtrl : CharacterViewEdgeUIBase
{
    /// <summary>
    /// 水平反転切り替え
    /// </summary>
    public void SetHorizontalFlip(bool isFlip)
    {
        // Taking the absolute value makes the result depend only on isFlip. A scale of 1.5 or -1.5
        // becomes -1.5 when flipped and 1.5 otherwise.
        float width = Mathf.Abs(m_RectTransform.localScale.x);
        m_RectTransform.SetLocalScaleX(isFlip ? -width : width);
    }
}
