/*
 * Derives the title slide button's portrait positions by mirroring its captured horizontal
 * position: (400, 300) gives right (400, −300) and left (−400, 300). Flipped layouts share these
 * vertical positions and shift only the horizontal one, by half the canvas overflow.
 */
using UnityEngine;

/// <summary>
/// タイトルをスライドさせる制御。
/// </summary>
public class CharacterViewWindowRotateButtonCtrl : CharacterViewUIAnimationBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        m_HorizontalPosition = m_RectTransform.localPosition;

        m_RightVerticalPosition = m_HorizontalPosition;
        m_RightVerticalPosition.y *= -1;

        m_LeftVerticalPosition = m_HorizontalPosition;
        m_LeftVerticalPosition.x *= -1;

        float offset = (m_MainCanvasRect.sizeDelta.x - m_CanvasScaler.referenceResolution.x) / 2;

        m_FlippedHorizontalPosition.x -= offset;
        m_FlippedHorizontalPosition.y = m_HorizontalPosition.y;

        m_FlippedRightVerticalPosition = m_RightVerticalPosition;
        m_FlippedLeftVerticalPosition = m_LeftVerticalPosition;
    }
}
