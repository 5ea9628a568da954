/*
 * Fades a CanvasGroup's alpha from 1 down to 0 and back to 1 once every m_CycleTime seconds,
 * driven by Update, and calls the callback set through SetEndOneCycleCallback each time a cycle
 * wraps. Reset restarts the cycle at full opacity.
 */
using System;
using UnityEngine;

/// <summary>
/// CanvasGroupのアルファを点滅させる
/// 1周期（表示→消える→表示）ごとにコールバックを呼ぶ
/// </summary>
[RequireComponent( typeof( CanvasGroup ) )]
public class CanvasGroupBlinkCtrl : MonoBehaviour
{
	/// <summary>1周期の秒数</summary>
	[SerializeField]
	private float m_CycleTime = 2.0f;

	private CanvasGroup	m_CanvasGroup		= null;
	private float		m_ElapsedTime		= 0f;
	private Action		m_EndOneCycleCallback = null;

	/// <summary>
	/// 点滅を最初（表示）に戻す
	/// </summary>
	public void Reset()
	{
		m_ElapsedTime = 0f;
		if ( m_CanvasGroup == null )
		{
			m_CanvasGroup = GetComponent<CanvasGroup>();
		}
		m_CanvasGroup.alpha = 1f;
	}

	/// <summary>
	/// 1周期ごとのコールバック設定
	/// </summary>
	public void SetEndOneCycleCallback( Action a_Callback )
	{
		m_EndOneCycleCallback = a_Callback;
	}

	void Update()
	{
		if ( m_CanvasGroup == null )
		{
			m_CanvasGroup = GetComponent<CanvasGroup>();
		}

		m_ElapsedTime += Time.deltaTime;
		if ( m_ElapsedTime >= m_CycleTime )
		{
			// Subtracting the cycle length keeps the overshoot past the boundary, so the next
			// cycle starts where this frame's time actually fell.
			m_ElapsedTime -= m_CycleTime;
			if ( m_EndOneCycleCallback != null )
			{
				m_EndOneCycleCallback();
			}
		}

		// 1→0→1
		float rate = m_ElapsedTime / m_CycleTime;
		// Alpha is |1 - 2 * rate|: rate 0 gives 1, rate 0.5 gives 0 and rate 0.75 gives 0.5.
		m_CanvasGroup.alpha = Mathf.Abs( 1f - rate * 2f );
	}
}
