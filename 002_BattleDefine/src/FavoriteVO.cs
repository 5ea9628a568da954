/// <summary>
/// Holds seven favorite-character slots in a fixed array, with slot 0 holding the main character
/// passed to the constructor. GetCharaVO reads one slot and can fall back to slot 0 when that slot
/// is empty. FindCharaIndex searches only the slots whose favorite type matches.
/// </summary>
public class FavoriteVO
{
	public FavoriteVO( CharaVO a_main_chara = null )
	{
		// 要素数を固定化する
		chara_array		= new CharaVO[7];
		chara_array[0]	= a_main_chara;
	}

	// キャラクター情報を持つ配列( すべて入る可能性があるので、共通の配列にいれる )
	public CharaVO[] chara_array		{ get; set; }

	public CharaVO GetCharaVO( FavoriteCharaIndex a_index = FavoriteCharaIndex.MAIN, bool isProxy = false)
	{
		// 代理がtrueなら、main_charaを代理で入れる
		// ※チュートリアル時に微調整などをしている画面がMAIN固定映しかねないため・・・
		if( isProxy && ( chara_array[ (int)a_index] == null) )
		{
			// For example, with isProxy true and an empty slot 3, slot 0 is returned. Slot 0 can
			// itself be null when no main character was given.
			return chara_array[0];
		}
		return chara_array[ (int)a_index ];
	}

	public FavoriteCharaIndex FindCharaIndex( string a_chara_id, FavoriteType a_favorite_type )
	{
		// MAX is the result when no slot of the requested type holds the character id. Otherwise
		// the first matching slot wins.
		FavoriteCharaIndex res_index = FavoriteCharaIndex.MAX;

		const int FAVORITE_CHARA_NUM = 7;
		for( int i_index = 0; i_index < FAVORITE_CHARA_NUM; ++i_index )
		{
			FavoriteCharaIndex now_index = (FavoriteCharaIndex)i_index;
			FavoriteType now_type = EnumExtension.ToFavoriteType(now_index);

			// Each slot's type comes from its index, so only slots of the requested favorite type
			// are compared.
			if( now_type != a_favorite_type ) continue;

			if( chara_array[i_index] == null ) continue;

			if( chara_array[ i_index ].chara_id == a_chara_id )
			{
				res_index = now_index;
				break;
			}
		}

		return res_index;
	}
}
