/// <summary>
/// Explicit values 0 and 1, so All is the default value.
/// </summary>
public enum ExchangerDisplayType
{
    All = 0, 			    // 全て表示
    Exchangable = 1, 	    // 交換可能
}
