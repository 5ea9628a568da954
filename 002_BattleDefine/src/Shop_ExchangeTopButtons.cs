/*
 * Controls the category tab buttons at the top of the exchange screen and their open and close
 * animation. Init binds each button to the ExchangerType equal to its array index, hides and skips
 * the last button when there is no surprise ticket, wires the display-mode button and highlights
 * the starting tab. Clicks only forward the type to the Init callback, so the caller must call
 * ChangeDisplayExchangeType to move the highlight. OpenRq and CloseRq enable the animator, play
 * the clip and, through CoAnimaton, mark the animation complete and disable the animator again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 交換トップボタンコントローラ
/// </summary>
public class Shop_ExchangeTopButtons : MonoBehaviour
{
	[SerializeField] private Animator                  	m_Animator;
	[SerializeField] private ExchangerButtonCtrl[]		m_ExchangerButtonArray;
	[SerializeField] private ButtonCtrl					m_ExchangerDisplayButton;
	[SerializeField] private Image				        m_DisplayButtonImage;
	[SerializeField] private Sprite						m_SelectDisplayButtonSprite;
	[SerializeField] private Sprite						m_UnselectDisplayButtonSprite;

	private Shop_ExchangeItemListCtrl 		m_ExchangeItemListCtrl;
	private Action<ExchangerType>           m_Action;

	/// <summary>
	/// アニメーションは完了したか否か
	/// </summary>
	public bool isAnimationCompleted{ get; set; }

	/// <summary>
	/// 終了時に画像を解除
	/// </summary>
	void OnDestroy()
	{
		m_DisplayButtonImage.sprite = null;
		m_SelectDisplayButtonSprite = null;
		m_UnselectDisplayButtonSprite = null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init( ExchangerType type, bool hasSupriseTicket,Action<ExchangerType> callback ,Action displayCallback)
	{
		m_Action                 = callback;
		isAnimationCompleted     = true;

		//サプライズ交換券を使った交換アイテムがないなら
		if(!hasSupriseTicket)
		{
			// The last array slot is the special-exchange button; it stays hidden when there is no
			// surprise ticket.
			m_ExchangerButtonArray[m_ExchangerButtonArray.Length-1].gameObject.SetActive(false);
		}
		for (int i = 0; i < m_ExchangerButtonArray.Length;i++)
		{
			//サプライズ交換券を使った交換アイテムがないなら特別交換ボタンだけ初期化しない。
			if(!hasSupriseTicket && i == (m_ExchangerButtonArray.Length-1))continue;

			// The index is cast to ExchangerType, so the button order in the array must follow the
			// enum order.
			m_ExchangerButtonArray[i].Init((ExchangerType)i,hasSupriseTicket, OnClickExchange );
		}
		//表示設定ボタンのデリゲート渡し
		m_ExchangerDisplayButton.SetOnPointerClickCallback(displayCallback,null);
		//交換リストの初期設定
		ChangeDisplayExchangeType( type );
	}


	/// <summary>
	/// 交換リスト表示を変更する
	/// </summary>
	public void ChangeDisplayExchangeType( ExchangerType type )
	{
		//設置してあるExchangeボタンの数分回して押されているボタンをオンにしてそれ以外をオフにする
		for (int i = 0; i < m_ExchangerButtonArray.Length; i++)
		{
			//非表示のボタンなら処理をしない
			if(!(m_ExchangerButtonArray[i].gameObject.activeSelf))
				continue;

			if ((int)m_ExchangerButtonArray[i].ExchangerType == (int)type)
			{
				m_ExchangerButtonArray[i].SelectButtonChangeSprite(true);
			}
			else
			{
				m_ExchangerButtonArray[i].SelectButtonChangeSprite(false);
			}
		}
		// ログ登録
		SA.m_HadoopLogManager.Add("SHOP_EXCHANGE_LIST_VIEW" , "view_id" , ((int)type).ToString() );
	}
	/// <summary>
	/// ExchangeDisplayButtonの処理
	/// </summary>
	public void ChangeSpriteDisplayButton( bool enabled )
	{
		// Shows the selected sprite when the display filter is on and the unselected sprite
		// otherwise.
		m_DisplayButtonImage.sprite = enabled? m_SelectDisplayButtonSprite : m_UnselectDisplayButtonSprite;
	}

	/// <summary>
	/// オープンリクエスト処理
	/// </summary>
	public void OpenRq()
	{
		m_Animator.enabled      = true;
		isAnimationCompleted    = false;

		m_Animator.Play("Open");
		StartCoroutine(CoAnimaton());
	}

	/// <summary>
	/// クローズリクエスト処理
	/// </summary>
	public void CloseRq()
	{
		m_Animator.enabled   = true;
		isAnimationCompleted = false;

		m_Animator.Play("Close");
		StartCoroutine(CoAnimaton());
	}

	/// <summary>
	/// アニメーション
	/// </summary>
	private IEnumerator CoAnimaton()
	{
		// Each Open or Close call starts its own coroutine; whichever finishes first sets the
		// completion flag and disables the animator.
		yield return OutGameConst.shopTopButtonsAnimationTime;

		isAnimationCompleted = true;
		m_Animator.enabled   = false;
	}
	
	private void OnClickExchange(ExchangerType type)
	{
		if( m_Action != null )
		{
			m_Action(type);
		}
	}
}
