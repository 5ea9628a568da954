/*
 * Wraps a DropItemRewardCtrl for the result screen's reward area and adds its own Animator open
 * and close. Reward creation, per-item opening, skipping and callbacks are forwarded unchanged, so
 * callers drive the reward sequence by index through this class. Init must run before any open or
 * close request, since that is where the Animator is fetched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestResultInfoCtrl : MonoBehaviour
{
	[SerializeField]
	private DropItemRewardCtrl m_DropItemRewardCtrl;
	
	private Animator m_Animator;
	
	private bool m_OpenRq;
	private bool m_CloseRq;
	
	/// <summary>
	/// ロード完了しているか.
	/// </summary>
	public bool m_IsLoadComplete
	{
		// Reports the reward controller's load state, so callers can wait on it before starting
		// the reveal.
		get{
			return m_DropItemRewardCtrl.m_IsLoadComplete;
		}
	}

	public void Init()
	{
		m_Animator = GetComponent<Animator>();
	}

	private void Update()
	{
		if (m_OpenRq == true)
		{
			if (IsClose() == true)
			{
				Open();
				m_OpenRq = false;
			}
		}
		
		if (m_CloseRq == true)
		{
			if (IsOpen() == true)
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	public void OpenRq()
	{
		m_OpenRq = true;
		m_CloseRq = false;
	}
	
	public bool IsOpen()
	{
		if (m_Animator.IsInTransition(0))
			return false;
		
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
			return true;
		
		return false;
	}
	
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}

	
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0))
			return false;
		
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
			return true;
		
		return false;
	}
	
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

	/// <summary>
	/// 報酬アイテム演出全飛ばしボタン押下時に呼び出されるイベントを登録する
	/// </summary>
	/// <param name="callback">Callback.</param>
	public void SetCallBack( Action callback )
	{
		m_DropItemRewardCtrl.SetCallBack( callback );
	}

	/// <summary>
	/// 宝箱演出の箱が開き終わったときに呼ばれるイベントを登録する
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="callback">Callback.</param>
	public void SetTreasureBoxOpendCallBack( int index, Action callback )
	{
		// The index picks which treasure box's open-finished event receives the callback.
		m_DropItemRewardCtrl.SetCallbackFinishedSpine( index, callback );
	}

	/// <summary>
	/// 報酬アイテムを作成する
	/// </summary>
	/// <param name="a_rewards">A_ rewards.</param>
	public void CreateRewardItems( List<RewardBase> a_rewards )
	{
		m_DropItemRewardCtrl.CreateRewardItems( a_rewards );
	}
	
	/// <summary>
	/// 報酬アイテムを1個ずつオープンする
	/// </summary>
	/// <param name="iIndex">インデックス</param>
	public void RewardItemOpen(int iIndex)
	{
		m_DropItemRewardCtrl.Open( iIndex );
	}

	public void NewRewardOpen( int iIndex )
	{
		m_DropItemRewardCtrl.OpenNewItem( iIndex );
	}
	
	/// <summary>
	/// オープンが終わったか検査
	/// </summary>
	/// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
	public bool IsOpen(int iIndex)
	{
		// Unlike the parameterless IsOpen, which checks the panel's Animator, this asks the reward
		// controller about one item.
		return m_DropItemRewardCtrl.IsOpen( iIndex );
	}

	public bool IsFinishNewEffect()
	{
		return m_DropItemRewardCtrl.IsFinishEffect();
	}
	/// <summary>
	/// アイテム演出スキップ
	/// </summary>
	public void DropItemAnimSkip( int iIndex )
	{
		m_DropItemRewardCtrl.DropItemAnimSkip( iIndex );
	}
}
