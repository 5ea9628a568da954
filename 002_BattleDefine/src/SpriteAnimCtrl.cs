/*
 * Cycles the attached Image through m_SpriteAnimations at m_FrameRate frames per second. It uses
 * unscaled time, so it keeps running when Time.timeScale is 0. The frame count is captured in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]

public class SpriteAnimCtrl : MonoBehaviour
{
	[SerializeField]
	private Sprite[] m_SpriteAnimations = default;

	[SerializeField]
	private float m_FrameRate = 10f;

	private Image m_ImageCharaIcon;
	private float m_DeltaTime;

	private int m_AnimCurrentIndex;

	private int m_AnimMaxIndex;

	private void Awake()
	{
		m_ImageCharaIcon = GetComponent<Image> ();

		m_AnimCurrentIndex = 0;

		m_AnimMaxIndex = m_SpriteAnimations.Length;
	}

	// Update is called once per frame
	private void Update () {

		if (m_AnimMaxIndex == 0)
		{
			return;
		}
		
		if (m_ImageCharaIcon == null)
		{
			return;
		}

		// At 10 fps, frameTime is 0.1 s. The accumulator is reset to 0 rather than reduced by
		// frameTime, so leftover time is dropped and at most one frame advances per Update.
		float frameTime = 1f / m_FrameRate;

		m_DeltaTime += Time.unscaledDeltaTime;

		if (frameTime > m_DeltaTime)
		{
			return;
		}

		m_DeltaTime = 0f;

		m_AnimCurrentIndex++;
		if( m_AnimCurrentIndex >= m_AnimMaxIndex )
		{
			m_AnimCurrentIndex = 0;
		}

		m_ImageCharaIcon.sprite = m_SpriteAnimations[m_AnimCurrentIndex];			
	}
}
