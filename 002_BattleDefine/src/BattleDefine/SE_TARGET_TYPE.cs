namespace BattleDefine
{
	/// <summary>
	/// バトルの SE を鳴らす対象 (se の target_type)。値はマスターのまま持つ。
	/// </summary>
	public enum SE_TARGET_TYPE
	{
	}
}
