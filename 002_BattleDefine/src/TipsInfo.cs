/// <summary>
/// ロード中に出す TIPS (internal_loading_tips の tips_id)
/// </summary>
public static class TipsInfo
{
	public enum TIPS_ID : uint
	{
		TIPS_BATTLE = 1,	// バトルのチュートリアル
	}
}
