/*
 * Represents one soul sheet: its rank and level requirements, completion item data, and a list of
 * SoulRelease entries that share string group ids. The query methods filter soul_release and keep
 * its list order. The next release in a group is the first entry in that order that is not yet
 * released. GetClientMaster attaches the matching master record and needs sheet_id to be set
 * first.
 */
using System.Collections.Generic;

public class SoulSheetVO
{
	/// <summary>
	/// Matched against sheet_type in IsSpecialSheet.
	/// </summary>
	private static readonly string SPECIAL_SHEET_TYPE = "special";

	public static readonly string SOUL_TYPE_STATUS = "sta";

	public const int SPECIAL_SHEET_ID = 4;

	public const int SOUL_TYPE_STATUS_TECH = 4;

	public List<SoulSheetVO.SoulRelease> soul_release;

	public chara_soul_sheet_mast_VO m_chara_soul_sheet_mast_VO;

	public int sheet_id { get; set; }

	public string sheet_type { get; set; }

	public int release_sheet_rank { get; set; }

	public int release_sheet_rank_soul_point { get; set; }

	public int release_sheet_level { get; set; }

	public int release_sheet_level_soul_point { get; set; }

	public bool open { get; set; }

	public string comp_item_id { get; set; }

	public int comp_item_type { get; set; }

	public int comp_item_count { get; set; }

	public string comp_item_name { get; set; }

	public bool IsSpecialSheet()
	{
		return this.sheet_type == SoulSheetVO.SPECIAL_SHEET_TYPE;
	}

	public bool IsSheetComplete()
	{
		// True when no entry has release false, which includes an empty soul_release list.
		return !this.soul_release.Exists((SoulSheetVO.SoulRelease x) => !x.release);
	}

	/// <summary>
	/// Finds the first entry with this soul_id and returns every entry sharing its soul_group_id,
	/// that entry included; an unknown soul_id gives an empty list.
	/// </summary>
	public List<SoulSheetVO.SoulRelease> GetSoulReleaseGroupForSoulId(string soul_id)
	{
		List<SoulSheetVO.SoulRelease> list = new List<SoulSheetVO.SoulRelease>();
		SoulSheetVO.SoulRelease soulRelease = this.soul_release.Find((SoulSheetVO.SoulRelease soul) => soul.soul_id == soul_id);
		if (soulRelease != null)
		{
			list = this.soul_release.FindAll((SoulSheetVO.SoulRelease soul) => soul.soul_group_id == soulRelease.soul_group_id);
		}
		return list;
	}

	public List<SoulSheetVO.SoulRelease> GetSoulReleaseGroupForSoulGroupId(string soul_group_id)
	{
		List<SoulSheetVO.SoulRelease> list = new List<SoulSheetVO.SoulRelease>();
		list = this.soul_release.FindAll((SoulSheetVO.SoulRelease soul) => soul.soul_group_id == soul_group_id);
		return list;
	}

	/// <summary>
	/// Returns null for an empty group and otherwise the first unreleased entry in list order. For
	/// example, with released flags true, false, false it returns the second entry. When every
	/// entry is released it returns the last one.
	/// </summary>
	public SoulSheetVO.SoulRelease GetNextReleaseGroupForSoulGroupId(string soul_group_id)
	{
		List<SoulSheetVO.SoulRelease> soulReleaseGroupForSoulGroupId = this.GetSoulReleaseGroupForSoulGroupId(soul_group_id);
		if (soulReleaseGroupForSoulGroupId.Count == 0)
		{
			return null;
		}
		for (int i = 0; i < soulReleaseGroupForSoulGroupId.Count; i++)
		{
			if (!soulReleaseGroupForSoulGroupId[i].release)
			{
				return soulReleaseGroupForSoulGroupId[i];
			}
		}
		return soulReleaseGroupForSoulGroupId[soulReleaseGroupForSoulGroupId.Count - 1];
	}

	/// <summary>
	/// Collects distinct group ids in order of first appearance; for groups A, B, A, C the result
	/// is A, B, C.
	/// </summary>
	public List<string> GetSoulGroupIDs()
	{
		List<string> list = new List<string>();
		for (int i = 0; i < this.soul_release.Count; i++)
		{
			if (!list.Exists((string group_id) => group_id == this.soul_release[i].soul_group_id))
			{
				list.Add(this.soul_release[i].soul_group_id);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the given character id with the current sheet_id, so sheet_id must be assigned before
	/// this call.
	/// </summary>
	public void GetClientMaster(string a_chara_id)
	{
		this.m_chara_soul_sheet_mast_VO = chara_soul_sheet_mast_Proxy.Get_chara_soul_sheet_mast_VO(a_chara_id, this.sheet_id);
	}

	public class SoulRelease
	{
		public string soul_group_id { get; set; }

		public string soul_id { get; set; }

		public string soul_type { get; set; }

		public int release_rank { get; set; }

		public int release_level { get; set; }

		public int release_order { get; set; }

		public string item_info { get; set; }

		public bool release { get; set; }
	}
}
