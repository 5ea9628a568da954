/*
 * A single treasure-box slot for one reward. Init stores the reward and picks the box kind, and
 * Reset shows the closed box in its looping pose. Open or OpenNewItem plays the one-shot open
 * animation, and its Spine Complete event swaps the box for the reward item and runs the
 * callbacks. Skip jumps straight to the opened look without callbacks. Pointer events, together
 * with the press timer in Update, become either a tap or a long-press callback, never both for one
 * press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 報酬1つ分の宝箱.
/// 宝箱 (Spine の pose_n / pose_r) を開く (open_n / open_r) と中の報酬を出す. タップと長押しを呼び出し側に返す.
/// 箱の種類は RewardBase.box_rarity (1:N 2:R 3:SR、R と SR は同じ箱).
/// </summary>
public class DropItemCtrl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
	/// <summary> 長押しになるまでの時間 (秒) </summary>
	private const float LONG_PRESS_TIME = 0.5f;

	// 宝箱
	[SerializeField]
	private SkeletonAnimation m_BoxAnim;

	// 中の報酬
	[SerializeField]
	private RewardPrefabCtrl m_RewardItem;

	// 個数
	[SerializeField]
	private Text m_CountText;

	/// <summary>
	/// Null marks an empty slot: the box, reward item and count text stay hidden, and
	/// IsLoadComplete reports true.
	/// </summary>
	private RewardBase m_Reward;
	/// <summary>
	/// Suffix for the Spine animation names, giving pose_n/open_n or pose_r/open_r.
	/// </summary>
	private string m_AnimType = "n";
	private bool m_IsOpen;
	private bool m_IsNewItem;

	private Action<string> m_OnOpenComplete;
	private Action m_OnFinishedSpine;
	private Action<DropItemCtrl> m_OnClick;
	private Action<DropItemCtrl> m_OnLongPress;

	private bool m_IsPress;
	private bool m_IsLongPressed;
	private float m_PressTime;

	/// <summary> 表示している報酬 </summary>
	public RewardBase DisplayRewardBase { get { return m_Reward; } }

	/// <summary> 報酬の画像の読み込みが終わったか </summary>
	public bool IsLoadComplete { get { return m_Reward == null || m_RewardItem.IsLoadCompleted(); } }

	/// <summary>
	/// 報酬を設定 (null は空)
	/// </summary>
	public void Init(RewardBase reward, int count)
	{
		m_Reward = reward;
		// box_rarity 2 and 3 share the r box. A null reward, 1 or any other value uses n.
		m_AnimType = reward != null && (reward.box_rarity == 2 || reward.box_rarity == 3) ? "r" : "n";
		// A count of 3 shows x3. A count of 1 or less, or a null reward, shows nothing.
		m_CountText.text = reward != null && count > 1 ? "x" + count : string.Empty;
		if (reward != null)
		{
			// 報酬は自分の箱の Spine を読むので先に起こす (隠すのは Reset)
			m_RewardItem.gameObject.SetActive(true);
			m_RewardItem.Init(reward, 0);
		}
	}

	/// <summary>
	/// 閉じた宝箱を出す
	/// </summary>
	public void Reset()
	{
		// Dropping the Complete handler first stops an open animation left over from an earlier
		// cycle from revealing the reward after this reset.
		RemoveSpainStateCompleteCallback();
		m_IsOpen = false;
		m_IsNewItem = false;
		m_BoxAnim.gameObject.SetActive(m_Reward != null);
		m_RewardItem.gameObject.SetActive(false);
		m_CountText.gameObject.SetActive(false);
		if (m_Reward != null)
		{
			m_BoxAnim.state.SetAnimation(0, "pose_" + m_AnimType, true);
		}
	}

	/// <summary>
	/// 宝箱も報酬も隠す
	/// </summary>
	public void Hide()
	{
		m_BoxAnim.gameObject.SetActive(false);
		m_RewardItem.gameObject.SetActive(false);
		m_CountText.gameObject.SetActive(false);
	}

	/// <summary>
	/// 宝箱を開く (開き終わったら報酬を出す)
	/// </summary>
	public void Open()
	{
		// The handler is attached before the non-looping open animation starts and detaches itself
		// when it fires, so one Open reveals the reward once.
		m_BoxAnim.state.Complete += OnBoxAnimComplete;
		m_BoxAnim.state.SetAnimation(0, "open_" + m_AnimType, false);
	}

	/// <summary>
	/// 新しい報酬として開く
	/// </summary>
	public void OpenNewItem()
	{
		m_IsNewItem = true;
		Open();
	}

	public bool IsOpen()
	{
		return m_IsOpen;
	}

	/// <summary>
	/// 新しい報酬の演出が終わったか
	/// </summary>
	public bool IsFinishNewEffect()
	{
		// Slots not opened as new count as finished at once. A new one finishes only when it is
		// open and its reward item has stopped animating.
		return !m_IsNewItem || (m_IsOpen && !m_RewardItem.IsAnimate());
	}

	/// <summary>
	/// 開いた状態にする
	/// </summary>
	public void Skip()
	{
		// Removing the handler keeps the running open animation from firing the callbacks later.
		// Skip itself calls neither callback.
		RemoveSpainStateCompleteCallback();
		mfShowReward();
	}

	public void RemoveSpainStateCompleteCallback()
	{
		// まだ一度も表示していない宝箱には state も登録もない
		if (m_BoxAnim.state == null) { return; }
		m_BoxAnim.state.Complete -= OnBoxAnimComplete;
	}

	/// <summary>
	/// 開き終わった時 (引数は報酬の ID)
	/// </summary>
	public void SetOnOpenCompleteCallBack(Action<string> callback)
	{
		m_OnOpenComplete = callback;
	}

	/// <summary>
	/// 宝箱のアニメが終わった時
	/// </summary>
	public void SetCallbackFinishedSpine(Action callback)
	{
		m_OnFinishedSpine = callback;
	}

	public void SetOnClick(Action<DropItemCtrl> callback)
	{
		m_OnClick = callback;
	}

	public void SetOnLongPress(Action<DropItemCtrl> callback)
	{
		m_OnLongPress = callback;
	}

	private void OnBoxAnimComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		RemoveSpainStateCompleteCallback();
		mfShowReward();

		// The finished-spine callback is cleared before it runs, so it fires for one open only.
		// The open-complete callback stays set and receives the reward id, or null for an empty
		// slot.
		Action onFinishedSpine = m_OnFinishedSpine;
		m_OnFinishedSpine = null;
		if (onFinishedSpine != null)
		{
			onFinishedSpine();
		}
		if (m_OnOpenComplete != null)
		{
			m_OnOpenComplete(m_Reward != null ? m_Reward.m_RewardId : null);
		}
	}

	private void mfShowReward()
	{
		m_IsOpen = true;
		m_BoxAnim.gameObject.SetActive(false);
		m_RewardItem.gameObject.SetActive(m_Reward != null);
		m_CountText.gameObject.SetActive(m_Reward != null);
		if (m_IsNewItem)
		{
			m_RewardItem.NewItemOpen();
		}
	}

	private void Update()
	{
		if (m_IsPress && !m_IsLongPressed)
		{
			// Unscaled time keeps the long press working when Time.timeScale changes. The callback
			// fires once per press, when 0.5 seconds is reached.
			m_PressTime += Time.unscaledDeltaTime;
			if (m_PressTime >= LONG_PRESS_TIME)
			{
				m_IsLongPressed = true;
				if (m_OnLongPress != null)
				{
					m_OnLongPress(this);
				}
			}
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		m_IsPress = true;
		// The long-press flag is cleared only here, so the click event that follows a long press
		// is still suppressed.
		m_IsLongPressed = false;
		m_PressTime = 0f;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		m_IsPress = false;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// 長押しした時はタップにしない
		if (!m_IsLongPressed && m_OnClick != null)
		{
			m_OnClick(this);
		}
	}
}
