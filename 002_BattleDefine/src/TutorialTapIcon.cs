/*
 * Places the finger icon that prompts a tap, with its tap effect and message. Placement uses a
 * world position plus a local offset, and rotation and mirroring act on the finger alone. The tap
 * effect's first anchored position is captured lazily before any setter moves it, so
 * TapObjectInitialOffset still returns the original.
 */
using UnityEngine;

/// <summary>
/// チュートリアルのタップを促す指のアイコン (指とタップのエフェクトとメッセージ)
/// </summary>
public class TutorialTapIcon : MonoBehaviour
{
	// 指
	[SerializeField]
	private RectTransform m_Finger;

	// タップのエフェクト
	[SerializeField]
	private RectTransform m_TapObject;

	// 「タップ」のメッセージ
	[SerializeField]
	private RectTransform m_TapMessage;

	private Vector2 m_TapObjectInitialOffset;
	private bool m_IsInit;

	/// <summary> タップのエフェクトの最初の位置 </summary>
	public Vector2 TapObjectInitialOffset
	{
		get
		{
			mfInit();
			return m_TapObjectInitialOffset;
		}
	}

	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}

	public RectTransform GetRectTransform()
	{
		return (RectTransform)transform;
	}

	/// <summary>
	/// アイコンを position (ワールド座標) に offset ずらして置く
	/// </summary>
	public void SetPosition(Vector3 position, Vector3 offset)
	{
		transform.position = position;
		// The offset is added in local space after the world position is set, so it is measured
		// relative to the parent.
		transform.localPosition += offset;
	}

	public void SetPositionTabMasseage(Vector3 localPosition)
	{
		m_TapMessage.localPosition = localPosition;
	}

	/// <summary>
	/// 指を z 軸で回す (度)
	/// </summary>
	public void SetRotationFinger(float angle)
	{
		m_Finger.localEulerAngles = new Vector3(0f, 0f, angle);
	}

	/// <summary>
	/// 指を左右反転する
	/// </summary>
	public void SetFlipFinger(bool isFlip)
	{
		Vector3 scale = m_Finger.localScale;
		// Abs keeps the existing magnitude, so repeated flips never stack: scale x of 2 becomes -2
		// and then 2 again.
		scale.x = Mathf.Abs(scale.x) * (isFlip ? -1f : 1f);
		m_Finger.localScale = scale;
	}

	public void SetFingerOffset(Vector2 offset)
	{
		m_Finger.anchoredPosition = offset;
	}

	public void SetTapEffectOffset(Vector2 offset)
	{
		// Captures the original position before the first overwrite.
		mfInit();
		m_TapObject.anchoredPosition = offset;
	}

	private void mfInit()
	{
		if (!m_IsInit)
		{
			m_TapObjectInitialOffset = m_TapObject.anchoredPosition;
			m_IsInit = true;
		}
	}
}
