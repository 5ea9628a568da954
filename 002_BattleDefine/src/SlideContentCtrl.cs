using UnityEngine;

//*---------------------------------------------------------------------*
//! @brief  スライドコンテンツコントロールクラス
//!         ※このクラスをアタッチするオブジェクトは
//!         原点中央のスライドさせたいオブジェクト一つに含める
//*---------------------------------------------------------------------*
public class SlideContentCtrl : MonoBehaviour
{
	private RectTransform	m_ThisRectTransform	= null;				// RectTransform
	private Vector3			m_From;									// 移動初期値
	private Vector3			m_To;									// 移動目標地点
	private float			m_CurrentTime;							// 現在の時間
	private float			m_EndTime;								// 終了時間
	private bool			m_IsSlideOut;							// スライドアウトか
	private bool			m_IsSetUp;								// セットアップ完了している
	private bool			m_IsStart;								// アニメスタート
	
	[SerializeField]
	private float			m_SlideInTime		= 0.3f;				// スライドインにかかる時間
	[SerializeField]
	private float			m_SlideOutTime		= 0.3f;				// スライドアウトにかかる時間
	[SerializeField]
	private float			m_OffsetTime		= 0.03f;			// スタートのずれ時間
	[SerializeField]
	private Vector3			m_Offset			= Vector3.zero;		// 移動オフセット
	
	public bool				IsStart { get { return m_IsStart; } }	// スタートしているか
	public bool				m_IsEnd	{ get; private set; }			// 終了しているか

	/// <summary>
	/// [Event] 生成時に呼ばれるメソッド
	/// </summary>
	private void Awake()
	{
		m_ThisRectTransform = GetComponent<RectTransform>();
	}
	
	/// <summary>
	/// スライドイン用のセットアップ処理
	/// </summary>
	public void SlideInSetUp( int iIndex )
	{
		// A second setup is ignored until the running slide ends, because m_IsSetUp is only cleared
		// when FixedUpdate finishes the slide or SetForceFinish is called.
		if ( m_IsSetUp == true )
		{
			return;
		}
		
		m_CurrentTime			= 0;
		// Each later index arrives m_OffsetTime later and starts m_Offset further away, e.g. index
		// 2 with the defaults takes 0.36 s.
		m_EndTime				= m_SlideInTime + m_OffsetTime * iIndex;
		m_IsEnd					= false;
		m_IsStart				= false;
		
		m_To					= m_ThisRectTransform.anchoredPosition;
		// Only the target is read from the current position, so set up while the panel is still at
		// its resting place.
		m_From					= m_To + m_Offset * iIndex;
		
		m_IsSlideOut			= false;
		m_IsSetUp				= true;
	}
	
	/// <summary>
	/// スライドアウト用のセットアップ処理
	/// </summary>
	public void SlideOutSetUp( int iIndex )
	{
		if ( m_IsSetUp == true )
		{
			return;
		}
		
		m_CurrentTime			= 0;
		// Later indexes leave sooner, e.g. 0.3 - 0.03 * 2 = 0.24 s, with a floor of 0.1 s so the
		// duration never reaches zero or below.
		m_EndTime				= Mathf.Max( m_SlideOutTime - m_OffsetTime * iIndex, 0.1f );	// 例外
		m_IsEnd					= false;
		m_IsStart				= false;
		
		m_From					= m_ThisRectTransform.anchoredPosition;
		// Built from the m_To kept by the last slide-in rather than from the current position.
		m_To					= m_To - m_Offset * iIndex;
		
		m_IsSlideOut			= true;
		m_IsSetUp				= true;
	}
	
	/// <summary>
	/// 処理が開始されて、完了したか
	/// </summary>
	public bool IsFInish()
	{
		return ( m_IsEnd == true || m_IsSetUp == false );
	}
	
	/// <summary>
	/// 初期位置へ移動
	/// </summary>
	public void Reset()
	{
		m_ThisRectTransform.anchoredPosition = m_From;
	}

	/// <summary>
	/// 強制的に終了させる
	/// </summary>
	public void SetForceFinish()
	{
		m_IsEnd = true;
		m_IsSetUp = false;
		if ( m_IsSlideOut == false )
		{
			m_ThisRectTransform.anchoredPosition = m_To;
		}
		else
		{
			m_ThisRectTransform.anchoredPosition = m_From;
		}
	}

	/// <summary>
	/// スタートさせる
	/// </summary>
	public void OnStartSlide()
	{
		m_IsStart = true;
	}
	
	/// <summary>
	/// 現在の時間をセットする
	/// </summary>
	public void SetTime( float iTime )
	{
		m_CurrentTime = iTime;
	}
	
	/// <summary>
	/// [Event] 固定フレーム間隔で呼ばれるメソッド
	/// </summary>
	private void FixedUpdate()
	{
		if ( m_IsEnd == true )
		{
			return;
		}
		
		if ( m_IsStart == false )
		{
			return;
		}
		
		// m_CurrentTime only changes through SetTime, which the caller must drive; the slide
		// finishes once the ratio reaches 1.
		float fRate = Mathf.Min( m_CurrentTime / m_EndTime, 1.0f );
		m_IsEnd		= ( fRate == 1.0f );
		m_IsSetUp	= !m_IsEnd;
		m_ThisRectTransform.anchoredPosition = Vector3.Lerp( m_From, m_To, fRate );
		
		// スライドアウトならば初期化
		if ( m_IsEnd == true
		  && m_IsSlideOut == true )
		{
			// After sliding out, the panel is put back at its starting position so it is ready to
			// slide in again.
			Reset();
		}
	}
}
