using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト結果の記録1行（項目名・値・ゲージ・新記録の印）
/// Initで値を隠し、Finishで値を出す
/// </summary>
public class QuestRecordCtrl : MonoBehaviour
{
	[SerializeField] private Text		m_ParamText = null;		// 項目名
	[SerializeField] private Text		m_ValueText = null;		// 値
	[SerializeField] private Image		m_GaugeImage = null;	// ゲージ（残りHP等）
	[SerializeField] private GameObject	m_NewRecordMark = null;	// 新記録の印
	[SerializeField] private GameObject	m_TimeIcon = null;		// 時間の値のアイコン

	private bool m_IsNewRecord = false;

	public void SetParam(string a_Param)
	{
		m_ParamText.text = a_Param;
	}

	/// <summary>
	/// 値の設定
	/// </summary>
	/// <param name="a_Value">表示する値</param>
	/// <param name="a_IsTime">時間の値か</param>
	public void SetValue(string a_Value, bool a_IsTime)
	{
		m_ValueText.text = a_Value;
		m_TimeIcon.SetActive(a_IsTime);
	}

	/// <summary>
	/// ゲージの設定（current / max）
	/// </summary>
	public void SetGauge(int a_Current, int a_Max)
	{
		m_GaugeImage.fillAmount = (a_Max > 0) ? Mathf.Clamp01((float)a_Current / a_Max) : 0f;
	}

	public void SetNewRecord(bool a_IsNewRecord)
	{
		m_IsNewRecord = a_IsNewRecord;
	}

	/// <summary>
	/// 演出の開始（値と新記録の印を隠す）
	/// </summary>
	public void Init()
	{
		m_ValueText.gameObject.SetActive(false);
		m_NewRecordMark.SetActive(false);
	}

	/// <summary>
	/// 値と新記録の印を出す
	/// </summary>
	public void Finish()
	{
		m_ValueText.gameObject.SetActive(true);
		m_NewRecordMark.SetActive(m_IsNewRecord);
	}
}
