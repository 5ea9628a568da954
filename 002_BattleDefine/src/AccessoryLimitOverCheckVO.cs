/// <summary>
/// Holds a current and a maximum limit-over count, both starting at zero.
/// </summary>
public class AccessoryLimitOverCheckVO
{
	public AccessoryLimitOverCheckVO()
	{
		limit_over = 0;
		max_limit_over = 0;
	}

	public int limit_over
	{
		get;
		set;
	}

	public int max_limit_over
	{
		get;
		set;
	}
}
