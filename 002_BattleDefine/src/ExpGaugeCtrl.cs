/*
 * Animates an experience gauge whose value is the number of levels gained plus the fraction into
 * the current level. Run tweens between two values in Update, counting each whole level crossed
 * and calling the threshold callback, then the completion callback. Stop jumps to the end without
 * callbacks. SetExp supplies the before and after experience and the level table, which only the
 * next-experience text uses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 経験値ゲージ
/// ゲージの値は「上がったレベル数 + 現在レベル内の割合」で、例えば2.4は2レベル上がって40%の位置。
/// Runで値を動かし、整数（レベルの閾値）を越えるたびに閾値コールバックを呼ぶ。
/// </summary>
public class ExpGaugeCtrl : MonoBehaviour
{
	/// <summary>ゲージの画像（fillAmountで量を表す）</summary>
	[SerializeField]
	private Image m_GaugeImage = null;

	/// <summary>次のレベルまでの経験値のテキスト</summary>
	[SerializeField]
	private Text m_NextExpText = null;

	/// <summary>レベルアップ演出</summary>
	[SerializeField]
	private Animator m_LevelUpAnimator = null;

	/// <summary>ゲージが動いているか</summary>
	public bool m_IsMoving = false;

	/// <summary>Runで越えた閾値（レベル）の数</summary>
	public int m_ThresholdCount = 0;

	private long		m_ExpBefore		= 0;
	private long		m_ExpAfter		= 0;
	private List<long>	m_ExpTable		= null;

	private float		m_Value			= 0f;
	private float		m_FromValue		= 0f;
	private float		m_ToValue		= 0f;
	private float		m_Time			= 0f;
	private float		m_ElapsedTime	= 0f;
	private float		m_Delay			= 0f;
	private TweenEaseType	m_EaseType;
	private Action		m_OnComplete	= null;
	private Action		m_OnThreshold	= null;
	private Action<float>	m_OnUpdate	= null;

	/// <summary>
	/// 経験値の設定（テキスト表示用）
	/// </summary>
	public void SetExp(long a_ExpBefore, long a_ExpAfter, List<long> a_ExpTable)
	{
		m_ExpBefore	= a_ExpBefore;
		m_ExpAfter	= a_ExpAfter;
		m_ExpTable	= a_ExpTable;
	}

	/// <summary>
	/// ゲージの値を設定して初期化
	/// </summary>
	/// <param name="a_Value">ゲージの値</param>
	/// <param name="a_OnUpdate">ゲージの値が変わるたびに呼ばれる</param>
	public void Init(float a_Value, Action<float> a_OnUpdate)
	{
		m_OnUpdate = a_OnUpdate;
		m_IsMoving = false;
		// Stops motion and resets the counter, but keeps the settings of the earlier Run.
		m_ThresholdCount = 0;
		SetValue(a_Value);
	}

	/// <summary>
	/// ゲージを動かす
	/// </summary>
	public void Run(float a_From, float a_To, float a_Time, Action a_OnComplete, Action a_OnThreshold, float a_Delay, TweenEaseType a_EaseType)
	{
		m_FromValue		= a_From;
		m_ToValue		= a_To;
		m_Time			= a_Time;
		m_Delay			= a_Delay;
		m_EaseType		= a_EaseType;
		m_OnComplete	= a_OnComplete;
		m_OnThreshold	= a_OnThreshold;
		m_ElapsedTime	= 0f;
		m_ThresholdCount = 0;
		m_IsMoving		= true;
		SetValue(a_From);
	}

	/// <summary>
	/// ゲージを最後の値にして止める（コールバックは呼ばない）
	/// </summary>
	public void Stop()
	{
		if (!m_IsMoving)
		{
			return;
		}
		m_IsMoving = false;
		// The remaining thresholds are counted without callbacks, so m_ThresholdCount and
		// IsLastLevelUp reflect the end value. The completion callback is not called.
		CountThreshold(m_ToValue, false);
		SetValue(m_ToValue);
	}

	/// <summary>
	/// ゲージを満タンにする
	/// </summary>
	public void SetFull()
	{
		m_GaugeImage.fillAmount = 1f;
	}

	/// <summary>
	/// 最後のレベルアップ（終わりの値がちょうど閾値）がまだ数えられていないか
	/// </summary>
	public bool IsLastLevelUp()
	{
		// From 0.6 to 2.0, only level 1 is counted, so 1 < 2 - 0 holds and the final level-up is
		// still pending. Ending at 2.3 also counts level 2, and this becomes false.
		return m_ThresholdCount < (int)m_ToValue - (int)m_FromValue;
	}

	/// <summary>
	/// レベルアップ演出
	/// </summary>
	public void LevelUp()
	{
		if (m_LevelUpAnimator != null)
		{
			m_LevelUpAnimator.gameObject.SetActive(true);
			m_LevelUpAnimator.SetTrigger("LvUp");
		}
	}

	/// <summary>
	/// 変化前の次のレベルまでの経験値を表示
	/// </summary>
	public void UpdateUITextBefore()
	{
		if (m_NextExpText == null || m_ExpTable == null || m_ExpTable.Count <= 1)
		{
			return;
		}
		// Shows table entry 1 minus the starting experience. With a table of one entry or none,
		// the text is left unchanged.
		m_NextExpText.text = (m_ExpTable[1] - m_ExpBefore).ToString();
	}

	/// <summary>
	/// 変化後の次のレベルまでの経験値を表示
	/// </summary>
	/// <param name="a_IsShowText">falseならテキストを消す</param>
	public void UpdateUITextAfter(bool a_IsShowText)
	{
		if (m_NextExpText == null)
		{
			return;
		}
		if (!a_IsShowText || m_ExpTable == null || m_ExpTable.Count <= 1)
		{
			m_NextExpText.text = string.Empty;
			return;
		}
		// Shows the last table entry minus the final experience.
		m_NextExpText.text = (m_ExpTable[m_ExpTable.Count - 1] - m_ExpAfter).ToString();
	}

	void Update()
	{
		if (!m_IsMoving)
		{
			return;
		}

		m_ElapsedTime += Time.deltaTime;
		// During the delay the raw ratio is negative and clamps to 0, so the gauge holds its start
		// value. A time of zero or less finishes on the first frame.
		float t = (m_Time <= 0f) ? 1f : Mathf.Clamp01((m_ElapsedTime - m_Delay) / m_Time);
		float value = Mathf.Lerp(m_FromValue, m_ToValue, Ease(t));

		// Threshold callbacks run before the gauge shows the new value.
		CountThreshold(value, true);
		SetValue(value);

		if (t >= 1f)
		{
			m_IsMoving = false;
			if (m_OnComplete != null)
			{
				m_OnComplete();
			}
		}
	}

	/// <summary>
	/// 値までに越えた閾値を数える（終わりの値ちょうどの閾値は数えない）
	/// </summary>
	private void CountThreshold(float a_Value, bool a_IsCallback)
	{
		// Level n is counted once the value reaches it, and only while n is below the end value.
		// From 0.6 to 2.0, level 1 counts and level 2 does not.
		while ((int)m_FromValue + m_ThresholdCount + 1 <= a_Value && (int)m_FromValue + m_ThresholdCount + 1 < m_ToValue)
		{
			m_ThresholdCount++;
			if (a_IsCallback && m_OnThreshold != null)
			{
				m_OnThreshold();
			}
		}
	}

	/// <summary>
	/// ゲージの値を反映
	/// </summary>
	private void SetValue(float a_Value)
	{
		m_Value = a_Value;
		float fill = a_Value - Mathf.Floor(a_Value);
		// Whole positive values show a full gauge: 2.0 fills 1, 2.4 fills 0.4, and 0 stays empty.
		if (fill == 0f && a_Value > 0f)
		{
			fill = 1f;
		}
		m_GaugeImage.fillAmount = fill;
		if (m_OnUpdate != null)
		{
			m_OnUpdate(m_Value);
		}
	}

	/// <summary>
	/// イージング
	/// </summary>
	private float Ease(float t)
	{
		switch (m_EaseType)
		{
			// With easeInQuad, t = 0.5 moves only a quarter of the way. Any other type is linear.
			case TweenEaseType.easeInQuad:	return t * t;
			default:						return t;
		}
	}
}
