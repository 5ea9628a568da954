using System;
using UnityEngine;

/// <summary>
/// ARカメラ切り替えボタンの移動・回転
/// </summary>
public class CharacterViewARButtonCtrl : CharacterViewUIAnimationBase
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

    [SerializeField, Tooltip("ARカメラ切り替えボタン")]
    private ButtonCtrl m_ARButton;
    [SerializeField, Tooltip("ARカメラ切り替えボタンの画像 0:通常 1:ARカメラ中")]
    private Sprite[] m_ARModeSprites = new Sprite[2];

    /// <summary>
    /// ARカメラ切り替えボタンに登録
    /// </summary>
    public void SetARButtonCallback(Action callback)
    {
        m_ARButton.SetOnPointerClickCallback(callback, null);
    }

    /// <summary>
    /// ARカメラ中かでボタンの画像を切り替える
    /// </summary>
    public void SetARMode(bool isARMode)
    {
        m_ARButton.SetImageSprite(m_ARModeSprites[isARMode ? 1 : 0]);
    }
}
