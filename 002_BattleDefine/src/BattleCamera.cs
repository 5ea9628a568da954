/*
 * Runs the battle camera rig: this object is a pivot whose child cameras sit back along local z to
 * zoom, use field of view as the lens, and turn the rig through its local Euler angles. Awake
 * copies the serialized tuning into an Init set and a per-stage Default set and wires four
 * accelerators to private setters. Init must run before UpdateManual does anything. Each
 * UpdateManual advances the accelerators on unscaled time, eases a stored look position toward the
 * followed character within the stage's move area, and hands that position to a vibration
 * component as its center. PlayEffect maps string-keyed effect data onto these controls, and a
 * "Default" parameter also changes what the resets restore.
 */
using UnityEngine;
using System;
// UnityEngine.UI is required to add UI Elements
using UnityEngine.UI;

public class BattleCamera : MonoBehaviour
{
	/// <summary>
	/// 固定カメラ用
	/// </summary>
	[SerializeField] private float m_LimitStageBottomOffset = 4.0f;

	// デフォルトの傾き、また画像はデフォルト11.89°で作成してある為、基準になる。
	private const float DEFAULT_ANGLE = 11.89f;
	/// <summary>
	/// Sine and cosine of the base pitch give the camera's height and its distance behind the look
	/// point in the unlimited-move clamp in GetViewPos.
	/// </summary>
	readonly float COS_DEFAULT_ANGLE = Mathf.Cos( BaseUtility.Deg2Rad( DEFAULT_ANGLE ) );
	readonly float SIN_DEFAULT_ANGLE = Mathf.Sin( BaseUtility.Deg2Rad( DEFAULT_ANGLE ) );

	/// <summary>
	/// Multiplies camera height to get how far ahead of the camera the lower edge of the view meets
	/// the ground, used only in the unlimited-move clamp.
	/// </summary>
	readonly float TAN_DEFAULT_VIEW_ANGLE = Mathf.Tan( BaseUtility.Deg2Rad( 72.11f ) );

	// デフォルトのz軸方向のズーム
	private const float DEFAULT_FOV = 12.0f;
	/// <summary>
	/// Per unit that the look point drops below the initial lower limit, the horizontal range
	/// narrows by this on each side (about 0.2126).
	/// </summary>
	readonly float TAN_DEFAULT_FOV = Mathf.Tan( BaseUtility.Deg2Rad( DEFAULT_FOV ) );

	/// <summary>
	/// 注視点オフセット
	/// </summary>
	[SerializeField] private Vector3 m_LookOffset = new Vector3( 0f, 1f, 0f );

	/// <summary>
	/// 注視点の追従の速さ
	/// </summary>
	[SerializeField] private float m_LookSpeed = 16.0f;

	/// <summary>
	/// オブジェクトとの距離
	/// </summary>
	[SerializeField] private float m_LookZoom = 10.0f;

	/// <summary>
	/// カメラのレンズ焦点距離調整
	/// </summary>
	[SerializeField] private float m_LookLens = 12.0f;

	/// <summary>
	/// プレイ領域左上のオフセット
	/// </summary>
	[SerializeField] private Vector2 m_LimitOffsetTopLeft = new Vector2( 4.75f, 3.5f );

	/// <summary>
	/// プレイ領域右下のオフセット
	/// </summary>
	[SerializeField] private Vector2 m_LimitOffsetButtomRight = new Vector2( 4.75f, -4.25f );

	/// <summary>
	/// BG表示調整用のオフセット（重力方向に下げる）
	/// </summary>
	[SerializeField] private float m_ExHeight = 0f;

	/// <summary>
	/// 撮影時のズーム値
	/// </summary>
	[SerializeField] private float m_DefaultZoom = 24f;

	/// <summary>
	/// 初期Zoom
	/// </summary>
	private float m_InitZoom;

	/// <summary>
	/// 撮影時のレンズを広角にする値
	/// </summary>
	[SerializeField] private float m_DefaultLens = 12f;

    /// <summary>
    /// 指定カメラ取得
    /// </summary>
    [SerializeField] private Camera m_ScreenCaptureCamera;

	/// <summary>
	/// デバッグ表示
	/// </summary>
	[SerializeField] private bool m_DebugView = false;

	/// <summary>
	/// 初期の視点注視点オフセット
	/// </summary>
	private Vector3 m_DefaultLookOffset;

	/// <summary>
	/// ステージ毎に調整する為の覚えておく初期オフセット
	/// </summary>
	private Vector3 m_InitLookOffset;

	/// <summary>
	/// 初期・撮影時のプレイ領域左上のオフセット
	/// </summary>
	private Vector2 m_DefaultLimitOffsetTopLeft;

	/// <summary>
	/// 初期・撮影時のプレイ領域右下のオフセット
	/// </summary>
	private Vector2 m_DefaultLimitOffsetButtomRight;

	/// <summary>
	/// 初期プレイ領域左上のオフセット
	/// </summary>
	private Vector2 m_InitLimitOffsetTopLeft;

	/// <summary>
	/// 初期プレイ領域右下のオフセット
	/// </summary>
	private Vector2 m_InitLimitOffsetButtomRight;

	/// <summary>
	/// BG表示調整用のオフセット（重力方向に下げる）
	/// </summary>
	private float m_DefaultExHeight = 0f;

	/// <summary>
	/// ステージ毎に調整する為の覚えておく初期
	/// </summary>
	private float m_InitExHeight = 0f;

