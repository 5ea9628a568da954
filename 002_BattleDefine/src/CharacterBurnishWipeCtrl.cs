/*
 * Plays the wipe Animator on request. OpenRq is queued until the animator rests in CloseLoop; Open
 * then activates the object and sets the "Open" trigger. An animation event calls OnWipeComplete,
 * which forwards to the callback given to Init. Init must therefore run before Update or the
 * event.
 */
using UnityEngine;
using System;

/// <summary>
/// 図鑑キャラ強化演出：風化ワイプ制御クラス
/// </summary>
public class CharacterBurnishWipeCtrl : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_FadeImageTransForm = null;
	private Animator m_Animator = null;
	private bool m_OpenRq = false;

	private Action m_OnWipeCompleteCallback;

	//デバック用
	private BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(Action onWipeCompleteCallback)
	{
		m_Animator = GetComponent<Animator>();
		m_OnWipeCompleteCallback = onWipeCompleteCallback;

		m_baseDebug.on = true;
	}

	void Update()
	{
		// The request survives until a frame finds the animator in CloseLoop and not
		// transitioning.
		if (m_OpenRq && IsClose())
		{
			Open();
			m_OpenRq = false;
		}
	}

	/// <summary>
	/// 風化ワイプ完了時に呼ばれるアニメターイベントから呼ばれる関数
	/// </summary>
	public void OnWipeComplete()
	{
		// Runs the callback passed to Init; it is reached through the animation event.
		m_OnWipeCompleteCallback();
	}

	// 要求
	public void OpenRq()
	{
		m_OpenRq = true;
	}
	//--------------------------------

	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
		{
			return true;
		}
		return false;
	}
	//--------------------------------

	public void Open()
	{
		gameObject.SetActive(true);
		m_Animator.SetTrigger("Open");
	}
	//--------------------------------

	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}

		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}
}
