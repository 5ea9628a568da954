/*
 * Fills the bottom panel of an accessory power-up, limit-over or sell screen: a selected count
 * against a cap, a copper total, an explanation line and an on/off decide button. The
 * inspector-set m_Type picks the texts, the cap and the cost rule. Awake loads the first texts,
 * Make resets the panel for a display mode and base accessory, and UpdateData recomputes
 * everything from the current material list. The decide button turns on only when materials are
 * selected. For power-up and limit-over, the copper cost must also be non-negative and within the
 * player's copper coin.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AccessoryUnderInfoCtrl : MonoBehaviour
{
	//  public setting.

	enum InfoType
	{
		POWER_UP = 0,
		LIMIT_OVER,
		SELL,
	}
	[SerializeField]
	private InfoType m_Type;

	[SerializeField]
	private GameObject m_Root = null;
	[SerializeField]
	private ButtonCtrl m_DecideButton = null;
	public ButtonCtrl DecideButton
	{
		get{ return m_DecideButton; }
	}
	[SerializeField]
	private GameObject m_DecideButtonOn = null;
	[SerializeField]
	private GameObject m_DecideButtonOff = null;
	[SerializeField]
	private Text m_CopperNumber = null;
	[SerializeField]
	private GameObject m_ExplainRoot = null;
	[SerializeField]
	private Text m_ExplainBase = null;
	[SerializeField]
	private Text m_ExplainMaterial = null;
	
	[SerializeField]
	private Color m_NormalTextColor = new Color(0,0,0);
	[SerializeField]
	private Color m_ErrorTextColor = new Color(0,0,0);



	//  原版
	private AccessoryVO m_BaseAccessoryVO = null;


	//  private setting.
	public enum DispType
	{
		BASE,
		MATERIAL,
		SELL,
	};
	
	private DispType m_DispType;
	
	[SerializeField]
	private Text m_SelectNumber = null;
	[SerializeField]
	private Text m_SelectMaxNumber = null;
	
	
	/// <summary>
	/// Cap shown after the slash; Make sets it, and UpdateSelectNumMax writes it out.
	/// </summary>
	private long m_SelectableMaxNum;
	
	/// <summary>
	/// Normal explanation font size; each UpdateData call restores it, and the smaller
	/// UNDER_TEXT_FIX_SIZE is used only with the limit-over warning.
	/// </summary>
	const int UNDER_TEXT_NORMAL_SIZE = 30;
	const int UNDER_TEXT_FIX_SIZE = 26;
	//=========================================================================
	//  初期化関連.
	//=========================================================================

	//! 破棄
	void OnDestroy()
	{
		MemUtil.SafeDestroyGameObject( ref m_Root );
		MemUtil.SafeDestroy( ref m_DecideButton );
		MemUtil.SafeDestroyGameObject( ref m_DecideButtonOn );
		MemUtil.SafeDestroyGameObject( ref m_DecideButtonOff );
		MemUtil.SafeDestroy( ref m_ExplainBase );
		MemUtil.SafeDestroy( ref m_ExplainMaterial );
		MemUtil.SafeDestroy( ref m_SelectNumber );
		MemUtil.SafeDestroy( ref m_SelectMaxNumber );
		m_BaseAccessoryVO = null;
	}

	// Use this for initialization.
	void Awake()
	{
		// Loads both explanation texts for this panel type; Make and UpdateData later overwrite
		// the material line.
		if( m_Type == InfoType.POWER_UP )
		{
	        m_ExplainBase.text = text_mast_Proxy.Get_string( "ACCESSORY_POWER_UP_EXPLAIN_1" );
	        m_ExplainMaterial.text = text_mast_Proxy.Get_string( "ACCESSORY_POWER_UP_EXPLAIN_2" );
		}
		else if( m_Type == InfoType.LIMIT_OVER )
		{
	        m_ExplainBase.text = text_mast_Proxy.Get_string( "ACCESSORY_LIMIT_OVER_EXPLAIN_1" );
	        m_ExplainMaterial.text = text_mast_Proxy.Get_string( "ACCESSORY_LIMIT_OVER_EXPLAIN_2" );
		}
		else if( m_Type == InfoType.SELL )
		{
            m_ExplainBase.text = text_mast_Proxy.Get_string( "ACCESSORY_SELL_EXPLAIN" );
            m_ExplainMaterial.text = text_mast_Proxy.Get_string( "ACCESSORY_SELL_EXPLAIN" );
		}
	}

    public void SetUnderText( string str )
    {
        m_ExplainMaterial.text = str;
    }
	
	public void Make( DispType a_DispType ,AccessoryVO a_BaseAccessoryVO)
	{
		// Make resets the count and the copper text and colour, and leaves decide off until
		// UpdateData runs with materials.
		m_DispType = a_DispType;
        m_BaseAccessoryVO = a_BaseAccessoryVO;


		m_CopperNumber.text = "0";
		m_CopperNumber.color = m_NormalTextColor;
		
		m_SelectNumber.text = "0";
		
		if( m_Type == InfoType.POWER_UP )
        {
            m_SelectableMaxNum = 50;
        }
		else if( m_Type == InfoType.LIMIT_OVER )
        {
            if( m_BaseAccessoryVO != null)
            {
                // Cap is the remaining limit-over steps, e.g. max_limit_over 3 with limit_over 1
                // gives 2; a null base gives 0.
                m_SelectableMaxNum = ( m_BaseAccessoryVO.max_limit_over - m_BaseAccessoryVO.limit_over);
            }
            else
            {
                m_SelectableMaxNum = 0;
            }
        }
		else if( m_Type == InfoType.SELL )
        {
            m_SelectableMaxNum = 50;
        }
		
		
		// BASE shows only the base explanation and hides m_Root; MATERIAL shows only the material
		// line; SELL shows both.
		if( m_DispType == DispType.BASE)
		{
            m_ExplainBase.gameObject.SetActive(true);
            m_ExplainMaterial.gameObject.SetActive(false);
            
            m_Root.SetActive(false);
		}
		else if( m_DispType == DispType.MATERIAL)
		{
            m_ExplainBase.gameObject.SetActive(false);
            m_ExplainMaterial.gameObject.SetActive(true);
            
            m_Root.SetActive(true);

		}
		else if( m_DispType == DispType.SELL )
		{
            m_ExplainBase.gameObject.SetActive(true);
            m_ExplainMaterial.gameObject.SetActive(true);

            m_Root.SetActive(true);
		}
		
		SetEnableDecideButton(false);

		UpdateSelectNumMax();

		// Clears any warning colour left from an earlier UpdateData call.
		m_ExplainMaterial.color = (Color)(OutGameConst.Accessory_Text_Normal_color);
		
		if( m_Type == InfoType.POWER_UP )
		{
		    m_ExplainMaterial.text = text_mast_Proxy.Get_string("ACCESSORY_POWER_UP_EXPLAIN_2");
		}
		else if( m_Type == InfoType.LIMIT_OVER )
		{
		    m_ExplainMaterial.text = text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_EXPLAIN_2");
		}
		else if( m_Type == InfoType.SELL )
		{
		    m_ExplainMaterial.text = text_mast_Proxy.Get_string("ACCESSORY_SELL_EXPLAIN_1");
		}

	}
	
	
	public void SetEnableDecideButton( bool enable )
	{
		m_DecideButtonOn.SetActive(enable);
		m_DecideButtonOff.SetActive(!enable);
	}
	
	public void UpdateData( List<AccessoryData> a_Material )
	{
		// Enable flag for the decide button; an unaffordable cost or an empty list clears it.
		bool checkZero = true;
		
		m_SelectNumber.text = a_Material.Count.ToString();
		
        m_ExplainMaterial.color = (Color)(OutGameConst.Accessory_Text_Normal_color);
        m_ExplainMaterial.fontSize = UNDER_TEXT_NORMAL_SIZE;

        UpdateSelectNumMax();

        if( m_Type == InfoType.SELL )
        {
            // Sell total is the sum of every material's sell_price, e.g. 100 + 250 = 350, with no
            // check against the player's coin.
            long money = 0;
            for( int loop = 0; loop < a_Material.Count; loop++ )
            {
                money += a_Material[loop].AccessoryVo.m_accessory_mast_VO.sell_price;
            }
            m_CopperNumber.text = money.ToStringNumberDigit( OutGameConst.CopperStringLength );
            SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_SELL_EXPLAIN_1" ) );

            // Only the first material at or above NEED_CONFIRM_RARITY counts; its equip state
            // picks the warning and the loop stops.
            for( int loop = 0; loop < a_Material.Count; loop++ )
            {
                if( a_Material[loop].AccessoryVo.m_accessory_mast_VO.rarity >= (uint)AccessorySceneDefine.NEED_CONFIRM_RARITY )
                {

                    if( a_Material[loop].AccessoryVo.IsEquip() == true )
                    {
                        SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_CONSUME_WARNING_EQUIP" ) );
                    }
                    else
                    {
                        SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_CONSUME_WARNING_SKILL" ) );
                    }
                    break;
                }
            }

        }
        else
        {
            long copper_num;

            if( m_Type == InfoType.POWER_UP )
            {
    		    // Power-up cost is the per-material copper times the count, e.g. 200 × 5 = 1000;
    		    // this needs the base passed to Make.
    		    copper_num = m_BaseAccessoryVO.m_AccessoryPowerUpCheckVO.consume_copper_coin_par_material * a_Material.Count;
    
			    m_CopperNumber.text = copper_num.ToStringNumberDigit( OutGameConst.CopperStringLength );
			}
			else
			{
			    // Limit-over cost per material comes from the base's rarity and current
			    // limit_over, multiplied by the count; this also needs a non-null base.
			    copper_num = (accessory_rebirth_cost_mast_Proxy.GetCost(m_BaseAccessoryVO.m_accessory_mast_VO.rarity, m_BaseAccessoryVO.limit_over)) * a_Material.Count;
			    
			    m_CopperNumber.text = copper_num.ToStringNumberDigit( OutGameConst.CopperStringLength );

			}

            // A negative cost is handled the same as a shortfall, so decide stays off.
            if ((SVO.user_data.copper_coin < copper_num) || (copper_num < 0))
            {//銅コインが足りない。合成できない。
                m_CopperNumber.color = m_ErrorTextColor;

                checkZero = false;
				
				SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_COPPER_NOT_ENOUGH" ) );
            }
            else
            {
            
				// Later SetUnderText calls overwrite earlier ones: the full-selection prompt, then
				// the rarity warning, then the limit-over warning, with the last match shown.
				if( m_Type == InfoType.POWER_UP )
				{
		            SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_POWER_UP_EXPLAIN_2" ) );
				}
				else
				{
		            SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_LIMIT_OVER_EXPLAIN_2" ) );
				}
				
                m_CopperNumber.color = m_NormalTextColor;
                if( m_Type == InfoType.POWER_UP )
                {
                    // 50 matches the power-up cap set in Make.
                    if( a_Material.Count == 50 )
                    {
                        SetUnderText(text_mast_Proxy.Get_string("ACCESSORY_PRESS_POWER_UP_BUTTON"));
                    }
                }
                else
                {
                    // Needed count is 3 minus the base's limit_over, e.g. limit_over 1 needs 2
                    // materials before the press prompt shows.
                    int iRank = (int)m_BaseAccessoryVO.limit_over;
                    int iMax = 3 - iRank;
                    
                    if( a_Material.Count == iMax )
                    {
                        SetUnderText(text_mast_Proxy.Get_string("ACCESSORY_PRESS_LIMIT_OVER_BUTTON"));
                    }
                }
                 
                for( int loop = 0; loop < a_Material.Count; loop++ )
                {
                    if( a_Material[loop].AccessoryVo.m_accessory_mast_VO.rarity >= (uint)AccessorySceneDefine.NEED_CONFIRM_RARITY )
                    {
                        if( a_Material[loop].AccessoryVo.IsEquip() == true )
                        {
                            SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_EQUIPSELL_DIALOG_WARNING" ) );
                        }
                        else
                        {
                            SetUnderText( text_mast_Proxy.Get_string( "ACCESSORY_SKILLSELL_DIALOG_WARNING" ) );
                        }
                        break;
                    }
                }
               
                if( m_Type == InfoType.LIMIT_OVER )
                {
			        for( int loop = 0; loop < a_Material.Count; loop++ )
			        {
			            // A material that has already been limit-overed triggers the warning in
			            // warning colour and smaller font; the next UpdateData call resets both.
			            if( a_Material[loop].AccessoryVo.limit_over > 0 )
			            {
		                    SetUnderText(text_mast_Proxy.Get_string("ACCESSORY_LIMIT_OVER_WARNING"));
                            m_ExplainMaterial.color = (Color)(OutGameConst.Accessory_Text_Warning_color);
                            m_ExplainMaterial.fontSize = UNDER_TEXT_FIX_SIZE;
                            break;
                        }
                    }                     
                }
            }
		}
		
        // An empty selection disables decide even when the cost check passed.
        if( a_Material.Count <= 0 )
        {
            checkZero = false;
        }
			
	    SetEnableDecideButton( checkZero );
	}
	
	private void UpdateSelectNumMax()
	{
        // Shows the slash text followed by the cap, e.g. the slash and "50".
        m_SelectMaxNumber.text = text_mast_Proxy.Get_string("ACCESSORY_SLASH") + m_SelectableMaxNum.ToString();
	}
}
