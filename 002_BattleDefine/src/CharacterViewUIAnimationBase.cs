/*
 * Moves, rotates and scales a UI element between a horizontal layout and two vertical layouts,
 * turned left or right, using iTween tweens. If the GameObject is inactive, it jumps straight to
 * the end value instead. Target positions are serialized local coordinates on the parent canvas.
 * IsPositionFlipped picks between the normal and flipped sets, and the chosen point is converted
 * to world space through the canvas RectTransform cached in Awake before it reaches WorldMove.
 * WorldMove raises IsMoving, and iTween clears it by calling OnMoveComplete. The Animation methods
 * start a move and a rotation together, and most durations default to Time.fixedDeltaTime *
 * ACTION_SPEED.
 */
using System;
using UnityEngine;
/// <summary>
/// アニメーション系
/// </summary>
public class CharacterViewUIAnimationBase : MonoBehaviour
{
	/// <summary>
	/// MainCanvasのRectTransform
	/// </summary>
    protected RectTransform m_MainCanvasRect;

    [SerializeField, Tooltip("ベースキャンバスのRectTransform")]
    protected RectTransform m_BaseContainerRect;
    [SerializeField, Tooltip("キャンバススケーラー")]
    protected UnityEngine.UI.CanvasScaler m_CanvasScaler;
    [SerializeField, Tooltip("自AnimationクラスのRectTransform")]
    protected RectTransform m_RectTransform;

