/// <summary>
/// 通貨の種類定義
/// </summary>
public enum CurrencyType
{
	/// <summary>
	/// 未定義
	/// </summary>
	UNDEFIND,

	/// <summary>
	/// ゴールドコイン
	/// </summary>
	GOLD_COIN,

	/// <summary>
	/// 銅コイン
	/// </summary>
	COPPER_COIN,

	/// <summary>
	/// ガチャチケット
	/// </summary>
	GACHA_TICKET,

	/// <summary>
	/// シルバーコイン
	/// </summary>
	SILVER_COIN,

	/// <summary>
	/// 構成数
	/// </summary>
	MAX_TYPE
}
