/*
 * Holds the owned characters and the main favorite ID, and answers lookups over them by linear
 * search. Each lookup returns the first match or null, and the existence checks hand the
 * per-character test to CharaVO.
 */
using System.Collections.Generic;

/// <summary>
/// 所持キャラの一覧。
/// </summary>
public class CharaListVO
{
	public List<CharaVO> chara = new List<CharaVO>();

	/// <summary>お気に入り(メイン)のキャラID</summary>
	public string favorite_chara_id;

	/// <summary>
	/// キャラIDのキャラ。持っていない時はnull。
	/// </summary>
	public CharaVO GetCharaVOByCharaId(string a_chara_id)
	{
		return chara.Find(x => x.chara_id == a_chara_id);
	}

	/// <summary>
	/// キャラグループIDのキャラ。持っていない時はnull。
	/// </summary>
	public CharaVO GetCharaVOByCharaGroupId(string a_chara_group_id)
	{
		return chara.Find(x => x.chara_group_id == a_chara_group_id);
	}

	/// <summary>
	/// URのキャラを持っているか
	/// </summary>
	public bool IsHasRarityUR()
	{
		// A character whose master data has not been resolved (m_chara_mast_VO null) is skipped
		// rather than counted.
		return chara.Exists(x => x.m_chara_mast_VO != null && (int)x.m_chara_mast_VO.rarity == (int)RarityType.UR);
	}

	/// <summary>
	/// 必殺魂シートが開いたキャラを持っているか
	/// </summary>
	public bool OwnedSpecialSheetReleaseCharacter()
	{
		return chara.Exists(x => x.IsSpecialSheetOpen());
	}

	/// <summary>
	/// 必殺魂シートが開いていて、まだ魂を1つも強化していないキャラがいるか
	/// </summary>
	public bool IsSpecialSheetReleaseNonReviseCharacter()
	{
		return chara.Exists(x => x.IsSpecialSheetSoulReleaseNonRevise());
	}
}
