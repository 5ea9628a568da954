using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝箱に入った獲得アイテム1つ
/// 宝箱（Spine）が開き切ったら中のアイテムを見せる。初めて手に入れたアイテムはNEW演出を出す。
/// </summary>
public class DropItemCtrl : MonoBehaviour
{
	private const string ANIM_CLOSE	= "close";	// 閉じた宝箱
	private const string ANIM_OPEN	= "open";	// 宝箱が開く

	[SerializeField] private SkeletonAnimation		m_BoxSpine = null;		// 宝箱
	[SerializeField] private RewardPrefabCtrl		m_RewardCtrl = null;	// 中のアイテム
	[SerializeField] private Text					m_CountText = null;		// 個数
	[SerializeField] private LongPressButtonCtrl	m_Button = null;		// タップ・長押し
	[SerializeField] private Animator				m_NewEffectAnimator = null;	// NEW演出

	private bool	m_IsOpen = false;
	private bool	m_IsPlayingNewEffect = false;
	private Action	m_OnOpenComplete = null;

	/// <summary>中のアイテム</summary>
	public RewardBase DisplayRewardBase { get; private set; }

	/// <summary>中のアイテムの画像を読み込み終わったか</summary>
	public bool IsLoadComplete
	{
		get { return DisplayRewardBase == null || m_RewardCtrl.IsLoadCompleted(); }
	}

	/// <summary>
	/// 中のアイテムの設定（nullなら空）
	/// </summary>
	public void Init(RewardBase a_Reward, int a_Count)
	{
		DisplayRewardBase = a_Reward;
		if (a_Reward != null)
		{
			m_RewardCtrl.Init(a_Reward, 0);
		}
		m_CountText.text = (a_Count > 1) ? "x" + a_Count : string.Empty;
	}

	/// <summary>
	/// 閉じた宝箱に戻す
	/// </summary>
	public void Reset()
	{
		m_IsOpen = false;
		m_IsPlayingNewEffect = false;
		m_BoxSpine.gameObject.SetActive(true);
		m_RewardCtrl.gameObject.SetActive(false);
		m_NewEffectAnimator.gameObject.SetActive(false);
		if (m_BoxSpine.state != null)
		{
			m_BoxSpine.state.SetAnimation(0, ANIM_CLOSE, true);
		}
	}

	/// <summary>
	/// 宝箱もアイテムも隠す
	/// </summary>
	public void Hide()
	{
		m_BoxSpine.gameObject.SetActive(false);
		m_RewardCtrl.gameObject.SetActive(false);
		m_NewEffectAnimator.gameObject.SetActive(false);
	}

	/// <summary>
	/// 宝箱を開く（開き切ったらアイテムを見せてコールバック）
	/// </summary>
	public void Open()
	{
		if (m_BoxSpine.state == null)
		{
			OnOpenComplete();
			return;
		}
		m_BoxSpine.state.Complete += OnSpineComplete;
		m_BoxSpine.state.SetAnimation(0, ANIM_OPEN, false);
	}

	/// <summary>
	/// 初めて手に入れたアイテムとして開く（NEW演出付き）
	/// </summary>
	public void OpenNewItem()
	{
		m_IsPlayingNewEffect = true;
		m_NewEffectAnimator.gameObject.SetActive(true);
		m_NewEffectAnimator.SetTrigger("Open");
		Open();
	}

	/// <summary>
	/// 演出を飛ばして開いた状態にする
	/// </summary>
	public void Skip()
	{
		RemoveSpainStateCompleteCallback();
		m_IsPlayingNewEffect = false;
		ShowItem();
	}

	/// <summary>
	/// 開き切ったか
	/// </summary>
	public bool IsOpen()
	{
		return m_IsOpen;
	}

	/// <summary>
	/// NEW演出が終わったか
	/// </summary>
	public bool IsFinishEffect()
	{
		if (!m_IsPlayingNewEffect)
		{
			return true;
		}
		if (m_NewEffectAnimator.runtimeAnimatorController == null)
		{
			return m_IsOpen;
		}
		return !m_NewEffectAnimator.IsInTransition(0) && m_NewEffectAnimator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop");
	}

	/// <summary>
	/// 開き切った時のコールバック設定
	/// </summary>
	public void SetOnOpenCompleteCallBack(Action a_Callback)
	{
		m_OnOpenComplete = a_Callback;
	}

	/// <summary>
	/// 宝箱が開き切った時の処理を外す
	/// </summary>
	public void RemoveSpainStateCompleteCallback()
	{
		if (m_BoxSpine.state != null)
		{
			m_BoxSpine.state.Complete -= OnSpineComplete;
		}
	}

	public void SetOnClick(Action<DropItemCtrl> a_Callback)
	{
		m_Button.SetOnPointerClickCallback(() => { if (a_Callback != null) a_Callback(this); });
	}

	public void SetOnLongPress(Action<DropItemCtrl> a_Callback)
	{
		m_Button.SetOnPointerLongPressCallback(() => { if (a_Callback != null) a_Callback(this); });
	}

	private void OnSpineComplete(Spine.AnimationState a_State, int a_TrackIndex, int a_LoopCount)
	{
		RemoveSpainStateCompleteCallback();
		OnOpenComplete();
	}

	private void OnOpenComplete()
	{
		ShowItem();
		if (m_OnOpenComplete != null)
		{
			m_OnOpenComplete();
		}
	}

	private void ShowItem()
	{
		m_IsOpen = true;
		m_BoxSpine.gameObject.SetActive(false);
		m_RewardCtrl.gameObject.SetActive(DisplayRewardBase != null);
	}
}
