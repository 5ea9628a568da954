/*
 * Shows the coin count of the player that the battle is currently controlling. It reads the count
 * and its limit from the player's buff sums. It hides itself while another player is active. The
 * label text and color are rewritten only when the count changes, and the count uses the max color
 * once it reaches the limit.
 */
using GuardProperty;
using UnityEngine;
using UnityEngine.UI;

public class BattleCoinUICtrl : BattleExtraUICtrl
{
	[SerializeField]
	private Image m_Icons;
	[SerializeField]
	private Text m_CoinCounter;

	[SerializeField]
	private Color m_TextNormalColor = Color.white;
	[SerializeField]
	private Color m_TextMaxColor = Color.yellow;

	/// <summary>
	/// This holds the last count written to the label. DisplayUpdate compares against it so nothing
	/// is redrawn on frames where the count stays the same. Init seeds it so the first update does
	/// not rewrite the label.
	/// </summary>
	int m_PrevCoinsValue;
	BattlePlayer m_Player;
	
	public override void Init( BattlePlayer a_player )
	{
		m_Player = a_player;
		m_CoinCounter.text = string.Empty;
		this.transform.localPosition = Vector3.zero;
		this.transform.localScale = Vector3.one;
		this.transform.localRotation = Quaternion.identity;
		if( m_Player.Buff != null )
		{
            m_PrevCoinsValue = (int)m_Player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_BUFF, 1f);
		}
		m_CoinCounter.text = m_PrevCoinsValue.ToString( );
	}

	public override void DisplayUpdate()
	{
		if( SQ_BattleCtrl.Instance.Player != m_Player )
		{
			this.gameObject.SetActive(false);
			return;
		}
		if( this.gameObject.activeInHierarchy == false )
		{
			this.gameObject.SetActive(true);
		}
		int l_CoinsValue =0;
		int l_CoinMax=0;
		if( m_Player.Buff != null )
		{
            l_CoinsValue = (int)m_Player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_BUFF, 1f);
            l_CoinMax = (int)m_Player.Buff.GetBuffParamSum(BattleDefine.BUFF_ID.COUNT_LIMIT_BUFF, 1f);
		}
		if( m_PrevCoinsValue != l_CoinsValue )
		{
			m_PrevCoinsValue = l_CoinsValue;
			m_CoinCounter.text = m_PrevCoinsValue.ToString( );
			// Reaching or passing the limit picks the max color. With no buff, both sums stay 0,
			// so a change down to 0 also shows the max color.
			if( m_PrevCoinsValue >= l_CoinMax )
			{
				m_CoinCounter.color = m_TextMaxColor;
			}
			else
			{
				m_CoinCounter.color = m_TextNormalColor;
			}
		}
	}

	void OnDestroy()
	{
		m_Icons.sprite=null;
		m_Icons =null;
		m_CoinCounter = null;
	}
}
