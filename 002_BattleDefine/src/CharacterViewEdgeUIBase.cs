using UnityEngine;

/// <summary>
/// 画面端に置くキャラクター閲覧UIの移動・回転の共通部分.
/// 基準解像度より広い画面では画面端に寄せ、システムボタン表示中はその分ずらす.
/// </summary>
public class CharacterViewEdgeUIBase : CharacterViewUIAnimationBase
{
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        m_HorizontalPosition = m_RectTransform.localPosition;
        // 基準解像度より広い画面では、はみ出た幅の半分だけ画面端に寄せる
        float offset = (m_MainCanvasRect.sizeDelta.x - m_CanvasScaler.referenceResolution.x) / 2;

        m_RightVerticalPosition.x += offset;

        m_FlippedHorizontalPosition.x -= offset;
        m_FlippedHorizontalPosition.y = m_HorizontalPosition.y;

        m_FlippedLeftVerticalPosition.x -= offset;
    }

    /// <summary>
    /// システムボタン表示中は、その分ずらした座標
    /// </summary>
    public override Vector3 GetHorizontalPosition(bool isAddSystemButtonOffset)
    {
        Vector3 retPos = base.GetHorizontalPosition(isAddSystemButtonOffset);
        if (isAddSystemButtonOffset == true)
        {
            retPos.y += m_OnSystemButtonMoveRange;
        }
        return retPos;
    }

    public override Vector3 GetRightVerticalPosition(bool isAddSystemButtonOffset)
    {
        Vector3 retPos = base.GetRightVerticalPosition(isAddSystemButtonOffset);
        if (isAddSystemButtonOffset == true)
        {
            retPos.x += m_OnSystemButtonMoveRange;
        }
        return retPos;
    }

    public override Vector3 GetLeftVerticalPosition(bool isAddSystemButtonOffset)
    {
        Vector3 retPos = base.GetLeftVerticalPosition(isAddSystemButtonOffset);
        if (isAddSystemButtonOffset == true)
        {
            retPos.x -= m_OnSystemButtonMoveRange;
        }
        return retPos;
    }
}
