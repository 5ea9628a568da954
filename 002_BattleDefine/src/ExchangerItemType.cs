/// <summary>
/// 交換所の商品の種類. 値は ExchangerVO.GoodsType と同じ.
/// </summary>
public enum ExchangerItemType
{
	Charactor = 0,		// ExchangerVO.GoodsType.cha
}
