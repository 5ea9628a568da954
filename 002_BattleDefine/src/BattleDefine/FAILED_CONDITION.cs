namespace BattleDefine
{
	/// <summary>
	/// クエストの敗北条件
	/// </summary>
	public enum FAILED_CONDITION
	{
		TIME_LIMIT = 1,		// 時間切れ
	}
}
