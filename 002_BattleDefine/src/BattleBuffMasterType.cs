/// <summary>
/// バフマスター (battle_buff_mast) の type のうち, BattleDefine.BUFF_ID に無い特別なもの.
/// </summary>
public enum BattleBuffMasterType
{
	// 見えないリーダースキルのバフ (変化するリーダースキルの印). BUFF_ID の範囲の外の値.
	NVISIBLE_LEADER_SKILL_BUFF = 9000,
}
