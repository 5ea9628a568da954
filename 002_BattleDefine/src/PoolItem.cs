/// <summary>
/// Wraps a pooled object with a lifespan counter that starts at OutGameConst.itemPoolLife.
/// IncrementLife caps at that value, while DecrementLife has no lower bound.
/// </summary>
public class PoolItem
{
	public PoolItem(object item)
	{
		poolItem = item;
		lifespan = OutGameConst.itemPoolLife;
	}

	public object poolItem { get; private set; }

	public int lifespan { get; private set; }

	public void IncrementLife()
	{
		if(lifespan < OutGameConst.itemPoolLife)
		{
			lifespan++;
		}
	}

	public void DecrementLife()
	{
		lifespan--;
	}

	~PoolItem()
	{
		poolItem = null;
	}
}
