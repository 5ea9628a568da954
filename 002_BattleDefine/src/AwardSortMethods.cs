/*
 * Orders award lists in place by one of three sort kinds. Each kind is a chain of ascending
 * comparisons on rarity, get time and name reading. Sort picks the chain, and each A_SORT_KIND_
 * method moves on to the next key only on a tie.
 */
using System;
using System.Collections.Generic;

public class AwardSortMethods
{
	public AwardSortMethods()
	{
	}

	/// <summary>
	/// A sortKind outside the three cases leaves the list unchanged.
	/// </summary>
	public static void Sort(List<AwardVO> list, AwardConst.SORT_KIND sortKind)
	{

		switch (sortKind)
		{
			case AwardConst.SORT_KIND.RARITY:
				list.Sort(A_SORT_KIND_RARITY);
				break;
			case AwardConst.SORT_KIND.GET_TIME:
				list.Sort(A_SORT_KIND_GET_TIME);
				break;
			case AwardConst.SORT_KIND.NAME:
				list.Sort(A_SORT_KIND_NAME);
				break;
		}
	}

	/// <summary>
	/// For example, two awards with equal rarity and get_time are ordered by their ruby strings.
	/// </summary>
	public static int A_SORT_KIND_RARITY(AwardVO a, AwardVO b)
	{
		int result = 0;

		result = COMPARE_RARITY(a, b);
		if (result != 0) return result;

		result = COMPARE_GET_TIME(a, b);
		if (result != 0) return result;

		result = COMPARE_GET_NAME(a, b);
		return result;
	}

	public static int A_SORT_KIND_GET_TIME(AwardVO a, AwardVO b)
	{

		int result = 0;

		result = COMPARE_GET_TIME(a, b);
		if (result != 0) return result;

		result = COMPARE_RARITY(a, b);
		if (result != 0) return result;

		result = COMPARE_GET_NAME(a, b);
		return result;
	}

	public static int A_SORT_KIND_NAME(AwardVO a, AwardVO b)
	{
		int result = 0;

		result = COMPARE_GET_NAME(a, b);
		if (result != 0) return result;

		result = COMPARE_RARITY(a, b);
		if (result != 0) return result;

		result = COMPARE_GET_TIME(a, b);
		return result;
	}

	public static int COMPARE_RARITY(AwardVO a, AwardVO b)
	{
		int result = 0;

		// Ascending order: a lower rarity comes first, returning -1 when a's rarity is lower.
		if (a.rarity > b.rarity) result = 1;
		else if (a.rarity < b.rarity) result = -1;

		return result;

	}

	public static int COMPARE_GET_TIME(AwardVO a, AwardVO b)
	{
		// Ascending order: the earlier get_time comes first.
		int result = a.get_time.CompareTo(b.get_time);

		return result;

	}

	public static int COMPARE_GET_NAME(AwardVO a, AwardVO b)
	{
		// Name order uses the master-data ruby looked up by award_id, not a field on AwardVO
		// itself.
		string aRuby = award_mast_proxy.Get_award_mast_VO_From_Id(a.award_id).ruby;
		string bRuby = award_mast_proxy.Get_award_mast_VO_From_Id(b.award_id).ruby;
		
		// string.CompareTo uses a culture-sensitive comparison rather than an ordinal one.
		int result = aRuby.CompareTo(bRuby);

		return result;

	}

}
