/*
 * Animates one falling or rising petal on a UI canvas. After a random start delay of 0–2 seconds,
 * it loops through three fade steps: fade in, hold, then fade out. Each loop shows one randomly
 * chosen petal, resets the Y position and picks a new drift speed. In parallel, a rotation cycle
 * speeds up, holds, then slows down, with a fresh random direction, speed and hold time each
 * cycle. All timing uses Time.smoothDeltaTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 花弁のパーティクル
/// </summary>
public class PetalCtrl : MonoBehaviour
{
	[SerializeField]	private RectTransform				m_PetalTransRoot;
	[SerializeField]	private RectTransform				m_PetalRotRoot;
	[SerializeField]	private CanvasGroup					m_CanvasGroup;

	[SerializeField]	private GameObject					m_Petal_01;
	[SerializeField]	private GameObject					m_Petal_02;
	[SerializeField]	private GameObject					m_Petal_03;
	[SerializeField]	private GameObject					m_Petal_04;

	/// <summary>
	/// True moves the petal up, and false moves it down. The speed is the same either way.
	/// </summary>
	[SerializeField]	private bool						m_IsMoveUp;

	/// <summary>
	/// Filled in Awake with the four petal objects. FadeInit picks from this list, so it must be
	/// filled before FadeInit runs.
	/// </summary>
	private List<GameObject> m_Petals = new List<GameObject>();

	private float m_StartWaitSec          = 0f;	// ★開始遅延秒
	private float m_NowStartWaitSec       = 0f;  // ★今の開始遅延秒

	const float START_WAIT_MIN_SEC  = 0.0f;	//開始時刻最小
	const float START_WAIT_MAX_SEC  = 2.0f;	//開始時刻最大

	private Vector3 m_localPosition = new Vector3( 0f, 0f, 0f );	// (外部向け)ポジション
	/// <summary>
	/// FadeInit overwrites this with a value from 160 to 320 before Update first moves the petal.
	/// </summary>
	private float m_MoveYPerSec     = -10f;							// ★移動(Y)/秒

	const float MOVE_Y_MIN_PER_SEC = 160.0f;
	const float MOVE_Y_MAX_PER_SEC = 320.0f;


	private float m_alpha                   = 0f;		// ★アルファ
	private float m_FadeLoopSec             = 0;		// ★フェードループ秒
	private float m_NowFadeLoopSec          = 0;		// ★今のフェードループ秒
	/// <summary>
	/// The fade step: 1 fades in, 2 holds, 3 fades out. FadeInit sets it back to 1.
	/// </summary>
	private int m_FadeSQ                    = 0;		// ★フェードシーケンス

	const float FADE_LOOP_MIN_SEC        = 1.0f;	// 最小1秒ループ
	const float FADE_LOOP_MAX_SEC        = 2.0f;	// 最大2秒ループ
	const float FADE_MUL_PER_SEC         = 1.0f;	//フェードの速度


	private float m_RotSec         = 0;		// ★回転秒
	private float m_NowRotSec      = 0;		// ★今の回転秒

	const float ROT_TIME_MIN_SEC         = 0.5F;
	const float ROT_TIME_MAX_SEC         = 1.5F;

	private Vector3 m_localEulerAngles = new Vector3( 0f, 0f, 0f ); 	// (自分用)オイラー角度
	private float m_RotSpeedPerSec     = 0;								// ★回転速度/秒
	private float m_RotVec             = 1.0f;							// ★回転方向

	const float ROT_SPEED_MIN_PER_SEC        = 90F;		// 最低の回転速度
	const float ROT_SPEED_MAX_PER_SEC        = 360F;		// 最大の回転速度
	private float m_RotMul                   = 0;			// ★回転の乗算値
	const float ROT_MUL_PER_SEC              = 1.0F;		// 回転の速度

	/// <summary>
	/// The rotation step: 1 speeds up, 2 holds, 3 slows down. RotInit sets it back to 1.
	/// </summary>
	private int m_RotSQ                      = 0;			// ★回転シーケンス

	void Awake()
	{
		m_Petals.Add( m_Petal_01 );
		m_Petals.Add( m_Petal_02 );
		m_Petals.Add( m_Petal_03 );
		m_Petals.Add( m_Petal_04 );

		//開始時刻をランダムで設定
		m_StartWaitSec	 = UnityEngine.Random.Range( START_WAIT_MIN_SEC, START_WAIT_MAX_SEC );
		// This call must come after the four Adds, because FadeInit indexes m_Petals.
		FadeInit();
		RotInit();
	}

	void Update()
	{
		m_NowStartWaitSec += Time.smoothDeltaTime;	//Time.timeScale の影響を常に受ける
		// Until the delay ends, the petal stays invisible and nothing else is updated.
		if( m_NowStartWaitSec < m_StartWaitSec )
		{
			//開始時刻を設定
			m_CanvasGroup.alpha = 0f;
			return;
		}

		//後続の更新がないように設定
		m_NowStartWaitSec = m_StartWaitSec;

		switch( m_FadeSQ )
		{
			case 1:
				//明るくなる
				m_alpha += FADE_MUL_PER_SEC * Time.smoothDeltaTime;
				// At a rate of 1.0 per second, a full fade-in takes about one second. A whole
				// cycle is about 1 s in, 1–2 s held, then 1 s out.
				if( m_alpha >= 1.0f )
				{
					m_alpha = 1.0f;
					m_FadeSQ = 2;
				}
				break;
			case 2:
				//足止め
				m_NowFadeLoopSec  += Time.smoothDeltaTime ;
				if( m_NowFadeLoopSec >= m_FadeLoopSec )
				{
					m_FadeSQ = 3;
				}
				break;
			case 3:
				//暗くなる
				m_alpha -= FADE_MUL_PER_SEC * Time.smoothDeltaTime;
				if( m_alpha <= 0.0f )
				{
					m_alpha = 0.0f;
					// Restarts the cycle: a new random petal, Y reset to 0 and a new drift speed.
					FadeInit();
				}
				break;
		}

		switch( m_RotSQ )
		{
			case 1:
				//速度を上げる
				m_RotMul += ROT_MUL_PER_SEC * Time.smoothDeltaTime;
				if( m_RotMul >= 1.0f )
				{
					m_RotMul = 1.0f;
					m_RotSQ  = 2;
				}
				break;
			case 2:
				//回転待ち
				m_NowRotSec  += Time.smoothDeltaTime ;
				// A strict comparison, so the hold lasts slightly longer than m_RotSec.
				if( m_NowRotSec > m_RotSec )
				{
					m_RotSQ = 3;
				}
				break;
			case 3:
				//速度を下げる
				m_RotMul -= ROT_MUL_PER_SEC * Time.smoothDeltaTime;
				if( m_RotMul <= 0.0f )
				{
					m_RotMul = 0.0f;
					// Picks a new direction, speed and hold time, and starts speeding up again
					// from zero.
					RotInit();
				}
				break;
		}

		//移動
		if( m_IsMoveUp == true )
		{
			// For example, at 200 units per second over a 3.5-second cycle, the petal drifts 700
			// units before it resets to 0.
			m_localPosition.y += m_MoveYPerSec * Time.smoothDeltaTime;
		}
		else
		{
			m_localPosition.y -= m_MoveYPerSec * Time.smoothDeltaTime;
		}
		m_PetalTransRoot.localPosition = m_localPosition;

		// 回転
		m_localEulerAngles.z += m_RotVec * m_RotSpeedPerSec * m_RotMul * Time.smoothDeltaTime;
		// For example, at a speed of 180 and a multiplier of 1, the angle changes by 180 degrees
		// per second in the direction of m_RotVec.
		m_PetalRotRoot.localEulerAngles = m_localEulerAngles;

		m_CanvasGroup.alpha = m_alpha;
	}

	/// <summary>
	/// フェードの初期化
	/// </summary>
	private void FadeInit()
	{
		for( int i=0 ; i < m_Petals.Count ; ++i )
		{
			m_Petals[ i ].SetActive( false );
		}
		int randomindex = Random.Range( 0, m_Petals.Count );
		m_Petals[ randomindex ].SetActive( true );


		m_alpha          = 0f;
		m_FadeLoopSec    = Random.Range( FADE_LOOP_MIN_SEC, FADE_LOOP_MAX_SEC );
		m_NowFadeLoopSec = 0f;
		m_FadeSQ         = 1;

		// 移動初期化
		m_localPosition.y = 0f;
		m_MoveYPerSec = Random.Range( MOVE_Y_MIN_PER_SEC, MOVE_Y_MAX_PER_SEC );
	}

	/// <summary>
	/// 回転の初期化
	/// </summary>
	private void RotInit()
	{
		// The integer Range gives 0 to 99, so even and odd results, and therefore the two
		// directions, come up equally often.
		if( Random.Range( 0, 100 ) % 2 == 0 )
		{
			m_RotVec = 1.0f;
		}
		else
		{
			m_RotVec = -1.0f;
		}

		// The float Range can return either end, so the hold time is between 0.5 and 1.5 seconds.
		m_RotSec               = Random.Range( ROT_TIME_MIN_SEC, ROT_TIME_MAX_SEC );
		m_NowRotSec            = 0f;

		m_RotSpeedPerSec       = Random.Range( ROT_SPEED_MIN_PER_SEC, ROT_SPEED_MAX_PER_SEC );
		m_RotMul               = 0f;
		m_RotSQ                = 1;
	}
}
