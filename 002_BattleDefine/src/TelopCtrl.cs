/*
 * Scrolls a text RectTransform leftward inside a ticker range when the text is wider than the
 * range, using a state machine driven by Update. It waits PRE_MOVE_IDLE_TIME, slides at
 * MOVE_PER_SEC until the text's end passes the range's right edge, and waits END_MOVE_IDLE_TIME.
 * It then snaps back and stays in END. Play and Stop both reset the position and state, and Stop
 * also halts Update.
 */
using UnityEngine;    // MonoBehaviour Vector2

using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>

using UnityEngine.UI; // Image


public class TelopCtrl : MonoBehaviour
{

	[SerializeField]
	private RectTransform m_TickerRangeTransform;
	[SerializeField]
	private RectTransform m_TextTransform;
	[SerializeField]
	private float m_OutLineOffs;


	private Vector3 m_TickerPosition = new Vector3();
	private STATE m_MoveState;
	private float m_IdlingTime;
	private bool m_IsPlay;

	void Update()
	{
		// ティッカーのスクロールが必要なければ、早期リターンする
		if( IsNeedsScroll() == false )
		{
			return;
		}
		// The position is written before the state step, so each frame shows the previous frame's
		// value; in END nothing changes, so the text stays where ResetTickerPosition put it.
		m_TextTransform.anchoredPosition = m_TickerPosition;

		switch( this.m_MoveState )
		{
			case STATE.PRE_MOVE:
				{
					this.m_IdlingTime += Time.smoothDeltaTime;
					if( this.m_IdlingTime >= PRE_MOVE_IDLE_TIME )
					{
						this.m_IdlingTime = 0f;
						this.m_MoveState = STATE.MOVE;
					}
				}
				break;
			case STATE.MOVE:
				{
					// Example: text 400 wide with m_OutLineOffs 10 gives a TextWidth of 420. In a
					// 300-wide range, movement runs until x drops below -120; starting from 10,
					// that takes about 130 / 48 ≈ 2.7 seconds.
					if( m_TickerPosition.x >= -( TextWidth - m_TickerRangeTransform.rect.width ) )
					{
						this.m_TickerPosition.x -= MOVE_PER_SEC * Time.smoothDeltaTime;
					}
					else
					{
						this.m_MoveState = STATE.END_MOVE;
					}
				}
				break;
			case STATE.END_MOVE:
				{
					this.m_IdlingTime += Time.smoothDeltaTime;

					if( this.m_IdlingTime >= END_MOVE_IDLE_TIME )
					{
						this.ResetTickerPosition();
						this.m_MoveState = STATE.END;
					}
				}
				break;
		}
	}

	/// <summary>スクロールが必要かどうかを示す値を取得します</summary>
	/// <returns>スクロールが必要かどうかを示す値 必要ならTrue</returns>
	public bool IsNeedsScroll()
	{
		// Requires both text wider than the range and a prior Play; text that fits never moves.
		return this.TextWidth > this.m_TickerRangeTransform.rect.width && this.m_IsPlay;
	}

	/// <summary>ティッカーの座標を初期化します</summary>
	private void ResetTickerPosition()
	{
		// The start x is the outline offset, which TextWidth also adds on each side.
		this.m_TickerPosition.x = this.m_OutLineOffs;
		this.m_TextTransform.anchoredPosition = this.m_TickerPosition;

		this.m_IdlingTime = 0f;
	}

	/// <summary>テキストの幅を示す値を取得します</summary>
	private float TextWidth
	{
		get
		{
			return this.m_TextTransform.rect.width + this.m_OutLineOffs * 2f;
		}
	}

	private const float PRE_MOVE_IDLE_TIME = 1f;
	private const float END_MOVE_IDLE_TIME = 2f;
	private const float MOVE_PER_SEC = 48f;

	public STATE MoveState
	{
		get
		{
			return this.m_MoveState;
		}
	}

	public enum STATE
	{
		PRE_MOVE = 0,
		MOVE = 1,
		END_MOVE = 2,
		END = 3,
	}

	public void Play()
	{
		this.ResetTickerPosition();
		this.m_IsPlay = true;
		this.m_MoveState = STATE.PRE_MOVE;
	}

	public void Stop()
	{
		this.ResetTickerPosition();
		this.m_IsPlay = false;
		this.m_MoveState = STATE.PRE_MOVE;
	}
}
