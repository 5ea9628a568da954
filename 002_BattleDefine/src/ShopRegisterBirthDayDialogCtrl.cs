/*
 * Birth year and month dialog shown before paying. It has a register panel with two input fields
 * and a confirm panel that echoes them. Both open paths go through OpenRq, which stores the
 * callbacks, fires "Open", optionally plays a sound and pushes OnClickCancel as the back key
 * action; CloseRq pops that entry again. Decide validates the input only on the register panel and
 * reports through the bool callback before calling the input error callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 課金前の生年月の登録ダイアログ
/// 登録（年・月の入力）と、入力内容の確認の2つの表示を持つ。
/// 開閉はAnimatorの"Open"/"Close"トリガーで行い、"CloseLoop"ステートで閉じ切ったとみなす。
/// </summary>
public class ShopRegisterBirthDayDialogCtrl : BaseDialogCtrl
{
	/// <summary>入力できる最も古い年</summary>
	private const int MIN_YEAR = 1900;

	[SerializeField] private Animator	m_Animator = null;
	[SerializeField] private GameObject	m_RegisterPanel = null;		// 登録の表示
	[SerializeField] private GameObject	m_ConfirmPanel = null;		// 確認の表示
	[SerializeField] private InputField	m_InputYear = null;			// 年の入力
	[SerializeField] private InputField	m_InputMonth = null;		// 月の入力
	[SerializeField] private Text		m_TextConfirm = null;		// 確認する生年月
	[SerializeField] private ButtonCtrl	m_ButtonDecide = null;		// 決定（はい）
	[SerializeField] private ButtonCtrl	m_ButtonCancel = null;		// キャンセル（いいえ）

	/// <summary>
	/// Set through SetPlaySe; it gates only the open and close sounds, not the decide and cancel
	/// button sounds.
	/// </summary>
	private bool			m_IsPlaySe = true;
	/// <summary>
	/// Cleared by both decide and cancel, so a decide answer is given at most once per open.
	/// </summary>
	private Action<bool>	m_CallbackDecide = null;	// 決定（引数は入力が正しくないか）
	private Action			m_CallbackInputError = null;
	private Action			m_CallbackCancel = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Empty fields parse to 0, so an untouched form fails validation.
		m_InputYear.text = string.Empty;
		m_InputMonth.text = string.Empty;
		m_ButtonDecide.SetOnPointerClickCallback(OnClickDecide);
		m_ButtonCancel.SetOnPointerClickCallback(OnClickCancel);
	}

	public void SetActive(bool active)
	{
		this.gameObject.SetActive(active);
	}

	/// <summary>
	/// 開閉のSEを鳴らすか
	/// </summary>
	public void SetPlaySe(bool isPlaySe)
	{
		m_IsPlaySe = isPlaySe;
	}

	/// <summary>
	/// 登録の表示で開く
	/// </summary>
	/// <param name="callbackDecide">決定（入力が正しくなければtrue）</param>
	/// <param name="callbackInputError">入力が正しくなかった（入力し直し）</param>
	/// <param name="callbackCancel">キャンセル</param>
	public void OpenRqWithRegister(Action<bool> callbackDecide, Action callbackInputError, Action callbackCancel)
	{
		m_RegisterPanel.SetActive(true);
		m_ConfirmPanel.SetActive(false);
		OpenRq(callbackDecide, callbackInputError, callbackCancel);
	}

	/// <summary>
	/// 入力した生年月の確認の表示で開く
	/// </summary>
	public void OpenRqWithConfirm(Action<bool> callbackDecide, Action callbackCancel)
	{
		m_RegisterPanel.SetActive(false);
		m_ConfirmPanel.SetActive(true);
		// Example: year 1990 and month 4 show "1990/4"; unparsable fields show 0.
		m_TextConfirm.text = string.Format("{0}/{1}", GetInputtedYear(), GetInputtedMonth());
		// No input error callback here, because the confirm panel never reports an error.
		OpenRq(callbackDecide, null, callbackCancel);
	}

	/// <summary>
	/// 閉じる予約
	/// </summary>
	public void CloseRq()
	{
		m_Animator.SetTrigger("Close");
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CLOSE);
		}
		SA.m_AndroidBackKeyCtrl.PopBackKeyCallback();
	}

	/// <summary>
	/// 閉じ終わってるかどうか
	/// </summary>
	public bool IsClose()
	{
		if (m_Animator.IsInTransition(0)) return false;
		return m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop");
	}

	/// <summary>
	/// 入力した年（数字でなければ0）
	/// </summary>
	public int GetInputtedYear()
	{
		int year;
		// Empty or non-numeric text, and numbers outside the int range, yield 0.
		return int.TryParse(m_InputYear.text, out year) ? year : 0;
	}

	/// <summary>
	/// 入力した月（数字でなければ0）
	/// </summary>
	public int GetInputtedMonth()
	{
		int month;
		return int.TryParse(m_InputMonth.text, out month) ? month : 0;
	}

	private void OpenRq(Action<bool> callbackDecide, Action callbackInputError, Action callbackCancel)
	{
		m_CallbackDecide = callbackDecide;
		m_CallbackInputError = callbackInputError;
		m_CallbackCancel = callbackCancel;
		m_Animator.SetTrigger("Open");
		if (m_IsPlaySe)
		{
			SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OPEN);
		}
		SA.m_AndroidBackKeyCtrl.PushBackKeyCallback(OnClickCancel);
	}

	/// <summary>
	/// 入力した生年月が正しいか（今より未来は不可）
	/// </summary>
	private bool IsValidInput()
	{
		int year = GetInputtedYear();
		int month = GetInputtedMonth();
		DateTime now = DateTime.Now;
		// Rejects years before 1900 and months outside 1 to 12, which includes the 0 produced by
		// unparsable text.
		if (year < MIN_YEAR || month < 1 || month > 12)
		{
			return false;
		}
		// Uses device local time. If the current month is June of year Y, Y/6 passes, Y/7 fails,
		// and any earlier year passes with any valid month.
		return year < now.Year || (year == now.Year && month <= now.Month);
	}

	private void OnClickDecide()
	{
		if (m_CallbackDecide == null)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);

		// 確認の表示では入力は済んでいる
		bool isError = m_RegisterPanel.activeSelf && !IsValidInput();
		Action<bool> callbackDecide = m_CallbackDecide;
		Action callbackInputError = m_CallbackInputError;
		m_CallbackDecide = null;
		// The decide callback gets the error flag before the error callback runs, so the caller
		// sees the outcome before being asked to re-enter.
		callbackDecide(isError);
		if (isError && callbackInputError != null)
		{
			callbackInputError();
		}
	}

	private void OnClickCancel()
	{
		if (m_CallbackCancel == null)
		{
			return;
		}
		SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_CANCEL);
		Action callbackCancel = m_CallbackCancel;
		m_CallbackCancel = null;
		// Clearing decide as well stops a later decide tap from reaching the caller after a
		// cancel.
		m_CallbackDecide = null;
		callbackCancel();
	}
}