	/// <summary>
	/// 注視点の追従の初期速度
	/// </summary>
	private float m_DefaultLookSpeed = 16.0f;
	/// <summary>
	/// Read-only views of the current play-area margins; they change through PlayEffect and
	/// ResetLimitOffset.
	/// </summary>
	public Vector2 LimitOffsetTopLeft { get { return m_LimitOffsetTopLeft; } }
    public Vector2 LimitOffsetButtomRight { get { return m_LimitOffsetButtomRight; } }
    public Camera ScreenCaptureCamera { get { return m_ScreenCaptureCamera; } }

    private bool m_FinishAtHighPlace = false;
	public bool FinishAtHighPlace
	{
		get
		{
			return m_FinishAtHighPlace;
		}
		set
		{
			m_FinishAtHighPlace = value;
		}
	}

	private bool m_IsLookStageSide = false;
	public bool IsLookStageSide
	{
		get
		{
			return m_IsLookStageSide;
		}
		set
		{
			m_IsLookStageSide = value;
		}
	}


	private bool m_IsLookStageHeight = false;
	public bool IsLookStageHeight
	{
		get
		{
			return m_IsLookStageHeight;
		}
		set
		{
			m_IsLookStageHeight = value;
		}
	}

	private bool m_IsSafeUnlimitMove = false;
	public bool IsSafeUnlimitMove
	{
		get
		{
			return m_IsSafeUnlimitMove;
		}
		set
		{
			m_IsSafeUnlimitMove = value;
		}
	}

    /// <summary>
    /// Returns the first camera that Awake collected. With no child camera, the array is empty and
    /// this throws.
    /// </summary>
    public Camera TargetCamera
    {
        get
        {
            return m_TargetCameras[0];
        }
    }



	private Camera [] m_TargetCameras;

	public Vector3 DefaultLookOffset { get{ return m_DefaultLookOffset; } }
	public Vector3 LookOffset { get{ return m_LookOffset; } set{ m_LookOffset = value; } }
	public float LookLens { get{ return m_LookLens; } }

	/// <summary>
	/// The setter writes through to the transform, so every rotation from RotTo or ResetRot shows
	/// at once.
	/// </summary>
	public Vector3 Angle
	{
		get
		{
			return m_Angle;
		}
		private set
		{
			m_Angle = value;
			transform.localEulerAngles = value;
		}
	}

	public Vector3 DefaultAngle { get; private set; }

	private BattleVib m_BattleVib;


	public BattleCharacterBase  LookTarget { get{ return m_LookTarget; } set{ m_LookTarget = value; } }
	private BattleCharacterBase m_LookTarget;

	/// <summary>
	/// Smoothed look position. SetPos, MoveTo and the follow step in UpdateManual change it, and it
	/// leaves this class only as the vibration center.
	/// </summary>
	private Vector3 m_Positon;


	/// <summary>
	/// Tweens for position, zoom, lens and rotation; each calls back into SetPos, SetZoom, SetLens
	/// or SetRot while it runs.
	/// </summary>
	private BattleEventObjectVector3 m_PosAccele;
	private BattleEventObjectFloat m_ZoomAccele;
	private BattleEventObjectFloat m_LensAccele;
	private BattleEventObjectVector3 m_RotAccele;

	private float m_BaseAspect;

	/// <summary>
	/// Inverse of the CameraPos mapping. A local z of -24 with a rate of 0.889 reads back as a zoom
	/// of about 27.
	/// </summary>
	private float CurrentZoom { get{ return -TargetCamera.transform.localPosition.z / ZoomToZPosRate; } }
	/// <summary>
	/// Reference canvas aspect divided by the live camera aspect; it is below 1 when the screen is
	/// wider than the reference. Valid only after Init sets m_BaseAspect.
	/// </summary>
	private float ZoomToZPosRate { get{ return m_BaseAspect / TargetCamera.aspect; } }
	public float DefaultZoom{ get{ return m_DefaultZoom; } }
	public float DefaultLens{ get{ return m_DefaultLens; } }

	bool m_IsInit = false;

	private float CameraPosZ
	{
		set
		{
			for (int i = 0; i < m_TargetCameras.Length; ++i)
			{
				Camera targetCamera = m_TargetCameras[i];
				targetCamera.transform.localPosition = new Vector3 (targetCamera.transform.localPosition.x, targetCamera.transform.localPosition.y, value * ZoomToZPosRate);
			}
		}
	}

	/// <summary>
	/// Sets x and y on every camera unchanged but scales z by ZoomToZPosRate, so zoom values are
	/// stated in reference-aspect units.
	/// </summary>
	private Vector3 CameraPos
	{
		set
		{
			for (int i = 0; i < m_TargetCameras.Length; ++i)
			{
				Camera targetCamera = m_TargetCameras[i];
				targetCamera.transform.localPosition = new Vector3 (value.x, value.y, value.z * ZoomToZPosRate);
			}
		}
	}

	/// <summary>
	/// プレイ領域
	/// </summary>
	public Rect ScreenRect
	{
		get
		{
			// The rect's origin is the pivot minus the top-left margin, with x from world x and y
			// from world z. The width is the sum of both x margins, so the defaults give 4.75 +
			// 4.75 = 9.5.
			return new Rect( transform.position.x - m_LimitOffsetTopLeft.x, transform.position.z - m_LimitOffsetTopLeft.y, (m_LimitOffsetButtomRight.x + m_LimitOffsetTopLeft.x), (m_LimitOffsetButtomRight.y + m_LimitOffsetTopLeft.y) );
		}
	}

