/// <summary>
/// キャラのアクセサリースロット1枠。"skl"は武器スキル、"equ"は装備。
/// </summary>
public class CharaSlotVO
{
	public int no;
	public string type;
	/// <summary>
	/// Nullable so that an empty slot differs from ID 0; ContinueListDeserialize_chara leaves it
	/// null when the key is absent.
	/// </summary>
	public long? accessory_uqid;
	public string accessory_id;
	public int? level;
	public int? limit_over;

	/// <summary>スロットのアクセサリー(空きならnull)</summary>
	public AccessoryVO accessory_vo;

	/// <summary>
	/// スロットの内容からアクセサリーを作り、マスターを引く
	/// </summary>
	public void GetClientMaster()
	{
		// An empty accessory_id means an empty slot: accessory_vo is cleared and no master lookup
		// runs. Otherwise a missing uqid, level or limit_over becomes 0.
		if (StringExtension.IsNullOrNullStringOrEmpty(accessory_id))
		{
			accessory_vo = null;
			return;
		}
		accessory_vo = new AccessoryVO();
		accessory_vo.accessory_uqid = accessory_uqid.GetValueOrDefault();
		accessory_vo.accessory_id = accessory_id;
		accessory_vo.level = level.GetValueOrDefault();
		accessory_vo.limit_over = (uint)limit_over.GetValueOrDefault();
		accessory_vo.GetClientMaster();
	}
}
