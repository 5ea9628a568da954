/*
 * Shows one record row on the quest result screen. Callers first set the label, the value, an
 * optional gauge and the new-record flag. Init then hides the value and the mark and fires the
 * Open animator trigger, and Finish later reveals them. The value goes into exactly one of two
 * text fields. SetValue stores which one in the time flag and Finish reads it again, so SetValue
 * must run before Finish.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエストリザルトの記録1行 (被ダメージ・クリアタイム・コンボ・スコアなど).
/// 値は置いておき、Initで隠して演出を始め、Finishで見せる. 記録更新ならNEWの印も出す.
/// </summary>
public class QuestRecordCtrl : MonoBehaviour
{
	[SerializeField]
	private Animator m_Animator;

	[SerializeField, Header("項目名")]
	private Text m_ParamText;

	[SerializeField, Header("値")]
	private Text m_ValueText;

	[SerializeField, Header("値 (時間)")]
	private Text m_TimeValueText;

	[SerializeField, Header("ゲージ")]
	private Image m_Gauge;

	[SerializeField, Header("記録更新の印")]
	private GameObject m_NewRecordMark;

	// 記録更新か
	private bool m_IsNewRecord;

	// 値を時間の欄に出すか
	private bool m_IsTime;

	/// <summary>
	/// 項目名
	/// </summary>
	public void SetParam(string a_Param)
	{
		m_ParamText.text = a_Param;
	}

	/// <summary>
	/// 値
	/// </summary>
	/// <param name="a_Value">表示する値</param>
	/// <param name="a_IsTime">時間の欄に出すか</param>
	public void SetValue(string a_Value, bool a_IsTime)
	{
		m_IsTime = a_IsTime;
		// Both fields are always written, so a reused row never keeps an old value in the field it
		// no longer uses.
		m_ValueText.text = a_IsTime ? string.Empty : a_Value;
		m_TimeValueText.text = a_IsTime ? a_Value : string.Empty;
	}

	/// <summary>
	/// ゲージ (例: 残りHP)
	/// </summary>
	public void SetGauge(int a_Value, int a_Max)
	{
		m_Gauge.gameObject.SetActive(true);
		m_Gauge.fillAmount = (a_Max > 0) ? Mathf.Clamp01((float)a_Value / a_Max) : 0f;
	}

	public void SetNewRecord(bool a_IsNewRecord)
	{
		m_IsNewRecord = a_IsNewRecord;
	}

	/// <summary>
	/// 演出開始. 値と印は Finish まで隠す
	/// </summary>
	public void Init()
	{
		m_ValueText.gameObject.SetActive(false);
		m_TimeValueText.gameObject.SetActive(false);
		m_NewRecordMark.SetActive(false);
		m_Animator.SetTrigger("Open");
	}

	/// <summary>
	/// 値を見せる. 記録更新ならNEWの印も
	/// </summary>
	public void Finish()
	{
		m_ValueText.gameObject.SetActive(!m_IsTime);
		m_TimeValueText.gameObject.SetActive(m_IsTime);
		m_NewRecordMark.SetActive(m_IsNewRecord);
	}
}
