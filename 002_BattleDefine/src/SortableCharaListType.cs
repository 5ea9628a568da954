/// <summary>
/// 並べ替えできるキャラ一覧の使い道. 並べ替え設定はこの種類ごとに持つ.
/// </summary>
public enum SortableCharaListType
{
	NONE = 0,
	PARTY,
	CHARAINFO,
	REQUEST,
	COOP,
	FAVORITE,
	CONTINUAL_BATTLE_ROOM,
}
