/*
 * Holds one follow-list sort setting: an integer sort kind, an integer order mode and one
 * visibility flag per ViewFilter_Type value below Max. The constructor starts both ints at 0 with
 * every filter on. Copy takes another instance's values into a freshly built filter list, so later
 * edits to either instance stay separate.
 */
using System.Collections.Generic;

public class FollowSortVO
{
	public enum FollowSortVOSaveType
	{
		FOLLOW	= 0,
		SEARCH	= 1,

	}


	public enum ViewFilter_Type
	{
		BlockList = 0,
		Max = 1
	}

	public enum FollowSort_Order
	{
		DESCENDING,		//指定した条件で降順に並び替え
		ASCENDING,		//指定した条件で昇順に並び替え
	}

	public FollowSortVO()
	{
		m_SortKind = 0;
		m_SortOrderMode = 0;
		m_ViewFilter = new List<bool>();
		// Max is 1, so the list holds one flag, for BlockList.
		for( int i = 0; i < (int)ViewFilter_Type.Max; i++ )
		{
			m_ViewFilter.Add( true );
		}
	}

	public int m_SortKind
	{
		get;
		set;
	}
	public int m_SortOrderMode
	{
		get;
		set;
	}
	public List<bool> m_ViewFilter
	{
		get;
		set;
	}

	public void Copy( FollowSortVO a_FollowSortVO )
	{
		this.m_SortKind = a_FollowSortVO.m_SortKind;
		this.m_SortOrderMode = a_FollowSortVO.m_SortOrderMode;
		this.m_ViewFilter = new List<bool>();
		for( int i = 0; i < a_FollowSortVO.m_ViewFilter.Count; i++ )
		{
			this.m_ViewFilter.Add( a_FollowSortVO.m_ViewFilter[i] );
		}
	}

}
