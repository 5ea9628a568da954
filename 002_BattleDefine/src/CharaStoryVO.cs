/// <summary>
/// キャラストーリー1話。開放済みか、既読か。
/// </summary>
public class CharaStoryVO
{
	// chara_story_condition_mastのscenario_typeの値
	public const string SCENARIO_TYPE_MAIN = "main";
	public const string SCENARIO_TYPE_SUB = "sub";
	public const string SCENARIO_TYPE_COSTUME = "costume";
	public const string SCENARIO_TYPE_AWAKE = "awake";

	/// <summary>
	/// Stories are matched on this key by UpdateReadFlag and by CharacterStoryListCtrl when it
	/// refreshes its rows.
	/// </summary>
	public string scenario_id;
	public string costume_id;
	/// <summary>
	/// Only open stories that are not yet read count toward the NEW marks.
	/// </summary>
	public bool open;
	public bool read;

	public chara_story_condition_mast_VO m_chara_story_condition_mast_VO;

	/// <summary>
	/// コスチュームストーリーで開放に要るコスチュームのキャラ名
	/// </summary>
	public string GetCostumeName()
	{
		// When no character matches costume_id, the result is an empty string rather than null.
		chara_mast_VO costume = chara_mast_Proxy.Get_chara_mast_VOd_From_cos_id(costume_id);
		return costume == null ? string.Empty : costume.chara_name;
	}
}
