namespace BattleDefine
{
	/// <summary>
	/// バフのグループ解除条件 (battle_buff_mast の cancel_group_condition)
	/// </summary>
	public enum BUFF_CANCEL_CONDITION
	{
		NORMAL = 0,			// 無条件で解除
		ATTACKER_MATCH,		// 付与したキャラが一致する時だけ解除
	}
}
