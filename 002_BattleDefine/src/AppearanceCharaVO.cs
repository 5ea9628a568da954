/// <summary>
/// ナビキャラの期間限定の姿(エモート)1件。期間はUnix時間。
/// </summary>
public class AppearanceCharaVO
{
	public string chara_id;
	public string e_mote_id;
	public long occurrence_from;	// 発生開始
	public long occurrence_to;		// 発生終了
	public long validation_to;		// 有効期限
}
