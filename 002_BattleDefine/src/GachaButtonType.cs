/// <summary>
/// ガチャボタンの種類定義
/// </summary>
public enum GachaButtonType
{
	/// <summary>
	/// 未定義
	/// </summary>
	UNDEFIND,

	/// <summary>
	/// ゴールド
	/// </summary>
	GOLD_COIN_BUTTON,

	/// <summary>
	/// シルバー
	/// </summary>
	SILVER_COIN_BUTTON,

	/// <summary>
	/// 銅
	/// </summary>
	COPPER_COIN_ONCE_BUTTON,

	/// <summary>
	/// 銅（10連）
	/// </summary>
	COPPER_COIN_MANY_BUTTON,

	/// <summary>
	/// チケット
	/// </summary>
	GACHA_TICKET_BUTTON,

	/// <summary>
	/// チケット（10連）
	/// </summary>
	GACHA_TICKET_MANY_BUTTON,

	/// <summary>
	/// チケット（3連）
	/// </summary>
	GACHA_TICKET_THREE_BUTTON,

	/// <summary>
	/// チケット（BOXなし）
	/// </summary>
	GACHA_TIKECT_NOT_BOX_BUTTON,

	/// <summary>
	/// ガチャ初回無料
	/// </summary>
	TIMES_FREE_BUTTON,

	/// <summary>
	/// MAX is 10, one past TIMES_FREE_BUTTON. Inserting a member before it shifts every later value
	/// and MAX.
	/// </summary>
	MAX
}
