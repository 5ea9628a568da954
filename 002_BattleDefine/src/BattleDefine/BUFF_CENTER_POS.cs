namespace BattleDefine
{
	/// <summary>
	/// バフエフェクトの表示の中心
	/// </summary>
	public enum BUFF_CENTER_POS
	{
		BODY_SIZE = 0,		// 体の中心
		BODY_SIZE_FOOT,		// 足元
		HEAD,				// 頭
	}
}