	/// <summary>
	/// プレイ領域
	/// </summary>
	public Rect ScreenRectMoveEnd
	{
		get
		{
			// Same rect but centred on where the look target would settle at the default zoom. It
			// dereferences m_LookTarget, so a target must be set.
			Vector3  lookTragetPos = GetLookTargetViewPos( m_DefaultZoom );

			return new Rect( lookTragetPos.x - m_LimitOffsetTopLeft.x, lookTragetPos.z - m_LimitOffsetTopLeft.y, (m_LimitOffsetButtomRight.x + m_LimitOffsetTopLeft.x), (m_LimitOffsetButtomRight.y + m_LimitOffsetTopLeft.y) );
		}
	}

	bool m_IsCameraLookAtAll = false;
	float m_CameraMinHeight = 0.0f;
	Vector3 m_Angle;
    protected BaseDebug m_BaseDebug = new BaseDebug();

    void OnDestroy()
    {
		m_PosAccele = null;
		m_ZoomAccele = null;
		m_LensAccele = null;
		m_RotAccele = null;
    }

	void Awake()
	{
		// The true argument also gathers inactive cameras, and they all get the same zoom, lens
		// and parent.
		m_TargetCameras = GetComponentsInChildren<Camera>(true);

		// Both the Init and Default copies start from the inspector values. Init copies stay fixed
		// after this, while Default copies are the per-stage values that ResetOnStage rebuilds
		// from Init.
		m_InitZoom = m_DefaultZoom;
		m_LookZoom = m_DefaultZoom;
		m_LookLens = m_DefaultLens;

		m_InitLookOffset = m_LookOffset;
		m_DefaultLookOffset = m_LookOffset;

		m_InitLimitOffsetTopLeft = m_LimitOffsetTopLeft; 	
		m_InitLimitOffsetButtomRight = m_LimitOffsetButtomRight; 	

		m_DefaultLimitOffsetTopLeft = m_LimitOffsetTopLeft; 	
		m_DefaultLimitOffsetButtomRight = m_LimitOffsetButtomRight; 	

		m_InitExHeight = m_ExHeight; 	
		m_DefaultExHeight = m_ExHeight; 	

		m_DefaultLookSpeed = m_LookSpeed;

		DefaultAngle = Angle = transform.localEulerAngles;

		m_BattleVib = gameObject.AddComponent<BattleVib>();
		// Vibration is stepped from UpdateManual rather than by itself, so shake and follow stay
		// in one update order.
		m_BattleVib.IsAutoUpdate = false;



		m_PosAccele = new BattleEventObjectVector3();
		m_ZoomAccele = new BattleEventObjectFloat();
		m_LensAccele = new BattleEventObjectFloat();
		m_RotAccele = new BattleEventObjectVector3 ();

		m_PosAccele.Init( Vector3.zero, SetPos );
		m_ZoomAccele.Init( m_DefaultZoom, SetZoom );
		m_LensAccele.Init( m_LookLens, SetLens );
		m_RotAccele.Init(DefaultAngle, SetRot );
	}

	/// <summary>
	/// Requires SQ_BattleCtrl's canvas scaler to exist, because the aspect rate used by every zoom
	/// conversion is fixed here.
	/// </summary>
	public void Init (Vector3 pos, bool isReverseScroll)
	{
		// カメラを注視点の子へ
		for (int i = 0; i < m_TargetCameras.Length; ++i)
		{
			m_TargetCameras[i].transform.SetParent (transform, false);
			m_TargetCameras[i].fieldOfView = m_DefaultLens;
		}

		var resoluion = SQ_BattleCtrl.Instance.CanvasScaler.referenceResolution;
		m_BaseAspect = resoluion.x / resoluion.y;

		// 縦長で画面にカメラが入りきらない場合
		if (m_IsLookStageHeight && ZoomToZPosRate < 1.0f)
		{
			// Dividing by the rate cancels it in CameraPos. With a reference aspect of 1.778 and a
			// screen of 2.0 the rate is 0.889, a zoom of 24 becomes 27, and the camera stays at z
			// -24 instead of moving in. The zero-time tween sets the accelerator to the new value.
			m_DefaultZoom = m_DefaultZoom / ZoomToZPosRate;
			m_LookZoom = m_DefaultZoom;
			m_ZoomAccele.AcceleTo(m_DefaultZoom, m_DefaultZoom, 0.0f, 1.0f, 1.0f, BattleAcceleFlip.ACCELE_TYPE.LINEAR);
		}

		// 注視点のオフセット
		CameraPos = new Vector3( 0, 0, -m_DefaultZoom );

		// 注視点のオフセット
	    if (isReverseScroll)
	    {
	        // Mirrors the horizontal look offset so the camera leads in the other scroll
	        // direction. The Default copy is flipped too, so later ResetLookOffset keeps the
	        // mirror.
	        m_LookOffset.x = -m_LookOffset.x;
			m_DefaultLookOffset.x = -m_DefaultLookOffset.x;
	    }

		SetPos( pos + m_LookOffset );

		m_IsInit = true;
	}

	public void Release()
	{
		m_IsInit = false;
	}

