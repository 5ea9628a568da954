/// <summary>
/// Bundles one gacha result reward with how it was obtained and an optional character icon
/// controller; the reward type is read from the reward when the object is built.
/// </summary>
public class GachaRenditionResultIconStruct
{
    public enum GetType
    {
        NONE,
        NEW,
        RANKUP,
        SOUL
    }

    public RewardBase rewardBase;

    public RewardType rewardType;

    public GachaRenditionResultIconStruct.GetType getType;

    public GachaRenditionResultCharaIconCtrl charaIcon;

    public GachaRenditionResultIconStruct(RewardBase a_rewardBase, GachaRenditionResultIconStruct.GetType a_getType, GachaRenditionResultCharaIconCtrl a_charaIcon = null)
    {
        this.rewardBase = a_rewardBase;
        // Reads from a_rewardBase, so the reward passed in must not be null.
        this.rewardType = a_rewardBase.m_RewardType;
        this.getType = a_getType;
        this.charaIcon = a_charaIcon;
    }
}
