/// <summary>
/// ユーザー情報画面に出す, お気に入り (メイン) キャラの表示用の値.
/// </summary>
public class UserInfoViewData
{
	public string favorite_chara_id { get; private set; }
	public int favorite_chara_level { get; private set; }

	public UserInfoViewData(UserDataVO userData)
	{
		favorite_chara_id = string.Empty;
		favorite_chara_level = 0;

		// Only the main slot is read; with no main character the defaults above stand, an empty ID
		// and level 0.
		CharaVO mainChara = userData.favorite.GetCharaVO(FavoriteCharaIndex.MAIN);
		if (mainChara != null)
		{
			favorite_chara_id = mainChara.chara_id;
			favorite_chara_level = mainChara.level;
		}
	}
}
