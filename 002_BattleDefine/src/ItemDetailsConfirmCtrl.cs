/*
 * Chooses and opens one of two detail dialogs for an exchange item according to its goods type,
 * then remembers the chosen dialog so that close requests and open or closed checks go to it.
 * Awake hides both dialogs. DisableDialog does the same and clears the choice, after which
 * IsOpenDialog and IsCloseDialog both return false.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemDetailsConfirmCtrl : MonoBehaviour 
{
	/// <summary>巫剣・技・刀装の詳細ダイアログ</summary>
	[SerializeField] [Header("巫剣・技・刀装の詳細ダイアログ")] private CharaAndAccessoryDetailsDialog m_CharaAndAccessoryDialog;
	/// <summary>各種アイテムの詳細ダイアログ</summary>
	[SerializeField] [Header("各種アイテムの詳細ダイアログ")] private ItemDetailsDialog m_CommonItemDialog;

	private StandardDialogCtrl m_SelectedDialog;

	#region MonoBehaviour
	private void Awake()
	{
		DisableDialog();
	}
	#endregion
	
	/// <summary>
	/// 詳細ダイアログを初期化して開きます。（このメソッドをCallした時点でどの詳細ダイアログを表示するか反映させます）
	/// </summary>
	/// <param name="exchangeItemVO">交換所アイテムVO</param>
	/// <param name="onClickDialogCloseButton">詳細ダイアログを閉じるボタンを押した時のコールバック</param>
	public void InitializeDialog(ExchangerVO exchangeItemVO, Action onClickDialogCloseButton)
	{
		if (exchangeItemVO == null)
		{
			// A null item leaves the previous choice and the dialogs' visibility untouched.
			return;
		}
		// Goods types not listed leave both dialogs and m_SelectedDialog as they were, and the
		// dialog not chosen is not hidden here.
		switch (exchangeItemVO.goods_type)
		{
			case ExchangerVO.GoodsType.cha:
			case ExchangerVO.GoodsType.ski:
			case ExchangerVO.GoodsType.acc:
				m_CharaAndAccessoryDialog.gameObject.SetActive(true);
				m_CharaAndAccessoryDialog.SetExchangeItem(exchangeItemVO);
				// The close handler is wrapped so that a null onClickDialogCloseButton is allowed.
				m_CharaAndAccessoryDialog.Init(null, () => 
				{ 
					if (onClickDialogCloseButton != null)
					{
						onClickDialogCloseButton();
					}
				}, true);
				m_SelectedDialog = m_CharaAndAccessoryDialog;
				break;
			case ExchangerVO.GoodsType.gft:
			case ExchangerVO.GoodsType.eve:
			case ExchangerVO.GoodsType.bg:
			case ExchangerVO.GoodsType.oth:
			case ExchangerVO.GoodsType.sol:
				m_CommonItemDialog.gameObject.SetActive(true);
				m_CommonItemDialog.SetExchangeItem(exchangeItemVO);
				m_CommonItemDialog.Init(null, ()=>
				{
					if (onClickDialogCloseButton != null)
					{
						onClickDialogCloseButton();
					}
				}, true);
				m_SelectedDialog = m_CommonItemDialog;
				break;
		}
	}

	/// <summary>
	/// 各種DialogのCloseRQを出す
	/// </summary>
	public void CloseDialogRq()
	{
		if(m_SelectedDialog != null)
		{
			m_SelectedDialog.CloseRq();
		}
	}

	/// <summary>
	/// ダイアログ表示状態をリセット
	/// </summary>
	public void DisableDialog()
	{
		m_CharaAndAccessoryDialog.gameObject.SetActive(false);
		m_CommonItemDialog.gameObject.SetActive(false);
		m_SelectedDialog = null;
	}

	/// <summary>
	/// ダイアログ表示状態を返す
	/// </summary>
	public bool IsOpenDialog()
	{
		if(m_SelectedDialog == null)
		{
			return false;
		}
		return m_SelectedDialog.IsOpen();
	}

	/// <summary>
	/// ダイアログ消去状態を返す
	/// </summary>
	public bool IsCloseDialog()
	{
		if (m_SelectedDialog == null)
		{
			// With no dialog chosen, neither an open nor a closed state is reported.
			return false;
		}
		return m_SelectedDialog.IsClose();
	}
}
