/*
 * One reward tier: points needed, whether already received, and its reward list.
 */
using System.Collections.Generic;

/// <summary>
/// イベントポイント報酬1段。必要ポイントと報酬、受け取り済みか。
/// </summary>
public class ScenarioEventPointRewardVO
{
	public long event_point;
	public bool received;
	public List<RewardBase> reward = new List<RewardBase>();
}
