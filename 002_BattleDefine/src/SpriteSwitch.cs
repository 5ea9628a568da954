/*
 * Cycles a target Image through a sprite array every m_SwitchTime seconds; it does nothing without
 * a target or with fewer than two sprites.
 */
using UnityEngine;    // MonoBehaviour Vector2

using System.Collections;    // IEnumerator
using System.Collections.Generic;    // List<>

using UnityEngine.UI;

/// <summary>
/// スプライトを切りかえるクラス
/// </summary>
public class SpriteSwitch : MonoBehaviour
{
	[ SerializeField ] private Image m_TargetImage = null;
	[ SerializeField ] private Sprite[] m_Sprites = null;
	[ SerializeField ] private float m_SwitchTime = 1;

	// PRIVATE //

	private float m_ElapsedTime = 0;
	private int m_Index = 0;

	void OnDestroy()
	{
		m_TargetImage = null;
		for( int i = 0; m_Sprites.Length > i; i++ )
		{
			m_Sprites[i] = null;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if( m_TargetImage == null || m_Sprites.Length <= 1 )
		{
			return;
		}

		m_ElapsedTime += Time.deltaTime;
		
		// The loop catches up after long frames and keeps the remainder. Example: m_SwitchTime 1
		// with 2.5 seconds accumulated advances twice and leaves 0.5. The loop ends only when
		// m_SwitchTime is positive.
		while( m_SwitchTime <= m_ElapsedTime )
		{
			m_ElapsedTime -= m_SwitchTime;

			m_Index = ( m_Index + 1 ) % m_Sprites.Length;

			m_TargetImage.sprite = m_Sprites[m_Index];
		}
	}
}
