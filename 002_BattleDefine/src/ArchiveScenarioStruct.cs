/// <summary>
/// アーカイブで再生するクエストのシナリオ1本 (どの場面のシナリオか と シナリオID).
/// </summary>
public class ArchiveScenarioStruct
{
	public AdventureConst.enBattleScenario scenario_type;

	public string scenario_id;

	/// <summary>
	/// Copies both arguments as given, without checks, so a null or empty scenario id is kept as it
	/// is.
	/// </summary>
	public ArchiveScenarioStruct(AdventureConst.enBattleScenario a_scenario_type, string a_scenario_id)
	{
		this.scenario_type = a_scenario_type;
		this.scenario_id = a_scenario_id;
	}
}
