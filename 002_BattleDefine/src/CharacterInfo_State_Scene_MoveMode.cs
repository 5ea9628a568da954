/// <summary>
/// シーン遷移モード定義
/// </summary>
public enum CharacterInfo_State_Scene_MoveMode
{
	// シーン遷移しない
	SCENE_MOVEMODE_CLOSE = 0,
	// キャラ一覧へ遷移
	SCENE_MOVEMODE_LIST,
	// キャラ情報へ遷移
	SCENE_MOVEMODE_CHARA_INFO = 3,
	// 強化へ遷移
	SCENE_MOVEMODE_BURNISH,
	// 装備へ遷移
	SCENE_MOVEMODE_EQUIP,
	// ストーリーへ遷移
	SCENE_MOVEMODE_STORY,
	// 補正へ遷移
	SCENE_MOVEMODE_CHARA_REVISE,
	// ギフトへ遷移
	SCENE_MOVEMODE_GIFT,
	// 閲覧へ遷移
	SCENE_MOVEMODE_CHARA_VIEW,
	// 装備トップへ遷移
	SCENE_MOVEMODE_EQUIP_TOP,
	// 外装変更用オートへ
	SCENE_MOVEMODE_AUTO_EQUIP,
	// 背景変更へ遷移
	SCENE_MOVEMODE_CHANGE_BACKGROUND,
	// 衣装変更へ遷移
	SCENE_MOVEMODE_CHANGE_COSTUME,
	// 強化へ遷移
	SCENE_MOVEMODE_BURNISH_CANCEL,
	// クエスト攻略へ遷移
	SCENE_MOVEMODE_QUEST,

	/// <summary>
	/// Follows SCENE_MOVEMODE_QUEST and so equals 16. Value 2 is unused because
	/// SCENE_MOVEMODE_CHARA_INFO restarts the count at 3.
	/// </summary>
	SCENE_MOVEMODE_REQUEST

}
