/*
 * Keeps a stack of back-key callbacks, each tagged with the number of loaded scenes when it was
 * pushed. On any frame where Escape is pressed, the top callback is called and left on the stack;
 * callers pop their own entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Androidのバックキー管理
/// 画面やダイアログが開くたびにコールバックを積み、バックキーで一番上のコールバックを呼ぶ。
/// 積んだ時のシーン数を覚えておき、加算シーンが破棄される時にそのシーンで積んだ分を消す。
/// </summary>
public class AndroidBackKeyCtrl : MonoBehaviour
{
	/// <summary>
	/// 積んだコールバック
	/// </summary>
	private class BackKeyCallback
	{
		public Action	m_Callback;
		public int		m_SceneCount;	// 積んだ時のシーン数
	}

	private List<BackKeyCallback> m_Stack = new List<BackKeyCallback>();

	void Awake()
	{
		SA.m_AndroidBackKeyCtrl = this;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && m_Stack.Count > 0)
		{
			m_Stack[m_Stack.Count - 1].m_Callback();
		}
	}

	/// <summary>
	/// コールバックを積む
	/// </summary>
	public void PushBackKeyCallback(Action a_Callback)
	{
		m_Stack.Add(new BackKeyCallback { m_Callback = a_Callback, m_SceneCount = SceneManager.sceneCount });
	}

	/// <summary>
	/// 一番上のコールバックを降ろす
	/// </summary>
	public void PopBackKeyCallback()
	{
		if (m_Stack.Count > 0)
		{
			m_Stack.RemoveAt(m_Stack.Count - 1);
		}
	}

	/// <summary>
	/// 全て降ろす
	/// </summary>
	public void ClearBackKeyCallback()
	{
		m_Stack.Clear();
	}

	/// <summary>
	/// 積んでいる数
	/// </summary>
	public int GetStackCount()
	{
		return m_Stack.Count;
	}

	/// <summary>
	/// 今のシーン数以上のシーンがあった時（破棄される加算シーン）に積んだコールバックを降ろす
	/// </summary>
	public void CallbackCleanupByAdditiveSceneCount()
	{
		int sceneCount = SceneManager.sceneCount;
		// Removes the entries pushed while the scene count was at least the current one, and only
		// when more than one scene is loaded. For example, with 2 scenes loaded, entries tagged 2
		// or 3 are removed and entries tagged 1 stay.
		m_Stack.RemoveAll(callback => callback.m_SceneCount >= sceneCount && sceneCount > 1);
	}
}
