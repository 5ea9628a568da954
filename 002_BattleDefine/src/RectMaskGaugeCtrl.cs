/*
 * Shows a fill level by resizing the width of a RectMask2D. The full width is read once from the
 * mask, and SetGaugeRate scales it by a rate clamped to 0 to 1.
 */
using UnityEngine;

/// <summary>
/// RectMask2Dの幅でゲージの量を表すゲージ
/// </summary>
public class RectMaskGaugeCtrl : MonoBehaviour
{
	/// <summary>マスク（RectMask2D）のRectTransform。幅がゲージの量になる</summary>
	[SerializeField]
	private RectTransform m_MaskRectTransform = null;

	/// <summary>ゲージ満タン時の幅</summary>
	private float m_FullWidth = -1f;

	/// <summary>ゲージの量（0～1）</summary>
	public float FillRate { get; private set; }

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// 初期化：満タン時の幅を覚える
	/// </summary>
	public void Init()
	{
		// The negative start value marks the width as unread. The first call, from Awake or from
		// an early SetGaugeRate, records it, and later calls keep it.
		if (m_FullWidth < 0f)
		{
			m_FullWidth = m_MaskRectTransform.sizeDelta.x;
		}
	}

	/// <summary>
	/// ゲージの量を設定（0～1）
	/// </summary>
	public void SetGaugeRate(float a_Rate)
	{
		Init();
		FillRate = Mathf.Clamp01(a_Rate);
		Vector2 size = m_MaskRectTransform.sizeDelta;
		size.x = m_FullWidth * FillRate;
		m_MaskRectTransform.sizeDelta = size;
	}
}
