/// <summary>
/// 依頼スロット1枠。空き・未開放の枠は番号と状態(未開放は開放ランク)だけを持つ。
/// </summary>
public class RequestSlotVO
{
	/// <summary>
	/// These are the values status takes. Only slots that are requesting or completed fill in the
	/// request and dispatched character fields.
	/// </summary>
	public const string STATUS_EMPTY = "empty";
	public const string STATUS_UNRELEASED = "unreleased";
	public const string STATUS_REQUESTING = "requesting";
	public const string STATUS_COMPLETED = "completed";

	public int slot_no;
	public string status;
	public int release_rank;

	public long request_no;
	public string request_type_id;
	public string request_id;

	// 派遣中のキャラ
	public string chara_id;
	public string chara_group_id;
	public int chara_level;
	public int chara_trust_level;

	public long from_time;
	public long to_time;
	public string scenario_id;

	// 時間短縮の料金
	public int return_fee_gold_coin;
	public int return_fee_silver_coin;

	public int clear_cnt;
	public int progress;
	public long request_proposal_no;
}
