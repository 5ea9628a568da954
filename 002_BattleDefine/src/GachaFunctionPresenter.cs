/// <summary>
/// Maps gacha button types to currency types and to one-letter codes ("G", "S", "C", "I"), and maps
/// those codes back to currency types. Both button mappings put the copper once/many buttons under
/// copper coin and the three ticket buttons under gacha ticket. Feeding a button through
/// ConvertInfoFromGachaButtonType and then ConvertGachaButtonTypeStringIntoCurrencyType gives the
/// same currency as ConvertGachaButtonTypeIntoCurrencyType, with UNDEFIND giving "" and then
/// UNDEFIND.
/// </summary>
public class GachaFunctionPresenter {
	/// <summary>
	/// ガチャボタンタイプをコインタイプに変換する
	/// </summary>
	/// <param name="a_GachaButtonType"></param>
	/// <returns></returns>
	public static CurrencyType ConvertGachaButtonTypeIntoCurrencyType(GachaButtonType a_GachaButtonType) {
		switch(a_GachaButtonType) {
		case GachaButtonType.UNDEFIND:
			return CurrencyType.UNDEFIND;
		case GachaButtonType.GOLD_COIN_BUTTON:
			return CurrencyType.GOLD_COIN;
		case GachaButtonType.SILVER_COIN_BUTTON:
			return CurrencyType.SILVER_COIN;
		case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
		case GachaButtonType.COPPER_COIN_MANY_BUTTON:
			return CurrencyType.COPPER_COIN;
		case GachaButtonType.GACHA_TICKET_BUTTON:
		case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
		case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
			return CurrencyType.GACHA_TICKET;
		// Any button type not listed above falls through to UNDEFIND, the same result as the
		// explicit UNDEFIND case.
		default:
			return CurrencyType.UNDEFIND;
		}
	}

	/// <summary>
	/// ガチャボタンタイプの文字列をコインタイプに変換する
	/// </summary>
	/// <param name="typeStr"></param>
	/// <returns></returns>
	public static CurrencyType ConvertGachaButtonTypeStringIntoCurrencyType(string typeStr) {
		// Matching is exact and case-sensitive: a null, empty or lower-case string, or any other
		// value, reaches default and yields UNDEFIND.
		switch (typeStr) {
		case "G":
			return CurrencyType.GOLD_COIN;
		case "S":
			return CurrencyType.SILVER_COIN;
		case "C":
			return CurrencyType.COPPER_COIN;
		case "I":
			return CurrencyType.GACHA_TICKET;
		default:
			return CurrencyType.UNDEFIND;
		}
	}

	/// <summary>
	/// ガチャボタンタイプにより必要なアイテム名を変更する
	/// </summary>
	/// <param name="a_GachaButtonType"></param>
	/// <returns></returns>
	public static string ConvertInfoFromGachaButtonType(GachaButtonType a_GachaButtonType) {
		switch(a_GachaButtonType) {
		case GachaButtonType.UNDEFIND:
			return string.Empty;
		case GachaButtonType.GOLD_COIN_BUTTON:
			// ゴールドコイン
			return "G";
		case GachaButtonType.SILVER_COIN_BUTTON:
			// シルバーコイン
			return "S";
		case GachaButtonType.COPPER_COIN_ONCE_BUTTON:
		case GachaButtonType.COPPER_COIN_MANY_BUTTON:
			// カッパーコイン
			return "C";
		case GachaButtonType.GACHA_TICKET_BUTTON:
		case GachaButtonType.GACHA_TICKET_MANY_BUTTON:
		case GachaButtonType.GACHA_TIKECT_NOT_BOX_BUTTON:
			// ガチャチケット
			return "I";
		default:
			return string.Empty;
		}
	}
}
