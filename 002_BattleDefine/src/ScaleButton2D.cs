/*
 * A base button that responds to touch, a debug key and a matching joystick button. While pressed,
 * it scales up, and it tracks the frames and time held, the time since the last press, and a
 * rolling press count. Key input is turned into OnPointerDown and OnPointerUp calls with a null
 * event. Subclasses set ButtonEnable and call base.Update each frame. SetGrayout disables the
 * button and shows an overlay.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScaleButton2D : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	[SerializeField]
	private KeyCode		m_DebugKeyBoard;
	/// <summary>
	/// Filled in Awake from the debug key; keys outside the six mapped ones leave it at
	/// KeyCode.None.
	/// </summary>
	private KeyCode 	m_JoystickKey;

    /// <summary>
    /// 機能していいかどうか
    /// </summary>
	private bool		m_ButtonEnable = true;

	/// <summary>
	/// The 999 starting value reads as not pressed for a long time.
	/// </summary>
	private float		m_PressTime = 999f;
	private float		m_LastPressTime = 999f;

    /// <summary>
    /// 機能していいかどうか
    /// </summary>
	public bool ButtonEnable {
		get { return m_ButtonEnable; }
		protected set { m_ButtonEnable = value; }
	}

	/// <summary>
	/// グレーアウト中かどうか
	/// </summary>
	public bool IsGray {
		get {
			if (m_Grayout == null) {
				return false;
			}
			return m_Grayout.gameObject.activeSelf;
		}
	}

    /// <summary>
    /// 押されている長さを返す
    /// </summary>
	public float PressTime {
		get { return m_PressTime; }
	}

    /// <summary>
    /// 一回押して離されてから
    /// </summary>
	public float LastPressTime {
		get { return m_LastPressTime; }
		set { m_LastPressTime = value; }
	}

    /// <summary>
    /// リピートされている 回数取得
    /// </summary>
	public int RepeatNum {
		get { return m_RepeatNum; }
	}

    /// <summary>
    /// 押されているかどうか
    /// </summary>
	public bool IsPressNow {
		// True only on the first Update after a press begins, when the frame counter reaches 1.
		get { return m_PressFrame == 1; }
	}

    /// <summary>
    /// 押しているかどうか
    /// </summary>
	public bool IsPress {
		get { return m_PressFrame > 0; }
	}

	/// <summary> 
	/// 操作外からの押下があるか 
	/// </summary>
	private bool IsInput {
		get { return Input.GetKey (m_DebugKeyBoard) || Input.GetKey(m_JoystickKey); }
	}

	/// <summary> ステートタイミング的に入力が継続していたらtrue 入力があっても立ち上がり時はfalse </summary>
	private bool IsKeyBoardPress {
		get { return m_KeyBoardPressCount > 0; }
	}

	[SerializeField]
	public Vector2 		m_PressScale = new Vector2(1.2f, 1.2f);
	[SerializeField]
	private Image		m_Grayout;

	private Vector3 	m_DefaultScale;
	private int 		m_PressFrame;
	private int 		m_RepeatNum;
	private float 		m_RepeatTime;
	private int			m_RepeatFrame;

	/// <summary>
	/// A three-slot ring of press counts, one slot per time window. RepeatNum is the sum across the
	/// slots, so it covers roughly the last three windows.
	/// </summary>
	private int[]		m_RepeatNums = new int[3];
	private int			m_RepeatIndex;

	private const float	REPEAT_STEP_TIME = 0.2f;
	private const int	REPEAT_STEP_FRAME = 6;

	protected virtual void Awake () {
		// The scale is captured once; presses multiply its X and Y by m_PressScale and leave Z
		// unchanged.
		m_DefaultScale = transform.localScale;
		//--------------------------
		//マジックナンバーが多いのでキーバインドが多いので各ボタン毎にジョイスティック入力とセットで登録するようにした
		//--------------------------
		if ( m_DebugKeyBoard == KeyCode.Z ) {
			m_JoystickKey = KeyCode.JoystickButton13;
		}
		else if ( m_DebugKeyBoard == KeyCode.X ) {
			m_JoystickKey = KeyCode.JoystickButton15;
		}
		else if ( m_DebugKeyBoard == KeyCode.C ) {
			m_JoystickKey = KeyCode.JoystickButton12;
		}
		else if (m_DebugKeyBoard == KeyCode.V) {
			m_JoystickKey = KeyCode.JoystickButton14;
		}
		else if (m_DebugKeyBoard == KeyCode.A) {
			m_JoystickKey = KeyCode.JoystickButton8;
		}
		else if (m_DebugKeyBoard == KeyCode.S) {
			m_JoystickKey = KeyCode.JoystickButton9;
		}
	}

	protected virtual void Update () {

		// This reads SQ_BattleCtrl.Instance directly, so the controller must exist before
		// base.Update is called.
		if (ButtonEnable && !SQ_BattleCtrl.Instance.IsPause && !SQ_BattleCtrl.Instance.IsEvent) {
			//--------------------------
			//キーボードでの動作
			//--------------------------
			if ( IsInput ) {
				// A press is sent only on the key's first held frame; the counter then grows while
				// the key stays down.
				if ( !IsKeyBoardPress ) {
					OnPointerDown(null);
				}
				++m_KeyBoardPressCount;

			//--------------------------	
			//タッチでの動き停止
			//--------------------------	
			} else {
				// A release is sent only for a key press, so a touch press is not released by this
				// branch.
				if ( IsKeyBoardPress ) {
					OnPointerUp(null);
				}
				m_KeyBoardPressCount = 0;
			}
		}

		//--------------------------
		//ボタン押して、やっぱ決定キャンセルして、操作は受け付けてないんだけど。
		//		結果として IsPress が残ってしまっているので止める必要がある。
		//--------------------------
		if ( !ButtonEnable && m_IsPress && !IsInput ) {
			if ( IsKeyBoardPress ) {
				OnPointerUp(null);
			}
			m_KeyBoardPressCount = 0;
		}

        //--------------------------
        //フレームカウント
        //--------------------------
        if (m_IsPress) {
			m_PressFrame++;
			// Time held uses the smoothed frame delta and resets to 0 on the first frame without a
			// press.
			m_PressTime += Time.smoothDeltaTime;
		} else {
			m_PressFrame = 0;
			m_PressTime = 0;
		}

		LastPressTime += Time.smoothDeltaTime;

		m_RepeatTime += Time.smoothDeltaTime;
		++m_RepeatFrame;
		// A window ends only when both 0.2 s and 6 frames have passed. The next slot is then
		// cleared and the sum recomputed; for example, slots of 2, 1 and 0 give 3, and clearing
		// the 2 drops it to 1.
		if (m_RepeatTime > REPEAT_STEP_TIME && m_RepeatFrame > REPEAT_STEP_FRAME) {
			m_RepeatTime = 0;
			m_RepeatFrame = 0;

			++m_RepeatIndex;
			if (m_RepeatIndex > m_RepeatNums.Length - 1) {
				m_RepeatIndex = 0;
			}

			m_RepeatNums[m_RepeatIndex] = 0;

			m_RepeatNum = 0;
			for (int i = 0; i < m_RepeatNums.Length; ++i) {
				m_RepeatNum += m_RepeatNums[i];
			}
		}
	}

    /// <summary>
    /// タッチしたら色を変えたり
    /// </summary>
    /// <param name="e"></param>
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData e){
		// A disabled button ignores presses, but OnPointerUp always runs, so the scale is always
		// restored.
		if (!ButtonEnable) {
			return;
		}
        //--------------------------
        //ボタンスケールを変える
        //--------------------------
        transform.localScale = new Vector3 (m_DefaultScale.x * m_PressScale.x, m_DefaultScale.y * m_PressScale.y, m_DefaultScale.z);
		
        //--------------------------
        //プレス中ということにする
        //--------------------------
		m_IsPress = true;

        //--------------------------
        //最新プレス時間
        //--------------------------
		LastPressTime = 0;
        
        //--------------------------
        //リピート配列
        //--------------------------
		++m_RepeatNums[m_RepeatIndex];
		// The total is raised along with the current slot, so RepeatNum reflects the press right
		// away.
		++m_RepeatNum;
	}

    /// <summary>
    /// タッチ離れたら色を戻したり
    /// </summary>
    /// <param name="e"></param>
	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData e){
		transform.localScale = m_DefaultScale;
		m_IsPress = false;
	}
    /// <summary>
    /// ボタンが一回以上押されているかどうかチェック
    /// </summary>
	private bool m_IsPress;

	/// <summary> キーボードを押している回数 0なら押していない </summary>
	private int m_KeyBoardPressCount;

	/// <summary>
	/// ゲーム停止時の処理
	/// </summary>
	/// <param name="pause">bool</param>
	private void OnApplicationPause(bool pause)
	{
		if( pause )
		{
			// Releases any held press when the app pauses, so the button does not stay scaled or
			// pressed.
			if(m_IsPress == true)
			{
				OnPointerUp(null);
				m_KeyBoardPressCount = 0;
			}
		}
	}

	/// <summary>
	/// ゲームフォーカス時の処理
	/// </summary>
	/// <param name="focus">bool</param>
	private void OnApplicationFocus(bool focus)
	{
		if( !focus )
		{
			// Losing focus releases a held press in the same way as pausing.
			if(m_IsPress == true)
			{
				OnPointerUp(null);
				m_KeyBoardPressCount = 0;
			}
		}
	}

	/// <summary>
	/// グレーアウトセット.
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetGrayout(bool flag)
	{
		// Subclasses that set ButtonEnable in every Update can override this enable state, but the
		// overlay still counts through IsGray.
		ButtonEnable  = !flag;
		if (m_Grayout != null) {
			m_Grayout.gameObject.SetActive (flag);
		}
	}

	/// <summary> 操作キー リセット </summary>
	public void ResetLastInput()
	{
		// The slots are cleared, but RepeatNum keeps its value until the next window step
		// recomputes the sum.
		LastPressTime = 999.0f;

		for ( int i = 0; i < m_RepeatNums.Length; ++ i) {
			m_RepeatNums[i] = 0;
		}
	}
}
