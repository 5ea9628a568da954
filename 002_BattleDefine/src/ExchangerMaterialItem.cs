/*
 * Shows one material needed for an exchange. Init reads the required count and the owned count
 * from the player's item list, LoadImage fills an icon taken from a shared pool, and UpdateNum
 * moves the required count between a lower bound from Init and an upper bound from
 * SetOverLimitNum. SetTextColor repaints the owned count in warning colours whenever the
 * requirement exceeds what is held. The Is* methods compare holdings against the requirement,
 * optionally multiplied, and OnDestroy returns the pooled icon.
 */
using UnityEngine;

using UnityEngine.UI;

using System.Collections.Generic;
using System;

public class ExchangerMaterialItem : MonoBehaviour
{
	public const string ICON_TYPE_OTH = "oth";
	public const string ICON_TYPE_GFT = "gft";
	public const string ICON_TYPE_COS = "cos";
	public const string ICON_TYPE_BG  = "bg";
	public const string ICON_TYPE_CON = "con";
	
	[SerializeField] Transform m_Parent = null;
	
	[SerializeField] Text m_NecessaryLabelText = null;
	[SerializeField] Text m_NecessaryText = null;
	[SerializeField] Text m_PosessionLabelText = null;
	[SerializeField] Text m_PosessionText = null;
	[SerializeField] LongPressButtonCtrl m_ButtonCtrl;

	/// <summary>
	/// Lower bound for UpdateNum, equal to the count passed to Init.
	/// </summary>
	private int m_LowerLimitNecessaryNum;
	/// <summary>
	/// Upper bound for UpdateNum; it is 0 until SetOverLimitNum runs, so an UpdateNum before that
	/// clamps the count down to the lower bound.
	/// </summary>
	private int m_OverlimitNecessaryNum;

	/// <summary>必要個数</summary>
	private int m_NecessaryNum;
	/// <summary>所持個数</summary>
	private int m_PosessionNum;

	/// <summary>アイテム情報</summary>
	private ItemVO m_ItemVo;
	
	/// <summary>押下時のコールバック</summary>
	private Action<ItemVO> m_OnClickCallback;

	/// <summary>
	/// Taken from the shared pool on the first LoadImage and returned to it in OnDestroy.
	/// </summary>
	private cItemIconController  m_MaterialIcon;

	private UiOutline2D m_uiOutLine2D;

	#region Monobehavior
	void OnDestroy()
	{
		if (m_MaterialIcon != null && SA.m_ItemIconPoolCtrl != null)
		{
			SA.m_ItemIconPoolCtrl.Return(m_MaterialIcon);
			m_MaterialIcon = null;
		}
	}
	#endregion

	/// <summary>
	/// 初期化
	/// アイテムマスターにないものはデータが無いため注意
	/// </summary>
	public void Init( string id, int necessaryNum, Action<ItemVO> OnClickCallback )
	{
		// Fetched once and reused across repeated Init calls on the same item.
		if( m_uiOutLine2D ==null )
		{
			m_uiOutLine2D = m_NecessaryText.GetComponent< UiOutline2D >();
		}
			
		this.m_NecessaryNum = necessaryNum;

		//下限は0より上の代入
		this.m_LowerLimitNecessaryNum = necessaryNum;

		// Click and long press both go to OnClick, which forwards the item only when the master
		// lookup succeeded.
		m_ButtonCtrl.SetOnPointerClickCallback( OnClick );
		m_ButtonCtrl.SetOnPointerLongPressCallback( OnClick );

		this.m_OnClickCallback = OnClickCallback;

		item_mast_VO masterVo = item_mast_Proxy.GetItemMasterFromID(id);
		this.m_ItemVo = (masterVo != null) ? ItemBoxProxy.GetItemVo(masterVo) : null;

		//アイテム個数を取得
		List<ItemVO> tItemList = SVO.item_list.items;

		m_PosessionLabelText.text = text_mast_Proxy.Get_string( "EXCHANGE_ITEM_POSESSION_LABEL" );
		//デフォルトでは0を入れておく
		m_PosessionText.text = "0";

		bool isItem = false;
		// If the list holds the id more than once, the last match sets both the shown text and the
		// stored count.
		for (int count = 0; count < tItemList.Count; count++)
		{
			if (id == tItemList[count].item_id)
			{
				m_PosessionText.text = tItemList[count].cnt.ToString();
				this.m_PosessionNum = tItemList[count].cnt;
			}
			else
			{
				continue;
			}
			isItem = true;
		}
		
		//無かった時に0に修正
		if (!isItem)
		{
			// Clears a count left over from an earlier Init when the item is no longer held.
			this.m_PosessionNum = 0;	
		}

		SetTextColor();
	}
	
