/// <summary>
/// Holds one party of up to three characters in the leader, sub1 and sub2 slots, keeping each
/// slot's chara id and group id next to its CharaVO object. Constructors fill the slots in one of
/// three ways: all empty, from tutorial master data, or with only a leader for a trial quest.
/// CreatePrologueParty builds on the tutorial constructor and then adjusts each character's max
/// level. SetReference rebuilds the CharaVO objects from the stored ids. The lookup and total
/// members treat an empty slot as a null CharaVO and skip it.
/// </summary>
public class PartyVO
{
	/// <summary>
	/// Matches the three slots leader, sub1 and sub2, which GetByInex maps to indices 0 to 2.
	/// </summary>
	public const int MAX_CHARA_NUM = 3;

	/// <summary>
	/// 試練クエスト用仮想party_no
	/// </summary>
	public const int TRIAL_PARTY_NO = 999;

	public const int CONTINUAL_BATTLE_ROOM_PARTY_NO = 10;

	/// <summary>
	/// Empty party: party number 0, every id empty and every CharaVO null.
	/// </summary>
	public PartyVO()
	{
		this.party_no = 0;
		this.leader_chara_id = string.Empty;
		this.leader_chara_group_id = string.Empty;
		this.sub1_chara_id = string.Empty;
		this.sub1_chara_group_id = string.Empty;
		this.sub2_chara_id = string.Empty;
		this.sub2_chara_group_id = string.Empty;
		this.leader_chara = null;
		this.sub1_chara = null;
		this.sub2_chara = null;
	}

	/// <summary>
	/// Fills chara1 into the leader slot, chara2 into sub1 and chara3 into sub2. For each id that
	/// is set, a new CharaVO is set up with that id, level and slots, and the group id is copied
	/// from the built CharaVO rather than from the master row. An unset id leaves its slot empty.
	/// </summary>
	public PartyVO(tutorial_party_mast_VO tutorial_party_mast_vo)
	{
		this.party_no = 0;
		if (!tutorial_party_mast_vo.chara1_id.IsNullOrNullStringOrEmpty())
		{
			this.leader_chara_id = tutorial_party_mast_vo.chara1_id;
			this.leader_chara = new CharaVO();
			this.leader_chara.SetupForTutorial(this.leader_chara_id, tutorial_party_mast_vo.chara1_lv, tutorial_party_mast_vo.CreateChara1Slots());
			this.leader_chara_group_id = this.leader_chara.chara_group_id;
		}
		else
		{
			this.leader_chara_id = string.Empty;
			this.leader_chara_group_id = string.Empty;
			this.leader_chara = null;
		}
		if (!tutorial_party_mast_vo.chara2_id.IsNullOrNullStringOrEmpty())
		{
			this.sub1_chara_id = tutorial_party_mast_vo.chara2_id;
			this.sub1_chara = new CharaVO();
			this.sub1_chara.SetupForTutorial(this.sub1_chara_id, tutorial_party_mast_vo.chara2_lv, tutorial_party_mast_vo.CreateChara2Slots());
			this.sub1_chara_group_id = this.sub1_chara.chara_group_id;
		}
		else
		{
			this.sub1_chara_id = string.Empty;
			this.sub1_chara_group_id = string.Empty;
			this.sub1_chara = null;
		}
		if (!tutorial_party_mast_vo.chara3_id.IsNullOrNullStringOrEmpty())
		{
			this.sub2_chara_id = tutorial_party_mast_vo.chara3_id;
			this.sub2_chara = new CharaVO();
			this.sub2_chara.SetupForTutorial(this.sub2_chara_id, tutorial_party_mast_vo.chara3_lv, tutorial_party_mast_vo.CreateChara3Slots());
			this.sub2_chara_group_id = this.sub2_chara.chara_group_id;
		}
		else
		{
			this.sub2_chara_id = string.Empty;
			this.sub2_chara_group_id = string.Empty;
			this.sub2_chara = null;
		}
	}

	/// <summary>
	/// 試練クエスト用コンストラクタ
	/// </summary>
	/// <param name="charaId">リーダーキャラID</param>
	public PartyVO(string charaId)
	{
		this.party_no = TRIAL_PARTY_NO;
		if (!charaId.IsNullOrNullStringOrEmpty())
		{
			this.leader_chara_id = charaId;
			this.leader_chara = new CharaVO();
			this.leader_chara.SetupForTrialQuest(charaId);
			this.leader_chara_group_id = this.leader_chara.chara_group_id;
		}
		else
		{
			this.leader_chara_id = string.Empty;
			this.leader_chara_group_id = string.Empty;
			this.leader_chara = null;
		}
		this.sub1_chara_id = string.Empty;
		this.sub1_chara_group_id = string.Empty;
		this.sub1_chara = null;
		this.sub2_chara_id = string.Empty;
		this.sub2_chara_group_id = string.Empty;
		this.sub2_chara = null;
	}

