/// <summary>
/// 交換所の素材情報（"種類:ID:個数" を ':' で分けたもの）の位置
/// </summary>
public enum CommonExchangerValueIndex
{
	Icon = 1,	// アイコンにするアイテムのID
}