	/// <summary>
	/// アイコンを
	/// </summary>
	public void LoadImage(string id)
	{
		if( m_MaterialIcon == null)
		{
			m_MaterialIcon = SA.m_ItemIconPoolCtrl.Request( m_Parent );
		}

		//アイテムマスターにないものはデータが無いため注意
		item_mast_VO masterVo = item_mast_Proxy.GetItemMasterFromID(id);
		// An id missing from the item master has no data, so the icon is left uninitialized.
		if (masterVo == null)
		{
			return;
		}
		this.m_ItemVo = ItemBoxProxy.GetItemVo(masterVo);
		uint rarity = masterVo.rarity;
		uint attribute = masterVo.element_type;
		// Icon types not listed in the switch keep 0.
		int iconType = 0;
		switch (masterVo.icon_type)
		{
		case ICON_TYPE_GFT: iconType = 4; break;
		case ICON_TYPE_OTH: iconType = 3; break;
		case ICON_TYPE_BG:  iconType = 6; break;
		case ICON_TYPE_COS: iconType = 5; break;
		case ICON_TYPE_CON: iconType = 7; break;
		}

		m_MaterialIcon.Initialize(iconType, m_ItemVo.item_id, null, (RarityType)(int)rarity, (Element)(int)attribute);
	}
	
	public void UnLoadImage()
	{
		if( m_MaterialIcon != null )
		{
			m_MaterialIcon.SwitchItemIconActive( false );
		}
	}

	public void UpdateNum(int necessaryNum)
	{
		// The argument is a change, not a new total; e.g. after Init with 3 and SetOverLimitNum(5)
		// the bounds are 3 and 15, UpdateNum(3) gives 6, UpdateNum(20) from 6 caps at 15, and
		// UpdateNum(-10) from 6 gives -4, which is raised back to 3.
		this.m_NecessaryNum += necessaryNum;

		//まだ実装してなかった場合リミット値を超過してしまうので
		//修正しておく
		if (this.m_NecessaryNum > this.m_OverlimitNecessaryNum)
		{
			this.m_NecessaryNum = this.m_OverlimitNecessaryNum;
		}

		//最低値を下回った場合、下限値に
		if (this.m_NecessaryNum < this.m_LowerLimitNecessaryNum)
		{
			this.m_NecessaryNum = this.m_LowerLimitNecessaryNum;
		}
		SetTextColor();
	}

	/// <summary>
	/// 素材が足りているかどうか
	/// </summary>
	public bool IsFullMaterial()
	{
		return m_PosessionNum >= m_NecessaryNum;
	}

	/// <summary>
	/// 引数の値に対して素材が足りているかどうか
	/// </summary>
	public bool IsFullMaterialOverLimit(int multipli)
	{
		// Requires strictly more than the total, so holding exactly the total returns false here
		// and true from IsSameFullMaterial.
		int necessaryTotal = this.m_NecessaryNum * multipli;
		
		if(m_PosessionNum > necessaryTotal)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// 引数に渡した上がきっちり所持しているかどうか
	/// </summary>
	public bool IsSameFullMaterial(int multipli)
	{
		int necessaryTotal = this.m_NecessaryNum * multipli;
		if(m_PosessionNum == necessaryTotal)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Multiplies the current required count, so call it while that count is still the per-exchange
	/// value from Init; e.g. 3 per exchange and a limit of 5 gives an upper bound of 15.
	/// </summary>
	public void SetOverLimitNum(int overLimitCount)
	{
		//超過回数をカウントより超過した時の値を決める
		this.m_OverlimitNecessaryNum = overLimitCount * this.m_NecessaryNum;
	}

	private void SetTextColor()
	{
		//足りてないカウントの場合
		m_NecessaryLabelText.text = text_mast_Proxy.Get_string( "EXCHANGE_NECESSARY_LABEL" );
		m_NecessaryText.text = m_NecessaryNum.ToString();
		// Equal counts are treated as enough and keep the normal colours.
		if (this.m_NecessaryNum <= this.m_PosessionNum)
		{
			//必要数と所持が足りてる場合はすべて通常カラーにする
			m_PosessionText.color = Color.white;
			m_uiOutLine2D.Color = Color.black;
		}
		else
		{
			//カウントには常に変動があるため、ここでカウントに対してのカラー処理を入れる
			m_PosessionText.color = OutGameConst.exchangeWarningColor;
			m_uiOutLine2D.Color = OutGameConst.warningOutLineColor;
		}
	}

	void OnClick()
	{
		// m_ItemVo stays null for ids missing from the item master, so clicks on those items do
		// nothing.
		if( m_OnClickCallback != null && m_ItemVo != null )
		{
			m_OnClickCallback( m_ItemVo );
		}
	}

}