	public int party_no { get; set; }

	public string leader_chara_id { get; set; }

	public string leader_chara_group_id { get; set; }

	public string sub1_chara_id { get; set; }

	public string sub1_chara_group_id { get; set; }

	public string sub2_chara_id { get; set; }

	public string sub2_chara_group_id { get; set; }

	public CharaVO leader_chara { get; set; }

	public CharaVO sub1_chara { get; set; }

	public CharaVO sub2_chara { get; set; }

	/// <summary>
	/// Sums current_total over the filled slots and counts an empty slot as 0. For example, leader
	/// 1200, no sub1 and sub2 800 give 2000.
	/// </summary>
	public int TotalStrength
	{
		get
		{
			int total = 0;
			total += ((this.leader_chara == null) ? 0 : this.leader_chara.current_total);
			total += ((this.sub1_chara == null) ? 0 : this.sub1_chara.current_total);
			return total + ((this.sub2_chara == null) ? 0 : this.sub2_chara.current_total);
		}
	}

	/// <summary>
	/// プロローグ専用パーティ生成
	/// </summary>
	public static PartyVO CreatePrologueParty(tutorial_party_mast_VO tutorial_party_mast_vo)
	{
		PartyVO partyVO = new PartyVO(tutorial_party_mast_vo);
		partyVO.party_no = 1;

		// キャラの限界突破見た目を固定化
		if (partyVO.leader_chara != null)
		{
			SetPrologueChara(partyVO.leader_chara);
		}
		if (partyVO.sub1_chara != null)
		{
			SetPrologueChara(partyVO.sub1_chara);
		}
		if (partyVO.sub2_chara != null)
		{
			SetPrologueChara(partyVO.sub2_chara);
		}
		return partyVO;
	}

	/// <summary>
	/// プロローグ専用CharaVO設定
	/// </summary>
	private static void SetPrologueChara(CharaVO chara)
	{
		chara_mast_VO chara_mast_VO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(chara.chara_id);

		chara.max_level = (int)chara_mast_VO.lv_default;

		if (chara.max_level < chara.level)
		{
			chara.max_level += 2 * (int)chara_mast_VO.lv_per_maxlimit;
		}
	}

	/// <summary>
	/// Replaces all three CharaVO references by looking up the stored ids with
	/// CharaVO.SerchFrom_chara_id. Group ids are left as they are, so the ids must already be set
	/// when this is called.
	/// </summary>
	public void SetReference()
	{
		this.leader_chara = CharaVO.SerchFrom_chara_id(this.leader_chara_id);
		this.sub1_chara = CharaVO.SerchFrom_chara_id(this.sub1_chara_id);
		this.sub2_chara = CharaVO.SerchFrom_chara_id(this.sub2_chara_id);
	}

	/// <summary>
	/// Copies every field, but the CharaVO objects are shared with the source rather than
	/// duplicated, so a change to a character shows in both parties.
	/// </summary>
	public void Copy(PartyVO a_PartyVO)
	{
		this.party_no = a_PartyVO.party_no;
		this.leader_chara_id = a_PartyVO.leader_chara_id;
		this.sub1_chara_id = a_PartyVO.sub1_chara_id;
		this.sub2_chara_id = a_PartyVO.sub2_chara_id;
		this.leader_chara_group_id = a_PartyVO.leader_chara_group_id;
		this.sub1_chara_group_id = a_PartyVO.sub1_chara_group_id;
		this.sub2_chara_group_id = a_PartyVO.sub2_chara_group_id;
		this.leader_chara = a_PartyVO.leader_chara;
		this.sub1_chara = a_PartyVO.sub1_chara;
		this.sub2_chara = a_PartyVO.sub2_chara;
	}

	/// <summary>
	/// Index 0 is the leader, 1 is sub1 and 2 is sub2; any other index, negative ones included,
	/// gives null.
	/// </summary>
	public CharaVO GetByInex(int index)
	{
		switch (index)
		{
		case 0:
			return this.leader_chara;
		case 1:
			return this.sub1_chara;
		case 2:
			return this.sub2_chara;
		default:
			return null;
		}
	}

	/// <summary>
	/// Checks the leader, then sub1, then sub2, and returns the first filled slot whose chara_id
	/// matches, or null if none does.
	/// </summary>
	public CharaVO GetByID(string a_chara_id)
	{
		if (this.leader_chara != null && this.leader_chara.chara_id == a_chara_id)
		{
			return this.leader_chara;
		}
		if (this.sub1_chara != null && this.sub1_chara.chara_id == a_chara_id)
		{
			return this.sub1_chara;
		}
		if (this.sub2_chara != null && this.sub2_chara.chara_id == a_chara_id)
		{
			return this.sub2_chara;
		}
		return null;
	}
}
