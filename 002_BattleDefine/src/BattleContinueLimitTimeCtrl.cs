/*
 * Counts down a remaining-seconds value after an optional delay and shows its whole-second part on
 * the parent's mini HP UI. Update compares the shown integer with the last one pushed, so the UI
 * is only touched when the number changes; Set and Clear reset that cache to -1, and Clear also
 * hides the display.
 */
using UnityEngine;

// タイムスケール切れるまでの残り秒数　管理クラス
public class BattleContinueLimitTimeCtrl
{
	private BattleCharacterBase m_Parent;

	private float m_ContinueLimitTime;	// 表示しているタイムスケール残り秒数
	private float m_ContinueDelayTime;	// 表示し始める間のディレイ
	private int	 m_ContinueLimitNum = -1; // タイムスケール残り秒数が変更されてるかのチェック用

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public BattleContinueLimitTimeCtrl()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( BattleCharacterBase parent )
	{
		m_Parent = parent;
	}

	// 管理クラスより更新
	public void Update( float deltaTime )
	{
		int show_int = -1;

		// While the delay runs, the limit time is not reduced and show_int stays -1.
		if( 0.0f < m_ContinueDelayTime ) 
		{
			m_ContinueDelayTime -= deltaTime;
		}
		else if( 0.0f < m_ContinueLimitTime )
		{
			m_ContinueLimitTime -= deltaTime;
			if( 0.0f < m_ContinueLimitTime ) 
			{
				// Truncation: 2.7 seconds left shows 2; once the time reaches zero, show_int stays
				// -1 and the display is hidden.
				show_int = (int)m_ContinueLimitTime;
			}
		}

		// 前回作成時と変更がある場合
		if( show_int != m_ContinueLimitNum ) 
		{
			m_ContinueLimitNum = show_int;
			if (null != m_Parent && null != m_Parent.BattleUiMiniHp) 
			{
				m_Parent.BattleUiMiniHp.SetContinueLimitTimeDisp( ((0 <= show_int) ? true : false), show_int.ToString() );
			}
		}
	}

	public void Set( float limitTime, float delayTime = 0.0f )
	{
		m_ContinueLimitTime = limitTime;
		m_ContinueDelayTime = delayTime;
		m_ContinueLimitNum = -1;
	}
	
	// クリア
	public void Clear()
	{
		m_ContinueLimitTime = 0.0f;
		m_ContinueDelayTime = 0.0f;
		m_ContinueLimitNum = -1;
		if (null != m_Parent && null != m_Parent.BattleUiMiniHp) 
		{
			m_Parent.BattleUiMiniHp.SetContinueLimitTimeDisp(false, string.Empty);
		}
	}
}
