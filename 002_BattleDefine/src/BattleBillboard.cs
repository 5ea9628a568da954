/*
 * Makes an effect follow the battle camera: it can copy the camera's rotation (fully or only X),
 * push the effect along the camera-to-parent line by ZOffset while rescaling it, and cancel a
 * mirrored world scale. Start captures the initial scale and angle that every update builds on.
 * With MANUAL_UPDATE set, the component registers with SQ_BattleCtrl and moves only when
 * UpdateManual is called; otherwise LateUpdate runs it each frame.
 */
using UnityEngine;

// エフェクトにつけることでビルボード挙動などを可能にしています
public class BattleBillboard : MonoBehaviour
{
	/// <summary>
	/// Bit flags. AUTO_UPDATE_ALL is -1, so it has every bit set, MANUAL_UPDATE included, and the
	/// manual-update checks exclude it by name.
	/// </summary>
	[System.FlagsAttribute]
	public enum AUTO_UPDATE
	{
		NON = 0, // 何もせず

		[HeaderAttribute("Xの角度だけビルボード")]
		AUTO_UPDATE_ROT_X = 1 << 0,

		[HeaderAttribute("座標をビルボード")]
		AUTO_UPDATE_POS   = 1 << 1,

		[HeaderAttribute("スケールをビルボード")]
		AUTO_UPDATE_SCALE = 1 << 2,

		[HeaderAttribute("角度をビルボード")]
		AUTO_UPDATE_ROT   = 1 << 3,

		MANUAL_UPDATE     = 1 << 4,

		[HeaderAttribute("座標とスケールをビルボード")]
		AUTO_UPDATE_POS_AND_SCALE = AUTO_UPDATE_POS | AUTO_UPDATE_SCALE,

		[HeaderAttribute("全てをビルボード、アップデートをカメラの後に出す")]
		MANUAL_UPDATE_ALL_CAMERA_AFTER = MANUAL_UPDATE | AUTO_UPDATE_ROT | AUTO_UPDATE_POS | AUTO_UPDATE_SCALE,

		[HeaderAttribute("全てをビルボード")]
		AUTO_UPDATE_ALL = -1,
	}

	/// <summary>
	/// Distance added to the camera-to-parent distance; negative values pull the effect toward the
	/// camera.
	/// </summary>
	[SerializeField]
	private float m_ZOffset;

	[SerializeField]
	private AUTO_UPDATE m_AutoUpdate = AUTO_UPDATE.AUTO_UPDATE_ALL;

	private Vector3 m_DefaultScale;
	private Vector3 m_DefaultAngle;

	[SerializeField]
	private bool m_AutoUpdateBillboardSign = false;

	[SerializeField]
	private bool m_AutoUpdateAddDefaultAngle = false;

	[SerializeField]
	private bool m_AutoUpdateWorldAngles = false;

	public float ZOffset
	{
		get{ return m_ZOffset; }
		set{ m_ZOffset = value; }
	}
	public AUTO_UPDATE AutoUpdateFlag
	{
		get{ return m_AutoUpdate; }
		set{ m_AutoUpdate = value; }
	}

	void Start()
	{
		m_DefaultScale = this.transform.localScale;
		m_DefaultAngle = this.transform.localEulerAngles;
		// Only a MANUAL_UPDATE mix other than AUTO_UPDATE_ALL registers here, and OnDestroy
		// unregisters under the same test.
		if( 0 != (m_AutoUpdate & AUTO_UPDATE.MANUAL_UPDATE) && AUTO_UPDATE.AUTO_UPDATE_ALL != m_AutoUpdate )	{
			SQ_BattleCtrl.Instance.AddBattleBillboard( this );
		}
	}

	void OnDestroy()
	{
		if( 0 != (m_AutoUpdate & AUTO_UPDATE.MANUAL_UPDATE) && AUTO_UPDATE.AUTO_UPDATE_ALL != m_AutoUpdate )	{
			SQ_BattleCtrl.Instance.RemoveBattleBillboard( this );
		}
	}

	//----------------------------------------------------------------------------------

	void LateUpdate()
	{
		if( 0 != (m_AutoUpdate & AUTO_UPDATE.MANUAL_UPDATE) && AUTO_UPDATE.AUTO_UPDATE_ALL != m_AutoUpdate ) {
			return;
		}
		OnUpdate();
	}

	//----------------------------------------------------------------------------------

	public void UpdateManual()
	{
		OnUpdate();
	}

	//----------------------------------------------------------------------------------

	void OnUpdate()
	{
		BattleCamera battleCamera = SQ_BattleCtrl.Instance.BattleCamera;

		// 初期スケールとカメラに合わせたスケールを最後に掛ける
		Vector3 localScale = m_DefaultScale;
		// Full rotation wins over ROT_X when both bits are set, and AddDefaultAngle takes
		// precedence over WorldAngles.
		if( 0 != (m_AutoUpdate & AUTO_UPDATE.AUTO_UPDATE_ROT) ) {
			Vector3 euler = battleCamera.transform.localEulerAngles;
			if( m_AutoUpdateAddDefaultAngle ) {
				// 初期角度を考慮した後
				this.transform.localEulerAngles = m_DefaultAngle + euler;
			} else if( m_AutoUpdateWorldAngles ) {
				this.transform.eulerAngles = euler;
			} else {
				this.transform.localEulerAngles = euler;
			}
		} else if( 0 != (m_AutoUpdate & AUTO_UPDATE.AUTO_UPDATE_ROT_X) ) {
			float x = battleCamera.transform.localEulerAngles.x;
			if( m_AutoUpdateAddDefaultAngle ) {
				// 初期角度を考慮した後
				this.transform.SetLocalEulerAnglesX( m_DefaultAngle.x + x );
			} else {
				this.transform.SetLocalEulerAnglesX( x );
			}
		}

		if( 0 != (m_AutoUpdate & AUTO_UPDATE.AUTO_UPDATE_POS_AND_SCALE) ) {
			Vector3 posDif = this.transform.parent.position - battleCamera.TargetCamera.transform.position;
			float dis = posDif.magnitude;
			// Ratio of the new distance to the current one. E.g. with the parent 10 units from the
			// camera and ZOffset -2 the ratio is 0.8, so the effect is placed 8 units from the
			// camera at 0.8 times its default scale.
			float scale = (dis + m_ZOffset) / dis;

			if( 0 != (m_AutoUpdate & AUTO_UPDATE.AUTO_UPDATE_POS) ) {
				this.transform.position = (posDif * scale) + battleCamera.TargetCamera.transform.position;
			}
			if( 0 != (m_AutoUpdate & AUTO_UPDATE.AUTO_UPDATE_SCALE) ) {
				localScale = m_DefaultScale * scale;
				this.transform.localScale = localScale;
			}
		}

		if( m_AutoUpdateBillboardSign ) {
			// カメラは反転しない
			// キャラの反転に合わせて逆算する
			int sign = (0 > this.transform.lossyScale.x) ? -1 : 1;
			// Negates x when the world scale comes out mirrored. localScale is the default scale
			// unless SCALE just rescaled it, so this step also resets the scale.
			localScale.x = sign*localScale.x;
			this.transform.localScale = localScale;
		}
	}
}
