/// <summary>
/// 交換カウント定義
/// </summary>
public enum ExchangerCountType
{
	/// <summary>選択なし</summary>
	None = 0,
	/// <summary>カウントプラス</summary>
	Plus,
	/// <summary>カウントプラステン</summary>
	PlusTen,
	/// <summary>カウントマイナス</summary>
	Minus,
	/// <summary>カウントマイナステン</summary>
	MinusTen,
}
