/// <summary>
/// アドベンチャー(シナリオ)の共通定義
/// </summary>
public static class AdventureConst
{
	/// <summary>
	/// バトルのシナリオの種類 (battle_quest_mast の scenario_id の並び順)
	/// 3 と 6 はグレードのシナリオ (未対応) の枠。
	/// </summary>
	public enum enBattleScenario
	{
		Before = 0,			// バトル開始前
		FirstMap = 1,		// 最初のマップ
		FirstGimmick = 2,	// 最初のギミック
		BossMap = 4,		// ボスのマップ
		BossAppear = 5,		// ボス登場
		Clear = 7,			// クリア
		After = 8,			// バトル終了後
	}

	/// <summary>
	/// クエストのシナリオ名を取得 (無い時は null)
	/// </summary>
	public static string mfGetMainScenarioName(battle_quest_mast_VO questMast, enBattleScenario eScenario)
	{
		int index = (int)eScenario;
		if (questMast == null || questMast.scenario_id == null || index >= questMast.scenario_id.Count)
		{
			return null;
		}
		return questMast.scenario_id[index];
	}

	/// <summary>
	/// クエストにシナリオがあるか
	/// </summary>
	public static bool mfIsExistMainScenario(battle_quest_mast_VO questMast, enBattleScenario eScenario)
	{
		return !StringExtension.IsNullOrNullStringOrEmpty(mfGetMainScenarioName(questMast, eScenario));
	}
}
