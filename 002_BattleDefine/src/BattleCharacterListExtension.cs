using System.Collections.Generic;

/// <summary>
/// バトルキャラ (敵・ギミック) のリストの集計.
/// </summary>
public static class BattleCharacterListExtension
{
	/// <summary>
	/// 生きている (HP が 0 より大きい, IsDead でない) ものの数.
	/// 倒れてもリストから消えるまでの間は数えない.
	/// </summary>
	public static int AliveCount<T>(this List<T> list) where T : BattleCharacterBase
	{
		int count = 0;
		for (int i = 0; i < list.Count; i++)
		{
			if (!list[i].IsDead)
			{
				count++;
			}
		}
		return count;
	}
}
