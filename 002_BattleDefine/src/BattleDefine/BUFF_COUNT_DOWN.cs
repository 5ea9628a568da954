namespace BattleDefine
{
	/// <summary>
	/// バフのカウントダウン方式 (battle_buff_mast の count_down_type)
	/// </summary>
	public enum BUFF_COUNT_DOWN
	{
		USE_TIME_SCAE = 1,							// キャラの時間で減らす
		BACK_GROUND,							// 控えでも減らす
		NO_SUPER_SKILL_BUTTON_TIME_COUNT,		// スーパースキルボタン表示中は減らさない
		ROOT_ATTACKER_SPECIAL,					// 付与したキャラの行動速度で減らす
		EFFECT_TIME_SCALE_BATTLE_SCENE,			// バトルシーンの時間で減らす
	}
}