	public void UpdateManual ()
	{
		// Does nothing until Init has run, after Release, or while the component is disabled.
		if ( !m_IsInit || !enabled ) return;
		m_ZoomAccele.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoScale );
		m_LensAccele.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoScale );
		m_PosAccele.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoScale );
		m_RotAccele.UpdateManual( SQ_BattleCtrl.Instance.GameDeltTimeNoScale );

		//// アクセラ終了時
		if ( !m_PosAccele.IsMoving && m_LookTarget != null && m_LookTarget.CameraTraceEnable)
		{
			// Follows only while no MoveTo tween is running. Each frame it closes 1/m_LookSpeed of
			// the gap, so with speed 16 an 8-unit gap shrinks by 0.5; the motion is frame-rate
			// dependent.
			Vector3 lookTragetPos = GetLookTargetViewPos( CurrentZoom );

			SetPos( m_Positon + (lookTragetPos - m_Positon) / m_LookSpeed );
		}

		// For an IsCommon target outside an event, any zoom heading to a value other than
		// DefaultZoom is turned back to DefaultZoom over 0.2 s. This repeats until the tween's end
		// value matches.
		if ( m_LookTarget != null && m_LookTarget.IsCommon && !Mathf.Approximately( m_ZoomAccele.End, m_DefaultZoom ) && !SQ_BattleCtrl.Instance.IsEvent )
		{
			ResetZoomDefaultTime();
		}

		// Applies the depth-based height bias before the position becomes the shake center.
		m_BattleVib.VibCenter = GetExPos( m_Positon );

		// UpdateManualにするとVIB更新処理とCamera描画処理のタイミングがずれるっぽい
		m_BattleVib.ManualUpdate();
	}

    public bool IsInScreen(BattleCharacterBase chara)
    {
		// With an outset of 0 the test is strict, so a character exactly on an edge counts as
		// outside.
		int outsetScreen = 0;
		float lookLeftScreen = GetScreenSide(-3f);
		float lookRightScreen = GetScreenSide(3f);

		return ((lookLeftScreen - outsetScreen) < chara.transform.position.x && chara.transform.position.x < (lookRightScreen + outsetScreen));
    }

	/// <summary>
	/// オフセット作るの面倒なのでoffsetはdefaultZoom基準とする。
	/// また、近距離距離カメラ時のブレに合わせて、0.9倍でチェックを作る。そうしないと、不意に画面外に出たり入ったりする。
	/// </summary>
	/// <returns>The screen side.</returns>
	/// <param name="offset">Offset.</param>
	public float GetScreenSide(float offset)
	{
		// Scales the offset by the current zoom against DefaultZoom. At zoom 12 with a default of
		// 24, an offset of 3 gives 1.5 units from the pivot's x.
		return transform.position.x + (offset * m_LookZoom / DefaultZoom);
	}

    public bool IsOutScreen(BattleCharacterBase chara)
    {
        Rect rect = ScreenRect;
		int outsetScreen = 0;

		// 背景が狭くなる為、そんなに外部処理しないので、参照範囲で小さくしている
		rect.xMin = transform.position.x - m_LookZoom / 5f;
		rect.xMax = transform.position.x + m_LookZoom / 5f;

		return (chara.transform.position.x < rect.xMin - outsetScreen || rect.xMax + outsetScreen < chara.transform.position.x);
    }

	/// <summary>
	/// 中心位置がOffset分だけ強制移動してしまうので、詰めよう
	/// </summary>
	/// <returns>The view position.</returns>
	/// <param name="lookat">Lookat.</param>
	/// <param name="zoom">Zoom.</param>
	private Vector3 GetViewPos( Vector3 lookat, float zoom )
	{
		// ステージ制限領域の取得
		Rect rect = SQ_BattleCtrl.Instance.Map.MoveArea;

		// カメラの制限
		float limitMaxZ = rect.yMax - m_LimitOffsetTopLeft.y;
		// The bottom-right y margin is added to the lower bound. With the default of -4.25, the
		// look point may sit 4.25 below the area's yMin.
		float limitMinZ = rect.yMin + m_LimitOffsetButtomRight.y;

		float minlookZ = limitMinZ;

		// -----------------------------------
		// 前後の範囲取得
		// -----------------------------------
		lookat.z = Mathf.Min( lookat.z, limitMaxZ );
		// Min runs before Max, so if the limits cross, the lower bound wins.
		lookat.z = Mathf.Max( lookat.z, limitMinZ );

		if (IsSafeUnlimitMove)
		{
			// zoomに応じて、視野角に応じて低い場所が見えてマズイので、ギリギリの低い場所を算出
			float cameraBackZ		= COS_DEFAULT_ANGLE * zoom * ZoomToZPosRate;
			float height 		= SIN_DEFAULT_ANGLE * zoom * ZoomToZPosRate + lookat.y;
			float lowEdgeReachZ		= TAN_DEFAULT_VIEW_ANGLE * height;
			float lowEdgeBehindLookZ		= cameraBackZ - lowEdgeReachZ;

			minlookZ = rect.yMin - m_LimitStageBottomOffset + lowEdgeBehindLookZ;
			lookat.z = Mathf.Max( lookat.z, minlookZ );
		}

		// -----------------------------------
		// 左右の範囲取得
		// -----------------------------------
		if (IsLookStageSide)
		{
			// At zooms below the default the range widens by 4 × (1 − zoom/default). Zoom 12
			// against 24 adds 2 units on each side; zoom 48 removes 4.
			lookat.x = Mathf.Min( lookat.x, rect.xMax - m_LimitOffsetButtomRight.x + 4f * (1f - zoom / m_DefaultZoom) );
			lookat.x = Mathf.Max( lookat.x, rect.xMin + m_LimitOffsetTopLeft.x - 4f * (1f - zoom / m_DefaultZoom) );
		}
		else
		{
			// Same widening as the stage-side branch, but measured against the zoom captured in
			// Awake rather than the current default.
			float limitMaxX = rect.xMax - m_LimitOffsetButtomRight.x + 4f * (1f - zoom / m_InitZoom);
			float limitMinX = rect.xMin + m_LimitOffsetTopLeft.x - 4f * (1f - zoom / m_InitZoom);

			if (IsSafeUnlimitMove)
			{
				// 制限なしで制限者リストに追加された、は追加される前のカメラのオフセットが適用されている為、
				// ステージ毎の下が登場すると登場すると縦を超えて下に表示されるオブジェクトがでる。
				// ※薄水色の空間が存在しない為、カメラがはみ出しても画像がない空間があるだけなので、左右に関しては、y軸を参照して無視した場所の参照をしないようにする
				float downLimitY = rect.yMin + m_InitLimitOffsetButtomRight.y - lookat.z;

				if (downLimitY > 0f)
				{
					limitMinX += downLimitY * TAN_DEFAULT_FOV;
					limitMaxX -= downLimitY * TAN_DEFAULT_FOV;
				}
			}

			lookat.x = Mathf.Min( lookat.x, limitMaxX );
			lookat.x = Mathf.Max( lookat.x, limitMinX );
		}

		return lookat;
	}
		
	private Vector3 GetLookTargetViewPos( float zoom )
	{
		// Discards the target's own height and uses the offset's y, so jumps do not move the
		// camera unless look-at-all mode is on.
		Vector3 offsetLookAt = m_LookTarget.transform.position + m_LookOffset;
		offsetLookAt.y = m_LookOffset.y;

		if ( m_IsCameraLookAtAll )
		{
			if (m_CameraMinHeight <= m_LookTarget.transform.position.y )
			{
				// Only height above the threshold is added. With a threshold of 2, a target at y 5
				// and an offset y of 1, the look y becomes 4.
				offsetLookAt.y += (m_LookTarget.transform.position.y - m_CameraMinHeight);
			}
		}

		return GetViewPos( offsetLookAt, zoom );
	}

	private Vector3 GetExPos( Vector3 lookat )
	{
		// ステージ制限領域の取得
		Rect rect = SQ_BattleCtrl.Instance.Map.MoveArea;

		// カメラの制限
		float limitMaxZ = rect.yMax - m_LimitOffsetTopLeft.y;
		float limitMinZ = rect.yMin + m_LimitOffsetButtomRight.y;

		// Returns the input unchanged when the clamp range is empty or inverted, which also avoids
		// dividing by zero below.
		if ( limitMaxZ - limitMinZ < Mathf.Epsilon )
		{
			return lookat;
		}
		else
		{
			// Maps z within the limits to 0..1, so the y shift runs from −m_ExHeight at the lower
			// limit to +m_ExHeight at the upper. With an m_ExHeight of 1, three quarters of the
			// way up gives +0.5.
			float rate = (lookat.z - limitMinZ) / (limitMaxZ - limitMinZ);

			lookat.y += (rate - 0.5f) * 2f * m_ExHeight; // ステージの range は 0 ~ 0.5 なので、0(中心地点) ~ 2倍して (-1 ~ 1) 移動することとした。

			return lookat;
		}
	}

	public bool IsVib
	{
		get
		{
			return m_BattleVib.IsVib;
		}
	}

	public Vector3 VibVector
	{
		get
		{
			return m_BattleVib.VibVector;
		}
	}


	public void SetVib(Vector3 vec, float time)
	{
		m_BattleVib.SetVib(vec, time);
	}


	/// <summary>
	/// ズーム変更
	/// </summary>
	/// <param name="zoom">Zoom.</param>
	private void SetZoom(float zoom)
	{
		// A zero zoom would collapse the camera onto the pivot, so it is logged and replaced with
		// 1.
		if ( zoom == 0 )
		{
			new BaseDebug().LogError( "camera zoom is 0" );
			zoom = 1;
		}

		// m_LookZoom feeds the screen-side checks and is the start value of the next ZoomTo.
		m_LookZoom = zoom;

		// 注視点のオフセット
		CameraPos = new Vector3( 0, 0, -zoom );
	}

	/// <summary>
	/// 目的の拡大率でアクセラレート
	/// time 秒かかるというわけではない。
	/// 加速率がaccele倍になり２分の１点でtime秒と途中の速度が生じる
	/// </summary>
	/// <param name="zoom">Zoom.</param>
	//// viewposをオフセットする為に処理が必要。さらにlookAtとなる。
	public void ZoomTo(float zoom, float time)
	{
		// Linear timing with accele 1 and a step equal to the whole time.
		ZoomTo(zoom, time, 1f, time, BattleAcceleFlip.ACCELE_TYPE.LINEAR);
	}

	/// <summary>
	/// 目的の拡大率でアクセラレート
	/// time 秒かかるというわけではない。
	/// 加速率がaccele倍になり２分の１点でtime秒と途中の速度が生じる
	/// </summary>
	/// <param name="zoom">Zoom.</param>
	//// viewposをオフセットする為に処理が必要。さらにlookAtとなる。
	public void ZoomTo(float zoom, float time, float accele, float step = -1, BattleAcceleFlip.ACCELE_TYPE accType = BattleAcceleFlip.ACCELE_TYPE.INOUT)
	{
		if ( step <= 0 )
		{
			// Defaults the step to 1/32 of the time; LensTo, RotTo and MoveTo use the same rule.
			step = time / 32;
		}

		if ( m_LookTarget != null )
		{
			// 拡大させるときは、画面がはみ出さないようにカメラ位置を調整する。
			Vector3 lookat = GetLookTargetViewPos( zoom );

			MoveTo( lookat, time, accele, step, accType );
		}

		m_ZoomAccele.AcceleTo( m_LookZoom, zoom, time, accele, step, accType );
	}

	public void ResetZoomDefaultTime()
	{
		ResetZoom( 0.2f );
	}


	/// <summary>
	/// 目的の拡大率でアクセラレート
	/// </summary>
	/// <param name="time">Time.</param>
	public void ResetZoom( float time )
	{
		// Targets the current DefaultZoom, which stage effects may have changed, not the Awake
		// value.
		ZoomTo( DefaultZoom, time, 1, time, BattleAcceleFlip.ACCELE_TYPE.INOUT );
	}

	/// <summary>
	/// Lensの変更
	/// </summary>
	/// <param name="lens">Lens.</param>
	private void SetLens(float lens)
	{
		if ( lens == 0 )
		{
			new BaseDebug().LogError( "camera lens is 0" );
			lens = 1;
		}

		// Every collected camera gets the same field of view; LensTo starts its tween from the
		// first camera's value.
		for (int i = 0; i < m_TargetCameras.Length; ++i)
		{
			Camera targetCamera = m_TargetCameras [i];
			targetCamera.fieldOfView = lens;
		}
	}

	public void LensTo(float lens, float time, float accele, float step = -1, BattleAcceleFlip.ACCELE_TYPE accType = BattleAcceleFlip.ACCELE_TYPE.INOUT)
	{
		if ( step <= 0 )
		{
			step = time / 32;
		}

		m_LensAccele.AcceleTo( TargetCamera.fieldOfView, lens, time, accele, step, accType );
	}

	/// <summary>
	/// ステージ毎の初期値に戻す。
	/// </summary>
	public void ResetLookOffset()
	{
		m_LookOffset = m_DefaultLookOffset;
	}


	private void ResetLimitOffset()
	{
		// Returns the margins to the per-stage defaults and always leaves unlimited-move mode.
		m_LimitOffsetTopLeft = m_DefaultLimitOffsetTopLeft;
		m_LimitOffsetButtomRight = m_DefaultLimitOffsetButtomRight;
		m_IsSafeUnlimitMove = false;
	}


	/// <summary>
	/// ステージ毎の初期値に戻す。
	/// </summary>
	public void ResetOnStage()
	{
		// Rebuilds the per-stage defaults from the Awake snapshot before copying them into the
		// live values. Lens, rotation, follow speed and running tweens are untouched.
		m_DefaultLookOffset = m_InitLookOffset;
		m_DefaultExHeight = m_InitExHeight;

		m_DefaultLimitOffsetTopLeft = m_InitLimitOffsetTopLeft;
		m_DefaultLimitOffsetButtomRight = m_InitLimitOffsetButtomRight;

		m_DefaultZoom = m_InitZoom;

		ResetLookOffset();

		m_ExHeight = m_DefaultExHeight;

		ResetLimitOffset();

		//// カメラが見る領域を横長な限界に広げる（画面を余る場合ないときがあるので、かっこはわるいが下記処理）
		m_IsLookStageSide = false;
		m_IsLookStageHeight = false;
	}

	public void ResetOnCoopSuperSkillEnd()
	{
		// Points back at the player and restores offset, height bias, limits and zoom over 0.2 s;
		// rotation and lens are left as they are.
		LookTarget = SQ_BattleCtrl.Instance.Player;
		ResetLookOffset();
		m_ExHeight = m_DefaultExHeight;
		ResetLimitOffset();
		ResetZoomDefaultTime();
	}

	/// <summary>
	/// Rotの変更
	/// </summary>
	/// <param name="rot">Lens.</param>
	private void SetRot(Vector3 rot)
	{
		Angle = rot;
	}

	/// <summary>
	/// 目的の回転角でアクセラレート
	/// time 秒かかるというわけではない。
	/// 加速率がaccele倍になり２分の１点でtime秒と途中の速度が生じる
	/// </summary>
	/// <param name="zoom">Rot.</param>
	public void RotTo(Vector3 angle, float time, float accele, float step = -1)
	{
		if ( step <= 0 )
		{
			step = time / 32;
		}

		// Rotation always uses linear timing and starts from the current Angle.
		m_RotAccele.AcceleTo( Angle, angle, time, accele, step, BattleAcceleFlip.ACCELE_TYPE.LINEAR );
	}

	public void ResetRot( float time )
	{
		RotTo(DefaultAngle, time, 1, time);
	}

	/// <summary>
	/// Posの変更
	/// </summary>
	/// <param name="Pos">Pos.</param>
	private void SetPos(Vector3 pos)
	{
		// Only stores the value; nothing is applied to a transform here.
		m_Positon = pos;
	}



	/// <summary>
	/// 目的の座標でアクセラレート
	/// </summary>
	/// <param name="zoom">Zoom.</param>
	public void MoveTo(Vector3 pos, float time, float accele, float step = -1, BattleAcceleFlip.ACCELE_TYPE accType = BattleAcceleFlip.ACCELE_TYPE.INOUT)
	{
		if ( step <= 0 )
		{
			step = time / 32;
		}

		// Starts from the smoothed position. While this tween runs, target following in
		// UpdateManual is suspended.
		m_PosAccele.AcceleTo( m_Positon, pos, time, accele, step, accType );
	}


	public void SetExHeight( float exHeight )
	{
		m_ExHeight = exHeight;
	}

	public void ResetExHeight()
	{
		m_ExHeight = m_DefaultExHeight;
	}

	public void PlayEffect(BattleCharacterBase attacker, BattleEffectData effectData, float time)
	{
		// After the last stage or a game over, CameraLookAt with NonInClear is the only effect
		// that still runs.
		if(
			SQ_BattleCtrl.Instance.IsAllStageEnd ||
			SQ_BattleCtrl.Instance.IsGameOver )
		{
			if ( effectData.EffectId == "CameraLookAt" && effectData.EffectParam == "NonInClear" )
			{
			}
			else
			{
				return;
			}
		}

		// スクリーンエフェクト再生
		if ( BattleUI.Instance.ScreenCaptureEffect.PlayEffect( attacker, effectData, time ) ){return;}

		var offset = effectData.Offset;
		// Mirrors the horizontal offset by the attacker's facing; the attacker must not be null
		// here.
		offset.x *= attacker.MoveSign;

		switch(effectData.EffectId)
		{
		case "CameraVib":
			SetVib( offset, time );
			break;
		case "CameraVib2":
			SetVib( offset, effectData.AnimeTime );
			break;
		case "CameraZoom":
			// "Default" also moves the value that ResetZoom returns to, with the same aspect
			// correction as Init.
			if (effectData.EffectParam == "Default")
			{
				m_DefaultZoom = offset.z;

				if (m_IsLookStageHeight && ZoomToZPosRate < 1.0f)
				{
					m_DefaultZoom = m_DefaultZoom / ZoomToZPosRate;
				}
			}
			ZoomTo( offset.z, time );
			break;
		case "CameraZoom2":
			if (effectData.EffectParam == "Default")
			{
				m_DefaultZoom = offset.z;

				if (m_IsLookStageHeight && ZoomToZPosRate < 1.0f)
				{
					m_DefaultZoom = m_DefaultZoom / ZoomToZPosRate;
				}
			}
			ZoomTo( offset.z, effectData.AnimeTime );
			break;
		case "CameraOffset":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultLookOffset = offset;

				if (m_IsLookStageHeight && ZoomToZPosRate < 1.0f)
				{
					// Only the rise above the initial y is scaled. Init y 1, new y 2 and rate
					// 0.889 give about 2.125, while the live offset keeps the raw value.
					m_DefaultLookOffset.y = m_InitLookOffset.y + ((m_DefaultLookOffset.y - m_InitLookOffset.y) / ZoomToZPosRate);
				}
			}
			else if (  effectData.EffectParam == "FinishAtHigh" )
			{
				m_FinishAtHighPlace = true;
			}

			m_LookOffset = offset;
			break;
		case "CameraRot2":
			// Uses the raw offset, so the rotation is not mirrored by facing.
			RotTo(effectData.Offset, effectData.AnimeTime, 1, -1);
			break;
		case "CameraZoomReset":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultZoom = m_InitZoom;
			}
			ResetZoom( time );
			break;
		case "CameraZoomReset2":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultZoom = m_InitZoom;
			}
			ResetZoom( effectData.AnimeTime );
			// Unlike CameraZoomReset, this also clears the finish-at-high flag.
			m_FinishAtHighPlace = false;
			break;
		case "CameraOffsetReset":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultLookOffset = m_InitLookOffset;
			}
			ResetLookOffset();
			break;
		case "CameraRotReset2":
			ResetRot( effectData.AnimeTime );
			break;
		case "CameraExHeight":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultExHeight = effectData.Offset.y;
			}
			m_ExHeight = effectData.Offset.y;
			break;
		case "CameraExHeightReset":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultExHeight = m_InitExHeight;
			}
			m_ExHeight = m_DefaultExHeight;
			break;
		case "CameraLimmitOffset":
			if ( effectData.EffectParam == "Default" )
			{
				// Packs two margins into one record: top-left from Offset and bottom-right from
				// Angle.
				m_DefaultLimitOffsetTopLeft = new Vector2 (effectData.Offset.x, effectData.Offset.y); 	
				m_DefaultLimitOffsetButtomRight = new Vector2(effectData.Angle.x, effectData.Angle.y); 	
			}

			m_LimitOffsetTopLeft = new Vector2(effectData.Offset.x, effectData.Offset.y);
			m_LimitOffsetButtomRight = new Vector2(effectData.Angle.x, effectData.Angle.y);
			break;
		case "CameraUnlimitOffsetY":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultLimitOffsetTopLeft.y = 0; 	
				m_DefaultLimitOffsetButtomRight.y = 0; 	
			}

			// Removes the vertical margins and switches GetViewPos to the view-geometry floor and
			// the narrowing of the horizontal range.
			m_LimitOffsetTopLeft.y = 0;
			m_LimitOffsetButtomRight.y = 0;

			m_IsSafeUnlimitMove = true;
			break;
		case "CameraLimmitOffsetReset":
			if ( effectData.EffectParam == "Default" )
			{
				m_DefaultLimitOffsetTopLeft = m_InitLimitOffsetTopLeft; 	
				m_DefaultLimitOffsetButtomRight = m_InitLimitOffsetButtomRight; 	
			}

			ResetLimitOffset();

			break;
		case "CameraBossLens":
			// Boss presets use fixed values: lens 20, zoom 8 or the offset z, over 1 s.
			LensTo(20, 1f, 1.5f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);
			break;
		case "CameraBossZoom":
			ZoomTo(8, 1f, 1.8f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);				
			break;
		case "CameraBossZoomRangeZ":
			ZoomTo(effectData.Offset.z, 1f, 1.8f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);				
			break;
		case "CameraBossLensReset":
			LensTo(DefaultLens, 1f, 1.5f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);
			break;
		case "CameraBossZoomReset":
			ZoomTo(DefaultZoom, 1f, 1.5f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);
			break;
		case "CameraBossMove":
			// Starts from the smoothed position, not from transform.position.
			MoveTo(transform.position + offset, time, 1.5f, -1, BattleAcceleFlip.ACCELE_TYPE.INOUT);	
			break;

		case "CameraLookAt":
			// Checks in this order; when a named target is missing, it falls through to later
			// branches and finally to the attacker.
			if (  effectData.EffectParam == "HomingTarget" && attacker.HomingTarget != null)
			{
				m_LookTarget = attacker.HomingTarget;
			}
			else if (  effectData.EffectParam == "ExternTarget0" && attacker.AttackCollider.HitList.Count > 0 )
			{
				m_LookTarget = attacker.AttackCollider.HitList[0];
			}
			else if (  effectData.EffectParam == "ExternTarget0OrShadow" )
			{
				m_LookTarget = attacker;

				if ( attacker.AttackCollider.HitList.Count > 0 )
				{
					m_LookTarget = attacker.AttackCollider.HitList[0];
				}
				// プレイヤー本体で、あだ名時のシャドウにロックしていた時は、そちらを参照する様に対応
				else if ( attacker is BattlePlayer )
				{
					// When the player hit nothing, the first hit of its shadow avatar is followed
					// instead, if there is one.
					BattleShadowAvater avater = (attacker as BattlePlayer).ShadowAvater;
					if (avater != null && avater.ShadowPlayer != null && avater.ShadowPlayer.AttackCollider.HitList.Count > 0)
					{
						m_LookTarget = avater.ShadowPlayer.AttackCollider.HitList[0];
					}
				}
			}
			else if (  effectData.EffectParam == "Non" || effectData.EffectParam == "NonInClear" )
			{
				m_LookTarget = null;
			}
			else if (  effectData.EffectParam.IndexOf("CameraLookAtAll") >= 0)
			{
				// Reads the first comma-separated entry that contains the token. The part after
				// ':' is parsed with the invariant culture as the height threshold, and a failed
				// parse leaves it at 0. Without a ':' part it logs, leaves the mode as it was, and
				// still targets the attacker.
				string [] param = effectData.EffectParam.Split(',');
				for (int i = 0; i < param.Length; ++i)
				{
					if (param[i].IndexOf("CameraLookAtAll") < 0) continue;

					string[] signParam = param[i].Split(':'); 
					if (signParam.Length < 2)
					{
						m_BaseDebug.Log("CameraをY軸の移動を始める高さが設定されていません");
						break;
					}
					m_CameraMinHeight = 0.0f;
					float.TryParse(signParam[1], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out m_CameraMinHeight);
					m_IsCameraLookAtAll = true;

					break;
				}
				m_LookTarget = attacker;
			}
			else
			{
				m_LookTarget = attacker;
			}
			break;
		case "CameraLookAtReset":
			m_LookTarget = SQ_BattleCtrl.Instance.Player;
			m_IsCameraLookAtAll = false;
			break;


		case "CameraLookSpeed":
			// AnimeTime becomes the follow divisor. The floor of 1 stops overshoot and division by
			// zero, and 1 snaps straight to the target.
			m_LookSpeed = Mathf.Max(effectData.AnimeTime,1.0f);
			break;

		case "CameraLookSpeedReset":
			m_LookSpeed = m_DefaultLookSpeed;
			break;


		case "CameraScreenBreak":
			BattleUI.Instance.ScreenCaptureEffect.ResetBreak(effectData.AnimeTime);
			break;
		case "CameraScreenSlash":
			BattleUI.Instance.ScreenCaptureEffect.ResetSlash(effectData.AnimeTime, effectData.AnimeOffsetTime, effectData.Angle.z, effectData.Offset);
			break;
        case "CameraScreenThreeSlash":
			BattleUI.Instance.ScreenCaptureEffect.ResetThreeSlash(effectData.AnimeTime, effectData.AnimeOffsetTime, effectData.Angle.z, effectData.Offset, effectData.Scale.y,
				attacker != null ? attacker.MoveSign : 1);
			break;

		case "CameraScreenSlashAfter":
			BattleUI.Instance.ScreenCaptureEffect.AddPolySpeed(0, effectData.Offset);
			// Pushes faces 0 and 1 apart with equal and opposite speeds.
			BattleUI.Instance.ScreenCaptureEffect.AddPolySpeed(1, -effectData.Offset);
			break;

		case "CameraScreenSlashAddPolySpeed":
		{
			var moveSign = attacker != null ? attacker.MoveSign : 1;
			var faceIndex = 0;
			// The face index defaults to 0 when the parameter is not an integer.
			int.TryParse(effectData.EffectParam, out faceIndex);
			// Offset.x is the speed and Angle.z its direction in degrees, with x mirrored by
			// facing. At 90° the result is (0, Offset.x).
			var speed = new Vector3(effectData.Offset.x * Mathf.Cos(effectData.Angle.z * Mathf.Deg2Rad) * moveSign,
				effectData.Offset.x * Mathf.Sin(effectData.Angle.z * Mathf.Deg2Rad));
			BattleUI.Instance.ScreenCaptureEffect.AddPolySpeed(faceIndex, speed);
		}
			break;

		case "CameraScreenBlendAlpha":
			BattleUI.Instance.ScreenCaptureEffect.Blend(BattleDefine.BLEND.ALPHA);
			break;
		case "CameraScreenBlendMono":
			BattleUI.Instance.ScreenCaptureEffect.Blend(BattleDefine.BLEND.MONO);
			break;
		}
	}
}
