using UnityEngine;

/// <summary>
/// チュートリアルでタップする場所を示す指アイコン
/// 指（向き・反転・ずらし）、タップの波紋、「タップ」のメッセージからなる
/// </summary>
public class TutorialTapIcon : MonoBehaviour
{
	[SerializeField] private RectTransform m_RectTransform = null;		// アイコン全体
	[SerializeField] private RectTransform m_Finger = null;				// 指
	[SerializeField] private RectTransform m_TapEffect = null;			// タップの波紋
	[SerializeField] private RectTransform m_TapMessage = null;			// 「タップ」のメッセージ

	/// <summary>タップの波紋の最初のずらし位置</summary>
	public Vector2 TapObjectInitialOffset { get; private set; }

	void Awake()
	{
		TapObjectInitialOffset = m_TapEffect.anchoredPosition;
	}

	public RectTransform GetRectTransform()
	{
		return m_RectTransform;
	}

	public void SetActive(bool a_IsActive)
	{
		gameObject.SetActive(a_IsActive);
	}

	/// <summary>
	/// 指すボタンの位置にずらしを足した位置に置く（ワールド座標）
	/// </summary>
	public void SetPosition(Vector3 a_Position, Vector3 a_Offset)
	{
		m_RectTransform.position = a_Position;
		m_RectTransform.localPosition += a_Offset;
	}

	/// <summary>
	/// 指の角度
	/// </summary>
	public void SetRotationFinger(float a_Angle)
	{
		m_Finger.localEulerAngles = new Vector3(0f, 0f, a_Angle);
	}

	/// <summary>
	/// 指を左右反転するか
	/// </summary>
	public void SetFlipFinger(bool a_IsFlip)
	{
		Vector3 scale = m_Finger.localScale;
		scale.x = a_IsFlip ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		m_Finger.localScale = scale;
	}

	public void SetFingerOffset(Vector2 a_Offset)
	{
		m_Finger.anchoredPosition = a_Offset;
	}

	public void SetTapEffectOffset(Vector2 a_Offset)
	{
		m_TapEffect.anchoredPosition = a_Offset;
	}

	/// <summary>
	/// 「タップ」のメッセージの位置
	/// </summary>
	public void SetPositionTabMasseage(Vector3 a_LocalPosition)
	{
		m_TapMessage.localPosition = a_LocalPosition;
	}
}
