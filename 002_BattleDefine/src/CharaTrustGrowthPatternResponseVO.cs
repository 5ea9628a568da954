/*
 * Holds a character's trust level and experience before and after a change, plus a list of
 * experience values. The constructor sets every property, and private setters keep them fixed from
 * outside the class afterwards.
 */
using System.Collections.Generic;

public class CharaTrustGrowthPatternResponseVO
{
	public string chara_id { get; private set; }

	public int trust_level_before { get; private set; }

	public int trust_level_after { get; private set; }

	public long trust_exp_before { get; private set; }

	public long trust_exp_after { get; private set; }

	public List<long> trust_exp_table { get; private set; }

	/// <summary>
	/// Any omitted argument leaves an empty id, zero levels and experience, and a null table.
	/// </summary>
	public CharaTrustGrowthPatternResponseVO(string a_chara_id = "", int a_trust_level_before = 0, int a_trust_level_after = 0, long a_trust_exp_before = 0L, long a_trust_exp_after = 0L, List<long> a_trust_exp_table = null)
	{
		this.chara_id = a_chara_id;
		this.trust_level_before = a_trust_level_before;
		this.trust_level_after = a_trust_level_after;
		this.trust_exp_before = a_trust_exp_before;
		this.trust_exp_after = a_trust_exp_after;
		// The caller's list reference is stored, so later changes to that list show through this
		// property.
		this.trust_exp_table = a_trust_exp_table;
	}
}
