/// <summary>
/// API の定義.
/// </summary>
public class APIDefine
{
	/// <summary>API の結果の種類 (BaseProxy.GetStatusCode の値).</summary>
	public enum ApiDefine_Error_kindOf
	{
		error = BaseProxy.STATUS_ERROR,
	}
}
