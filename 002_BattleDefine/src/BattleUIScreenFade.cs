/*
 * Fades a full-screen vertical gradient overlay from its current top and bottom colors to target
 * colors over a given time. ColorToUpdate records the present gradient colors as the start, and
 * the owner must call UpdateManual with a delta each frame to move the blend forward. Blend swaps
 * the image material for each BLEND value, and the image is disabled whenever both ends are fully
 * transparent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画面全体の色のフェード.
/// ColorToUpdate で指定した時間をかけて今の色から上端・下端の色 (グラデーション) に変え、合成方法は BattleDefine.BLEND ごとのマテリアルで切り替える.
/// </summary>
public class BattleUIScreenFade : MonoBehaviour
{
	[SerializeField]
	private Image m_Image;

	[SerializeField]
	private UiVerticalGradation2D m_Gradation;

	// 合成方法ごとのマテリアル (BattleDefine.BLEND の順)
	[SerializeField]
	private Material[] m_BlendMaterials = new Material[0];

	private Color m_StartTop = Color.clear;
	private Color m_StartBottom = Color.clear;
	private Color m_EndTop = Color.clear;
	private Color m_EndBottom = Color.clear;
	private float m_Time;
	private float m_TimeCount;

	/// <summary>
	/// 色を今の色から上端 top・下端 bottom の色に time 秒で変える (0 秒ならすぐその色にする)
	/// </summary>
	public void ColorToUpdate(Color top, Color bottom, float time)
	{
		// Starting from the present gradient lets a new fade interrupt a running one without a
		// jump.
		m_StartTop = m_Gradation.ColorTop;
		m_StartBottom = m_Gradation.ColorBottom;
		m_EndTop = top;
		m_EndBottom = bottom;
		m_Time = time;
		m_TimeCount = 0f;
		// Applied at once; with time 0 the rate is 1, so the end colors show immediately.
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
		// Finished or zero-length fades do nothing.
		if (m_TimeCount >= m_Time)
		{
			return;
		}
		// Clamped so the last step lands exactly on the end colors; for example, time 1.0 with
		// count 0.95 plus 0.1 stops at 1.0.
		m_TimeCount = Mathf.Min(m_TimeCount + deltaTime, m_Time);
		mfApplyColor();
	}

	private void mfApplyColor()
	{
		float rate = m_Time > 0f ? m_TimeCount / m_Time : 1f;
		Color top = Color.Lerp(m_StartTop, m_EndTop, rate);
		Color bottom = Color.Lerp(m_StartBottom, m_EndBottom, rate);
		m_Gradation.ColorTop = top;
		m_Gradation.ColorBottom = bottom;
		m_Image.enabled = top.a > 0f || bottom.a > 0f;
	}
}
