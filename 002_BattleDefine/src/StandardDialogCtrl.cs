/*
 * Runs a dialog with optional decide and cancel actions and keeps the Android back key in step
 * with it. Init stores the callbacks, wires each button that has one and, by default, opens the
 * dialog. OpenRq pushes a back-key handler and CloseRq pops it, so opens and closes must pair up.
 * Either button or the back key runs its callback and then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 標準的なダイアログ
/// </summary>
[RequireComponent(typeof(DialogAutoResizer))]
public class StandardDialogCtrl : BaseUI
{
	// 決定ボタンコールバック
	private System.Action m_DecisionCallBack;

	// キャンセルボタンコールバック
	private System.Action m_CancellCallBack;

	[SerializeField]
	protected ButtonCtrl m_DecisionButton;

	[SerializeField]
	protected ButtonCtrl m_CancellButton;

	[SerializeField]
	protected DialogAutoResizer m_AutoResizer;

	private bool m_IsUseCustomSE = false;		// カスタムSEを使用するか？
	
	protected override void Awake()
	{
		base.Awake();

		// A resizer assigned in the inspector is used first; otherwise an existing component is
		// used, and one is added only when neither exists.
		if (m_AutoResizer == null)
		{
			m_AutoResizer = gameObject.GetComponent<DialogAutoResizer>();
			if (m_AutoResizer == null)
			{
				m_AutoResizer = gameObject.AddComponent<DialogAutoResizer>();
			}
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Init(System.Action a_DecisionCallBack = null, System.Action a_CancellCallBack = null, bool a_OpenByStart = true)
	{
		m_DecisionCallBack = a_DecisionCallBack;
		m_CancellCallBack = a_CancellCallBack;

		if (a_DecisionCallBack != null && m_DecisionButton != null)
		{
			m_DecisionButton.SetOnPointerClickCallback(
				delegate ()
				{
					// m_IsUseCustomSE is read at click time, so SetUseCustomSE can still be called
					// after Init.
					if (!m_IsUseCustomSE)
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
					}
					OnDecisionButton();
				},
				null
			);
		}
		
		if (a_CancellCallBack != null && m_CancellButton != null)
		{
			m_CancellButton.SetOnPointerClickCallback(
				delegate ()
				{
					if (!m_IsUseCustomSE)
					{
						SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
					}
					OnCancellButton();
				},
				null
			);
		}

		if (a_OpenByStart)
		{
			OpenRq();
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	public override void OpenRq(System.Action a_CalleBackAfterOpening = null)
	{
		base.OpenRq(a_CalleBackAfterOpening);

		// The back key prefers cancel, then decide; with neither set, it just closes the dialog.
		if (m_CancellCallBack != null)
		{
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnCancellButton);
		}
		else if (m_DecisionCallBack != null)
		{
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnDecisionButton);
		}
		else
		{
			SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(
				delegate()
				{
					// Calls the base close directly, so this handler pops the stack once itself
					// instead of going through the override's pop.
					base.CloseRq();
					SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
				}
			);
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void CloseRq(System.Action a_CalleBackAfterCloseing = null)
	{
		base.CloseRq(a_CalleBackAfterCloseing);
		
		// The last remaining back-key handler is never popped here, e.g. with a count of 1 the
		// stack is left as it is.
		if (SA.m_AndroidBackKeyCtrl.GetStackCount() > 1)
		{
			SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
		}
	}

	/// <summary>
	/// 決定ボタンが押された
	/// </summary>
	private void OnDecisionButton()
	{
		if (m_DecisionCallBack != null)
		{
			m_DecisionCallBack();
		}

		CloseRq();
	}

	/// <summary>
	/// キャンセルボタンが押された
	/// </summary>
	private void OnCancellButton()
	{
		if (m_CancellCallBack != null)
		{
			m_CancellCallBack();
		}

		CloseRq();
	}

	/// <summary>
	/// 全ての子反映以下のインスタンスにDestroyGameObject()をコールして破棄
	/// </summary>
	public override void AllDestroyGameObjectAndCtrl()
	{
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected override void Update()
	{
		base.Update();
	}

	public void SetUseCustomSE(bool useCustomSE)
	{
		m_IsUseCustomSE = useCustomSE;
	}
}
