/*
 * Holds one gacha box's item list and rarity list, plus the include and remain counts totalled
 * over the item list. The constructor logs an error for a null list, and for an empty list unless
 * isEmptyList is true. IsAllGetItem reports whether nothing remains. m_EmptyGachaBoxResponseVO
 * builds a new empty box on every read and suppresses the empty-list logging.
 */
using System.Collections.Generic;

public class GachaBoxResponseVO
{
	public GachaBoxResponseVO( string a_gacha_control_id, List<GachaBoxItemVO> a_GachaBoxItemVO, List<GachaBoxItemVO> a_GachaBoxRarityVO,bool isEmptyList=false )
	{
		// メンバ代入
		gacha_control_id	= a_gacha_control_id;
		m_GachaBoxItemVO	= a_GachaBoxItemVO;
		m_GachaBoxRarityVO	= a_GachaBoxRarityVO;
		max_include_cnt		= 0;
		remain_cnt			= 0;

		// nullが入っていたら、デバッグログを出して終了
		if( null == m_GachaBoxItemVO )
		{
			// デバッグ
			new BaseDebug().LogErrorFormat( "アイテムボックスのリストがnullです id:{0}", gacha_control_id );
			// Stopping here skips the rarity checks and the totals, so both counts stay 0.
			return;
		}
		// 空のリストが入っていたら、デバッグログを出す
		if( 0 == m_GachaBoxItemVO.Count && false == isEmptyList)
		{
			// デバッグ
			new BaseDebug().LogErrorFormat( "アイテムボックスのリストが空です id:{0}", gacha_control_id );
		}

		// nullが入っていたら、デバッグログを出して終了
		if( null == m_GachaBoxRarityVO )
		{
			// デバッグ
			new BaseDebug().LogErrorFormat( "レアリティボックスのリストがnullです id:{0}", gacha_control_id );
			// A null rarity list also skips the totals, even when the item list is valid.
			return;
		}
		// 空のリストが入っていたら、デバッグログを出す
		if( 0 == m_GachaBoxRarityVO.Count && false==isEmptyList
			)
		{
			// デバッグ
			new BaseDebug().LogErrorFormat( "レアリティボックスのリストが空です id:{0}", gacha_control_id );
		}

		// For example, items with include counts 3 and 5 and remain counts 1 and 0 give
		// max_include_cnt 8 and remain_cnt 1.
		for( int i = 0; i < m_GachaBoxItemVO.Count; ++i )
		{
			max_include_cnt += m_GachaBoxItemVO[i].include_cnt;
			remain_cnt += m_GachaBoxItemVO[i].remain_cnt;
		}
	}

	public string gacha_control_id
	{
		get;
		private set;
	}
	public List<GachaBoxItemVO> m_GachaBoxItemVO
	{
		get;
		private set;
	}
	public List<GachaBoxItemVO> m_GachaBoxRarityVO
	{
		get;
		private set;
	}

	public int max_include_cnt
	{
		get;
		private set;
	}
	public int remain_cnt
	{
		get;
		private set;
	}

	public static GachaBoxResponseVO m_EmptyGachaBoxResponseVO
	{
		get 
		{
			return new GachaBoxResponseVO( string.Empty, new List<GachaBoxItemVO>(), new List<GachaBoxItemVO>(),true);
		}
	}
	 
	public bool IsAllGetItem()
	{
		// A box whose totals stayed at 0, such as an empty or failed one, also counts as fully
		// taken.
		return ( remain_cnt <= 0 ) ;
	}
}
