using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面全体の色のフェード.
/// ColorToUpdate で指定した時間をかけて開始色から終了色に変え、合成方法は BattleDefine.BLEND ごとのマテリアルで切り替える.
/// </summary>
public class BattleUIScreenFade : MonoBehaviour
{
	[SerializeField]
	private Image m_Image;

	// 合成方法ごとのマテリアル (BattleDefine.BLEND の順)
	[SerializeField]
	private Material[] m_BlendMaterials = new Material[0];

	private Color m_StartColor = Color.clear;
	private Color m_EndColor = Color.clear;
	private float m_Time;
	private float m_TimeCount;

	/// <summary>
	/// 色を開始色から終了色に time 秒で変える (0 秒なら終了色にする)
	/// </summary>
	public void ColorToUpdate(Color start, Color end, float time)
	{
		m_StartColor = start;
		m_EndColor = end;
		m_Time = time;
		m_TimeCount = 0f;
		mfApplyColor();
	}

	public void Blend(BattleDefine.BLEND blend)
	{
		int index = (int)blend;
		m_Image.material = index < m_BlendMaterials.Length ? m_BlendMaterials[index] : null;
	}

	/// <summary>
	/// 透明・通常合成に戻す
	/// </summary>
	public void Reset()
	{
		Blend(BattleDefine.BLEND.ALPHA);
		ColorToUpdate(Color.clear, Color.clear, 0f);
	}

	public void UpdateManual(float deltaTime)
	{
		if (m_TimeCount >= m_Time)
		{
			return;
		}
		m_TimeCount = Mathf.Min(m_TimeCount + deltaTime, m_Time);
		mfApplyColor();
	}

	private void mfApplyColor()
	{
		float rate = m_Time > 0f ? m_TimeCount / m_Time : 1f;
		Color color = Color.Lerp(m_StartColor, m_EndColor, rate);
		m_Image.color = color;
		m_Image.enabled = color.a > 0f;
	}
}
