/// <summary>
/// Sort keys and directions used when ordering award lists.
/// </summary>
public class AwardConst 
{
    public enum SORT_KIND
    {
        RARITY = 0,
        GET_TIME,
        NAME
            
    }

    public enum SORT_TYPE
    {
        ASCEND = 0,
        DESCEND,
        MAX
    }
}
