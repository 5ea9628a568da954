// Stand-in for SakashoProductCriteria (Sakasho SDK): which store's products a product query asks for.
public class SakashoProductCriteria
{
    private readonly int m_StoreType;

    public SakashoProductCriteria(int storeType)
    {
        m_StoreType = storeType;
    }
}
