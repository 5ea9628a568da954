namespace BattleDefine
{
	/// <summary>
	/// バトルの SE の種類 (se の type)
	/// </summary>
	public enum SE_TYPE
	{
		LOOP = 1,								// ループ再生
		BATTLE_BGM,							// BGM に合わせて時間の速さでピッチを変える
		ANIME_TRIGGER,						// アニメのイベントで鳴らす
		COPIED_LEADER_SKILL_CHARA_VOICE,	// リーダースキルをコピーしたキャラのボイス
	}
}
