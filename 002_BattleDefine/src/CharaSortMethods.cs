/************************************************************************************
 * キャラリストのソートメソッド 
 ************************************************************************************/

public class CharaSortMethods
{
	#region ソート昇順		
	//--------------------------------------------------------------------------
	static private int Base_Sort( int first, int second )
	{
		// Returns exactly -1, 0 or 1 using comparisons rather than subtraction, so large values
		// cannot overflow. For example, Base_Sort(5, 3) is 1.
		if (first > second) {
			return 1;
		} else if (first < second) {
			return -1;
		} else {
			return 0;
		}
	}
	//==========================================================================
	public static int A_SORT_KIND_LEVEL( CharaVO a, CharaVO b )
	{
		// Sorts by level in ascending order, breaks ties by rarity, then passes to A_SORT_KIND_ID.
		// For example, two level-10 characters with rarity 3 and 4 return -1, so the rarity-3 one
		// comes first.
		int i = 0;

		i = Base_Sort( a.level, b.level );

		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			// By this point level and rarity are already equal, so only chara_id can decide the
			// result inside A_SORT_KIND_ID.
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}

		return i;
	}
	//==========================================================================
	public static int A_SORT_KIND_HP( CharaVO a, CharaVO b )
	{
		// Chain: current_hp, then level, then rarity, then ID. Each step runs only when every
		// earlier key ties.
		int i = 0;
		
		i = Base_Sort( a.current_hp, b.current_hp );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;

	}
	public static int A_SORT_KIND_ATTACK( CharaVO a, CharaVO b )
	{
		// Same chain as the HP comparer, with current_attack as the first key.
		int i = 0;
		
		i = Base_Sort( a.current_attack, b.current_attack );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;

	}
	public static int A_SORT_KIND_DEFENSE( CharaVO a, CharaVO b )
	{
		// Same chain, with current_defense as the first key.
		int i = 0;
		
		i = Base_Sort( a.current_defense, b.current_defense );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;

	}
	public static int A_SORT_KIND_TOTAL( CharaVO a, CharaVO b )
	{
		// Same chain, with current_total as the first key.
		int i = 0;
		
		i = Base_Sort( a.current_total, b.current_total );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;

	}
	//==========================================================================
	public static int A_SORT_KIND_LIMIT_OVER( CharaVO a, CharaVO b )
	{
		int i = 0;
		
		// Same chain, with limit_over_count as the first key.
		i = Base_Sort( a.limit_over_count, b.limit_over_count );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;

	}
	//==========================================================================
	public static int A_SORT_KIND_GET_ORDER( CharaVO a, CharaVO b )
	{
		int i = 0;
		
		// Acquisition order on get_time, compared directly. Equal times leave i at 0, so the
		// level, rarity and ID chain decides.
		if( a.get_time > b.get_time ){
			return 1;
		}
		else if( a.get_time < b.get_time ){
			return -1;
		}
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;
	}
	//==========================================================================
	public static int A_SORT_KIND_TRUST_LEVEL( CharaVO a, CharaVO b )
	{
		int i = 0;
		
		// Same chain, with trust_level as the first key.
		i = Base_Sort( a.trust_level, b.trust_level );
		
		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}

		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;
	}
	//=============================================================
	
	public static int A_SORT_KIND_NAME( CharaVO a, CharaVO b )
	{
		int i = 0;

		// CompareTo may return values other than 1 and -1. Any nonzero result orders by name;
		// only equal names fall through to level and rarity.
		i = a.m_chara_mast_VO.chara_kana.CompareTo( b.m_chara_mast_VO.chara_kana );

		if( i > 0 ) {
			return 1;
		}
		else if( i < 0 ) {
			return -1;
		}

		// Name ties go to level and then rarity, with no ID step. Two characters with equal name,
		// level and rarity therefore compare as 0.
		i = Base_Sort( a.level, b.level );

		if( 0 == i ) { // = ならレアリティ
			return Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity );
		}
		else {
			return i;
		}
	}
	//=============================================================
	public static int A_SORT_KIND_RARITY( CharaVO a, CharaVO b )
	{
		int i = 0;
		
		// Rarity first, then level. The second rarity check always ties at that point, so
		// remaining ties go to the ID comparer.
		i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity );

		if( 0 == i ) { // = ならレベル
			i = Base_Sort( a.level, b.level );
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = ならレアリティ
			i = Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity);
		}
		else {
			return i;
		}
		
		if( 0 == i ) { // = なら 図鑑順
			i = A_SORT_KIND_ID( a, b );
		}
		else {
			return i;
		}
		
		return i;
		
	}
	//==========================================================================
	public static int A_SORT_KIND_ID( CharaVO a, CharaVO b )
	{
		int i = 0;
		
		// Same rule as the name comparer: any nonzero result from CompareTo decides the order
		// here. Ties fall to level, then rarity.
		i = a.m_chara_mast_VO.chara_id.CompareTo(b.m_chara_mast_VO.chara_id);
		
		if( i > 0 ) {
			return 1;
		}
		else if( i < 0 ) {
			return -1;
		}
		
		// Level and rarity only matter when chara_id is equal.
		i = Base_Sort( a.level, b.level );
		
		if( 0 == i ) { // = ならレアリティ
			return Base_Sort( (int)a.m_chara_mast_VO.rarity, (int)b.m_chara_mast_VO.rarity );
		}
		else {
			return i;
		}
	}
	#endregion

	#region ソート降順
	//========================================================================
	public static int D_SORT_KIND_LEVEL( CharaVO a, CharaVO b )
	{
		// Descending order is the negated ascending result, so every tie-breaker reverses too
		// (higher rarity and later ID first). Because the ascending comparers return only -1, 0 or
		// 1, negating cannot overflow; for example, -1 becomes 1.
		return A_SORT_KIND_LEVEL( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_HP( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_HP( a, b ) * (-1);
	}
	public static int D_SORT_KIND_ATTACK( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_ATTACK( a, b ) * (-1);
	}
	public static int D_SORT_KIND_DEFENSE( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_DEFENSE( a, b ) * (-1);
	}
	public static int D_SORT_KIND_TOTAL( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_TOTAL( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_LIMIT_OVER( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_LIMIT_OVER( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_GET_ORDER( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_GET_ORDER( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_TRUST_LEVEL( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_TRUST_LEVEL( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_NAME( CharaVO a, CharaVO b )
	{
		return A_SORT_KIND_NAME( a, b ) * (-1);
	}
	//========================================================================
	public static int D_SORT_KIND_RARITY( CharaVO a, CharaVO b )
	{
		// Reverses the whole rarity chain, including its level and ID tie-breakers.
		return A_SORT_KIND_RARITY( a, b ) * (-1);
	}
	//========================================================================
	
	#endregion
}
