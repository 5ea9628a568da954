/*
 * Gives one item_info per event_id and rank band from event_rank_from to event_rank_to; both
 * bounds are uint, so zero is the lowest possible value. The ScriptableObject list has no Init or
 * CheckAlteration.
 */
using System.Collections.Generic;
using UnityEngine;

#region
[System.Serializable]
public class event_ranking_reward_mast_VO
{
	public string event_id;
	public uint event_rank_from;
	public uint event_rank_to;
	public string item_info;
}
#endregion

#region
/// <summary>
/// event_ranking_reward_mast VOの複数保持クラス、VO操作用
/// </summary>
public class event_ranking_reward_mast_VOs: ScriptableObject
{
	public List<event_ranking_reward_mast_VO> elements=new List<event_ranking_reward_mast_VO>();

}
#endregion
