/*
 * Shifts each layout position by m_OnSystemButtonMoveRange when the caller asks, and otherwise
 * returns the base positions unchanged. Each override takes the base result first and then moves
 * it.
 */
using UnityEngine;

/// <summary>
/// 画面端に置くキャラクター閲覧UIの移動・回転の共通部分.
/// システムボタン表示中はその分ずらす.
/// </summary>
public class CharacterViewEdgeUIBase : CharacterViewEdgePositionBase
{
    /// <summary>
    /// システムボタン表示中は、その分ずらした座標
    /// </summary>
    public override Vector3 GetHorizontalPosition(bool isAddSystemButtonOffset)
    {
        Vector3 retPos = base.GetHorizontalPosition(isAddSystemButtonOffset);
        // The horizontal layout moves up, the right vertical layout moves right and the left
        // vertical layout moves left, all by the same range. For example, a range of 40 turns y
        // 100 into 140.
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
