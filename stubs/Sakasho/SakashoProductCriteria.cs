// Stand-in for SakashoProductCriteria (Sakasho SDK): the store a product query names (the query answers no products).
public class SakashoProductCriteria
{
    public SakashoProductCriteria(int storeType)
    {
    }
}
