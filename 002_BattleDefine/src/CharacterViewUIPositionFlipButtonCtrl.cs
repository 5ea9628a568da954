/*
 * Positions and mirrors the button that switches the UI layout side, built on the shared
 * CharacterViewUIAnimationBase movement. Init derives the flipped and portrait positions from the
 * canvas size, the position getters choose between normal and flipped coordinates by
 * IsPositionFlipped, and the Animation overrides forward straight to the matching Move calls.
 */
using System;
using UnityEngine;

public class CharacterViewUIPositionFlipButtonCtrl : CharacterViewUIAnimationBase
{

    /// <summary> UIをスライドさせて画面外に出すボタン</summary>
    [SerializeField]
    private ButtonCtrl m_UIPositionFlipButton;

    /// <summary> UIをスライドさせて画面外に出すボタンのTransform</summary>
    [SerializeField]
    private RectTransform m_UIPositionFlipButtonTransform;

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Init()
    {
        // Call this once. The horizontal layout is captured from the current local position, and
        // offset is half the canvas width beyond the reference resolution; for example, canvas
        // 2436 and reference 1920 give 258. The offset is added to or subtracted from the stored x
        // values, so a second call would shift them again.
        m_HorizontalPosition = m_RectTransform.localPosition;
        float offset = (m_MainCanvasRect.sizeDelta.x - m_CanvasScaler.referenceResolution.x) / 2;

        m_RightVerticalPosition.x += offset;

        m_FlippedHorizontalPosition.x -= offset;
        m_FlippedHorizontalPosition.y = m_HorizontalPosition.y;

        m_FlippedLeftVerticalPosition.x -= offset;
    }

    /// <summary>
    /// 横画面に合わせて回転させる。
    /// </summary>
    public override void HorizontalAnimation()
    {
        HorizontalMove();
    }

    /// <summary>
    /// 縦に回転させる。
    /// </summary>
    public override void RightVerticalAnimation()
    {
        RightVerticalMove();
    }

    /// <summary>
    /// 上下逆さまの縦に回転させる。
    /// </summary>
    public override void LeftVerticalAnimation()
    {
        LeftVerticalMove();
    }

    /// <summary>
    /// 右下に移動する際の座標を取得
    /// </summary>
    /// <param name="isAddSystemButtonOffset">Systemの表示をしていない場合はオフセット</param>
    public override Vector3 GetRightVerticalPosition(bool isAddSystemButtonOffset)
    {
        // The system-button range is applied on the flipped side only. Flipped with the flag set
        // and a range of 200, x grows by 200; the unflipped position ignores the flag.
        if (IsPositionFlipped == true)
        {
            Vector3 retPos = m_FlippedRightVerticalPosition;

            if (isAddSystemButtonOffset == true)
            {
                retPos.x += m_OnSystemButtonMoveRange;
            }

            return retPos;
        }

        return m_RightVerticalPosition;
    }

    /// <summary>
    /// 左下に移動する際の座標を取得
    /// </summary>
    public override Vector3 GetLeftVerticalPosition(bool isAddSystemButtonOffset)
    {
        // This mirrors the right-side getter: the flipped left position is returned as is, and
        // only the unflipped one moves by the range, toward −x.
        if (IsPositionFlipped == true)
        {
            return m_FlippedLeftVerticalPosition;
        }

        Vector3 retPos = m_LeftVerticalPosition;

        if (isAddSystemButtonOffset == true)
        {
            retPos.x -= m_OnSystemButtonMoveRange;
        }

        return retPos;
    }

    /// <summary>
    /// 右側の座標に移動。
    /// </summary>
    public override void RightVerticalMove(float time)
    {
        // Plain moves never add the system-button range, and the local target is converted to
        // world space before WorldMove.
        Vector3 target_position = GetRightVerticalPosition(false);

        WorldMove(LocalPosToWorldPos(target_position), time);
    }

    /// <summary>
    /// 左側の座標に移動。
    /// </summary>
    public override void LeftVerticalMove(float time)
    {
        Vector3 target_position = GetLeftVerticalPosition(false);

        WorldMove(LocalPosToWorldPos(target_position), time);
    }

    /// <summary>
    /// システムボタンが押された際の座標移動 右
    /// </summary>
    public override void OnSystemButtonRightVerticalAnimation()
    {
        OnSystemButtonRightVerticalMove();
    }

    /// <summary>
    /// システムボタンが押された際の座標移動 左
    /// </summary>
    public override void OnSystemButtonLeftVerticalAnimation()
    {
        OnSystemButtonLeftVerticalMove();
    }

    /// <summary>
    /// UI位置反転ボタンに登録
    /// </summary>
    /// <param name="callback">ボタン押下時に呼ばれるコールバック</param>
    public void SetCallback(Action callback)
    {
        m_UIPositionFlipButton.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// 水平反転切り替え
    /// </summary>
    public void SetHorizontalFlip(bool isFlip)
    {
        // Taking the magnitude first stops repeated calls from toggling. A current x scale of −1.2
        // becomes 1.2 when isFlip is false and stays −1.2 when it is true.
        float width = Mathf.Abs(m_UIPositionFlipButtonTransform.localScale.x);
        m_UIPositionFlipButtonTransform.SetLocalScaleX(isFlip ? -width : width);
    }
}
