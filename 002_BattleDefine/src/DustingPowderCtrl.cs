/*
 * Shows a one-shot powder effect: the caller positions it with SetPosition, then OpenRq queues the
 * show until the animator rests in CloseLoop. Open reactivates the object before setting the
 * "Open" trigger. Init must run first to fetch the Animator and RectTransform.
 */
using UnityEngine;

/// <summary>
/// 図鑑キャラ強化演出：はたいた時の制御クラス
/// </summary>
public class DustingPowderCtrl : MonoBehaviour
{

	private Animator m_Animator;
	private RectTransform m_RectTransform;
	private bool m_OpenRq = false;

	//デバック用
	private BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		m_Animator = GetComponent<Animator>();
		m_RectTransform = GetComponent<RectTransform>();

		m_baseDebug.on = true;
	}

	void Update()
	{
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
	}
	//--------------------------------

	public void SetPosition(Vector2 newPosition)
	{
		m_RectTransform.anchoredPosition = newPosition;
	}

	//--------------------------------

	// 要求
	public void OpenRq()
	{
		m_OpenRq = true;
	}

	// 表示
	public void Open() {
		// Activating first lets the Animator receive the trigger on an object that may have been
		// inactive.
		gameObject.SetActive(true);
		m_Animator.SetTrigger("Open");
	}
	//--------------------------------

	public bool IsClose() {
		if (m_Animator.IsInTransition(0)) {
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop")) {
			return true;
		}
		return false;
	}
}
