using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 協力プレイのゲームオーバー時の、リタイアまでの残り時間の表示
/// </summary>
public class BattleUIRetireLimit : MonoBehaviour
{
	// 表示の根元
	[SerializeField]
	private GameObject m_Root;

	// 残り秒数
	[SerializeField]
	private Text m_LimitText;

	public void Init()
	{
		m_Root.SetActive(false);
	}

	/// <summary>
	/// 表示の切り替え (timelimit は残り秒数)
	/// </summary>
	public void SetDisp(bool disp, float timelimit)
	{
		m_Root.SetActive(disp);
		SetLimit(timelimit);
	}

	/// <summary>
	/// 残り秒数 (切り上げて表示)
	/// </summary>
	public void SetLimit(float timelimit)
	{
		m_LimitText.text = Mathf.CeilToInt(timelimit).ToString();
	}

	public void ForceClose()
	{
		m_Root.SetActive(false);
	}
}
