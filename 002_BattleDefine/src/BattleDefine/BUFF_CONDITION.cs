namespace BattleDefine
{
	/// <summary>
	/// バフ発現条件 (battle_buff_mast の condition_type)
	/// 180～199 は属性 (180 + ATTACK_ELEMENT) の弱点を持つ相手に発現し、エフェクトを表示する。
	/// </summary>
	public enum BUFF_CONDITION
	{
		GUARD = 1,		// ガード中
	}
}