    [SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_HorizontalPosition = Vector3.zero;
    [SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_RightVerticalPosition = Vector3.zero;
    [SerializeField, Tooltip("移動するオブジェクト")]
    GameObject m_RotationTarget;
    [SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_LeftVerticalPosition = Vector3.zero;

    /// <summary>
    /// A 90-degree turn about the Z axis. LeftVerticalRotate uses it as is, and RightVerticalRotate
    /// negates it to -90.
    /// </summary>
    protected readonly static Vector3 ROTATE = new Vector3(0f, 0f, 90f);
	[SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_FlippedHorizontalPosition = Vector3.zero;
    [SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_FlippedRightVerticalPosition = Vector3.zero;
    [SerializeField, Tooltip("移動するオブジェクト")]
    protected Vector3 m_FlippedLeftVerticalPosition = Vector3.zero;

    [SerializeField, Tooltip("縦回転時の縮小サイズ")]
    protected Vector3 m_VerticalScale = Vector3.one;

    /// <summary>
    /// Static and writable, so one value is shared by every instance. Durations scale with it: with
    /// a fixed timestep of 0.02 s, 0.02 * 60 gives a 1.2 s tween.
    /// </summary>
    protected static float ACTION_SPEED = 60;

    [SerializeField, Tooltip("システムボタン移動時の移動量")]
    protected float m_OnSystemButtonMoveRange = 120f;

    /// <summary>
    /// キャラ移動中フラグ
    /// </summary>
    public bool IsMoving { get; private set; }
    /// <summary>
    /// 上下反転したポジションを使用するかどうか
    /// </summary>
    public bool IsPositionFlipped { get; set; }

    protected BaseDebug m_BaseDebug = new BaseDebug();

    public float ActionSpeed { get { return ACTION_SPEED; } }

    void Awake()
	{
		// Searches this object and its ancestors for a Canvas. If none is found, GetComponent is
		// called on null and throws. Every canvas-to-world conversion depends on this cached rect,
		// so moves must not run before Awake.
		this.m_MainCanvasRect = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    public virtual void Init()
    {
		
    }

    public Vector3 GetRotate()
    {
        // Reads the world Euler angles of m_RectTransform, not of m_RotationTarget, so it can
        // differ from the rotated object.
        return m_RectTransform.eulerAngles;
    }

    /// <summary>
    /// サイズ変更指示出し
    /// </summary>
    /// <param name="scale">拡大縮小するサイズ</param>
    /// <param name="time">アニメーション時間</param>
    protected void ScaleTo(Vector3 scale, float time)
    {
        if (gameObject.activeSelf)
        {
            // An inactive object would not run the tween, so the else branch applies the final
            // scale at once.
            iTween.ScaleTo(gameObject, scale, time);
        }
        else
        {
            gameObject.transform.localScale = scale;
        }
    }

    /// <summary>
    /// サイズ変更指示出し
    /// </summary>
    public virtual void VerticalScale()
    {
        ScaleTo(m_VerticalScale, Time.fixedDeltaTime * ACTION_SPEED);
    }

    /// <summary>
    /// サイズ変更指示出し
    /// </summary>
    public virtual void HorizontalScale()
    {
        ScaleTo(Vector3.one, Time.fixedDeltaTime * ACTION_SPEED);
    }

    /// <summary>
    /// 回転
    /// </summary>
    /// <param name="rotate">回転したい角度</param>
    /// <param name="time">アニメーション時間（重いとき　Time.deltaTimeをかけると見栄え良し）</param>
    protected void RotateTo(Vector3 rotate, float time)
    {
        // Uses the object's own GameObject when no separate rotation target is assigned.
        var rotationTarget = m_RotationTarget != null ? m_RotationTarget : gameObject;
        if (rotationTarget == null)
        {
            m_BaseDebug.LogErrorFormat("{0}のRotationTargetが設定されていません", this.gameObject.name);
            return;
        }

        if (rotationTarget.gameObject.activeSelf)
        {
            iTween.RotateTo(rotationTarget, rotate, time);
        }
        else
        {
            // Writes local Euler angles directly, so an inactive target still ends in the
            // requested orientation.
            rotationTarget.transform.localEulerAngles = rotate;
        }
    }

    /// <summary>
    /// 水平回転指示出し
    /// </summary>
    public virtual void HorizontalRotate()
    {
        RotateTo(Vector3.zero, Time.fixedDeltaTime * ACTION_SPEED);
    }

    /// <summary>
    /// 右縦回転指示出し
    /// </summary>
    public virtual void RightVerticalRotate()
    {
        // Produces (0, 0, -90).
        RotateTo(ROTATE * -1f, Time.fixedDeltaTime * ACTION_SPEED);
    }
    /// <summary>
    /// 左縦回転指示出し
    /// </summary>
    public virtual void LeftVerticalRotate()
    {
        RotateTo(ROTATE, Time.fixedDeltaTime * ACTION_SPEED);
    }
    /// <summary>
    /// メインキャンバス上のローカル座標をワールド座標に変換
    /// </summary>
    /// <param name="localPos">変換したいローカル座標</param>
    protected Vector3 LocalPosToWorldPos(Vector3 localPos)
    {
        var canvasRect = m_MainCanvasRect;
        // Treats the value as a point in the canvas's local space and returns its world position.
        return canvasRect.TransformPoint(localPos);
    }

    public virtual void HorizontalMove(float time)
	{
        // The flip flag only changes which serialized point is read. The conversion and tween are
        // the same either way.
        var localPosition = IsPositionFlipped ? m_FlippedHorizontalPosition : m_HorizontalPosition;
        WorldMove(LocalPosToWorldPos(localPosition), time);
    }

    /// <summary>
    /// 座標指示出し
    /// </summary>
    public virtual void HorizontalMove()
    {
        HorizontalMove(Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void RightVerticalMove(float time)
	{
        var localPosition = IsPositionFlipped ? m_FlippedRightVerticalPosition : m_RightVerticalPosition;
        WorldMove(m_MainCanvasRect.TransformPoint(localPosition), time);
    }

    /// <summary>
    /// 座標指示出し
    /// </summary>
    public virtual void RightVerticalMove()
    {
        RightVerticalMove(Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void LeftVerticalMove(float time)
	{
        var localPosition = IsPositionFlipped ? m_FlippedLeftVerticalPosition : m_LeftVerticalPosition;
        WorldMove(m_MainCanvasRect.TransformPoint(localPosition), time);
    }

    /// <summary>
    /// 座標指示出し
    /// </summary>
    public virtual void LeftVerticalMove()
    {
        LeftVerticalMove(Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void Move(Vector3 pos, float time)
	{
        WorldMove(LocalPosToWorldPos(pos), time);
    }

    public virtual void WorldMove(Vector3 pos, float time)
	{
        if (gameObject.activeSelf)
        {
            // Only the tweened path raises IsMoving. The inactive path snaps into place and leaves
            // the flag as it was.
            IsMoving = true;
            // iTween sends the "OnMoveComplete" message to this GameObject when the tween ends.
            // This is the only thing that clears IsMoving, so renaming that method would leave the
            // flag stuck at true.
            iTween.MoveTo(gameObject, iTween.Hash(
            "position", pos,
            "time", time,
            "oncompletetarget", gameObject,
            "oncomplete", "OnMoveComplete"));
        }
        else
        {
            gameObject.transform.position = pos;
        }
    }

    public virtual void WorldMove(Vector3 pos)
    {
        // Same move with the default duration. The position is already in world space, so it is
        // not converted.
        WorldMove(pos, Time.fixedDeltaTime * ACTION_SPEED);
    }

    /// <summary>
    /// 移動完了時に呼ばれる
    /// </summary>
    void OnMoveComplete()
    {
        // Called by name through iTween's oncomplete callback, not directly.
        IsMoving = false;
    }

    /// <summary>
    /// 水平移動、水平回転指示出し
    /// </summary>
    public virtual void HorizontalAnimation()
	{
		// Both calls only start tweens, so the move and the rotation run at the same time rather
		// than one after the other.
		HorizontalMove();
		HorizontalRotate();
	}

    /// <summary>
    /// 右縦移動、右縦回転指示出し
    /// </summary>
    public virtual void RightVerticalAnimation()
    {
        RightVerticalMove();
        RightVerticalRotate();
    }

    /// <summary>
    /// 左縦移動、左縦回転指示出し
    /// </summary>
    public virtual void LeftVerticalAnimation()
    {
        LeftVerticalMove();
        LeftVerticalRotate();
    }

    /// <summary>
    /// 回転を設定
    /// </summary>
    /// <param name="rotate">回転</param>
    public virtual void SetRotarion(Vector3 rotate)
    {
        // A missing RectTransform is logged with LogFormat and the call returns without a change.
        // The rotation is applied instantly, with no tween, and m_RotationTarget is not touched.
        if (m_RectTransform == null)
        {
            m_BaseDebug.LogFormat("{0}のRectTransformが設定されていません", this.gameObject.name);
            return;
        }

        m_RectTransform.localRotation = Quaternion.Euler(rotate);
    }

    /// <summary>
    /// 座標を設定
    /// </summary>
    /// <param name="localposition">座標</param>
    public virtual void SetPosition(Vector3 localposition)
    {
        if (m_RectTransform == null)
        {
            m_BaseDebug.LogFormat("{0}のRectTransformが設定されていません", this.gameObject.name);
            return;
        }

        m_RectTransform.localPosition = localposition;
    }

    /// <summary>
    /// RectTransformのパラメーターを初期化
    /// </summary>
    public virtual void InitRectTransform()
    {
        if (m_RectTransform == null)
        {
            m_BaseDebug.LogFormat("{0}のRectTransformが設定されていません", this.gameObject.name);
            return;
        }

        // Snaps back to the non-flipped horizontal layout with zero rotation and unit scale,
        // without tweens. It also clears the rotation target's angles and the flip flag, so later
        // moves read the normal position set.
        m_RectTransform.localPosition = m_HorizontalPosition;
        m_RectTransform.localEulerAngles = Vector3.zero;
        m_RectTransform.localScale = Vector3.one;
        if (m_RotationTarget != null)
        {
            m_RotationTarget.transform.localEulerAngles = Vector3.zero;
        }

		IsPositionFlipped = false;
	}

	public virtual void SetAnchoredPosition(Vector3 anchoredPosition)
	{
		if (m_RectTransform == null)
		{
			m_BaseDebug.LogFormat("{0}のRectTransformが設定されていません", this.gameObject.name);
			return;
		}

		// The anchored position is measured from the RectTransform's anchors, not from the canvas
		// origin the move methods use.
		m_RectTransform.anchoredPosition = anchoredPosition;
	}

	/// <summary>
	/// Maps each window direction to its position getter and passes isAddSystemButtonOffset through
	/// unchanged. Any enum value not listed throws ArgumentException.
	/// </summary>
	public virtual Vector3 GetMoveTargetPosition(CharaViewWindowDirection windowDirection, bool isAddSystemButtonOffset)
    {
        switch (windowDirection)
        {
            case CharaViewWindowDirection.Horizontal:
                return GetHorizontalPosition(isAddSystemButtonOffset);

            case CharaViewWindowDirection.Vertical_From_Orientation_Right:
                return GetRightVerticalPosition(isAddSystemButtonOffset);

            case CharaViewWindowDirection.Vertical_From_Orientation_Left:
                return GetLeftVerticalPosition(isAddSystemButtonOffset);
            
            default:
                throw new ArgumentException("GetSlideMoveTargetPosition Unknown WindowDirection : " + windowDirection);
        }
    }

    public virtual Vector3 GetHorizontalPosition(bool isAddSystemButtonOffset)
    {
        // Returns the canvas-local point without converting it. Callers that want to move must
        // convert it, as the OnSystemButton methods do.
        return IsPositionFlipped ? m_FlippedHorizontalPosition : m_HorizontalPosition;
    }

    public virtual Vector3 GetRightVerticalPosition(bool isAddSystemButtonOffset)
    {
        return IsPositionFlipped ? m_FlippedRightVerticalPosition : m_RightVerticalPosition;
    }

    public virtual Vector3 GetLeftVerticalPosition(bool isAddSystemButtonOffset)
    {
        return IsPositionFlipped ? m_FlippedLeftVerticalPosition : m_LeftVerticalPosition;
    }

    public virtual void OnSystemButtonHorizontalMove()
    {
        // Passes true to the getter and then follows the same conversion and default-duration move
        // as HorizontalMove.
        var localPosition = GetHorizontalPosition(true);
        WorldMove(this.LocalPosToWorldPos(localPosition), Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void OnSystemButtonRightVerticalMove()
    {
        var localPosition = GetRightVerticalPosition(true);
        WorldMove(this.LocalPosToWorldPos(localPosition), Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void OnSystemButtonLeftVerticalMove()
    {
        var localPosition = GetLeftVerticalPosition(true);
        WorldMove(this.LocalPosToWorldPos(localPosition), Time.fixedDeltaTime * ACTION_SPEED);
    }

    public virtual void OnSystemButtonHorizontalAnimation()
    {
        OnSystemButtonHorizontalMove();
		// Rotation is the same as in the normal horizontal animation. Only the move goes through
		// the system-button path.
		HorizontalRotate();
	}

    public virtual void OnSystemButtonRightVerticalAnimation()
    {
        OnSystemButtonRightVerticalMove();
        RightVerticalRotate();
    }

    public virtual void OnSystemButtonLeftVerticalAnimation()
    {
        OnSystemButtonLeftVerticalMove();
        LeftVerticalRotate();
    }

	
}
