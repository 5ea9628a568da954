/*
 * Records an edge UI element's layout positions from where it currently sits, then pushes them
 * toward the screen edges when the canvas is wider than the reference resolution.
 */
using UnityEngine;

/// <summary>
/// 画面端に置くキャラクター閲覧UIの座標の初期化.
/// 基準解像度より広い画面では画面端に寄せる.
/// </summary>
public class CharacterViewEdgePositionBase : CharacterViewUIAnimationBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        // The position is taken from the current placement, so Init has to run before the element
        // is moved.
        m_HorizontalPosition = m_RectTransform.localPosition;
        // 基準解像度より広い画面では、はみ出た幅の半分だけ画面端に寄せる
        float offset = (m_MainCanvasRect.sizeDelta.x - m_CanvasScaler.referenceResolution.x) / 2;

        // Example: a canvas 1500 wide against a reference of 1334 gives an offset of 83, moving
        // this position 83 right and the flipped positions 83 left. A narrower canvas gives a
        // negative offset and pulls them inward.
        m_RightVerticalPosition.x += offset;

        m_FlippedHorizontalPosition.x -= offset;
        m_FlippedHorizontalPosition.y = m_HorizontalPosition.y;

        m_FlippedLeftVerticalPosition.x -= offset;
    }
}
