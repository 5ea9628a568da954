/*
 * Tracks territory spots taken from map gimmicks and which units occupy or are moving to them.
 * Spot ids are indexes into m_Territories, and each spot is Empty, Reserved or Used. A move starts
 * with RequestNewTerritory, which picks a spot, reserves it and records the unit's old and new
 * spots in m_TerritoryMoveDataList; OnFinishedMoveToTerritory frees the old spot, marks the new
 * one Used and drops the record. Newly spawned enemies claim spots through the SetNewEnemy
 * methods.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleTerritoryCtrl
{
    enum PossessionState : int
    {
        Empty = 0,      // 空いている
        Reserved = 1,   // 移動予約済
        Used = 2,       // 使用中
    }
    private class Territory
    {
        public Vector3 Position { get; set; }
        public string AnimeSuffix { get; set; }
        public PossessionState State { get; set; }
    }
    /// <summary>
    /// Filled by OnStartMap; ids held elsewhere are indexes into this list, and here it is only
    /// appended to.
    /// </summary>
    private List<Territory> m_Territories = new List<Territory>();
    private class TerritoryMoveData
    {
        public int OldTerritoryId { get; set; }
        public int NewTerritoryId { get; set; }
    }

    /// <summary>
    /// One pending move per unit id; a unit with an entry is still travelling.
    /// </summary>
    private Dictionary<int, TerritoryMoveData> m_TerritoryMoveDataList = new Dictionary<int, TerritoryMoveData>();
    /// <summary>
    /// Reused scratch list of empty spot ids for GetNewTerritory.
    /// </summary>
    private List<int> m_TerritoryMoveCandidate = new List<int>();

    private BaseDebug m_BaseDebug = new BaseDebug();

    void Awake()
    {
        m_BaseDebug.on = true;
    }

    /// <summary>
    /// マップ開始時の初期化
    /// </summary>
    public void OnStartMap()
    {
        for (int i = 0; i < SQ_BattleCtrl.Instance.Map.Gimmicks.Count; ++i)
        {
            BattleGimmick gimmick = SQ_BattleCtrl.Instance.Map.Gimmicks[i];
            if (!string.IsNullOrEmpty( gimmick.TerritorySuffix ) )
            {
                // Spots are raised 0.15 above the gimmick; GetTerritotyIdByPos ignores y, so this
                // lift does not affect matching.
                m_Territories.Add( new Territory() { Position = gimmick.transform.position + Vector3.up * 0.15f, AnimeSuffix = gimmick.TerritorySuffix, State = PossessionState.Empty } );
            }
        }
    }

    /// <summary>
    /// 縄張り移動リクエスト
    /// </summary>
    /// <param name="unitId">ユニットID</param>
    /// <param name="oldTerritoryId">元の縄張りID</param>
    /// <param name="newTerritoryId">移動先の縄張りID</param>
    /// <returns>移動先の縄張り座標</returns>
    public Vector3 RequestNewTerritory(int unitId, int oldTerritoryId, out int newTerritoryId)
    {
        TerritoryMoveData moveData = null;
        // A unit that already has a pending move gets the same destination again, and no state
        // changes.
        if (m_TerritoryMoveDataList.TryGetValue(unitId, out moveData))
        {
            Territory territory = m_Territories[moveData.NewTerritoryId];

            newTerritoryId = moveData.NewTerritoryId;
            return territory.Position;
        }

        newTerritoryId = GetNewTerritory();
        // With no empty spot, a unit that already owns one stays on it.
        if (newTerritoryId < 0 && 0 <= oldTerritoryId)
        {
            newTerritoryId = oldTerritoryId;
        }
        else if (newTerritoryId < 0 && 0 < m_Territories.Count)
        {
            // A unit with no spot shares a random occupied spot when none is free.
            newTerritoryId = Random.Range(0, m_Territories.Count);
        }
        else
        {
            // そのまま動く
        }

        // Runs even when the chosen spot is the unit's old one, which then becomes Reserved.
        SetNextTerritoryMove(unitId, oldTerritoryId, newTerritoryId);
        Territory newTerritory = m_Territories[newTerritoryId];

        return newTerritory.Position;
    }

    /// <summary>
    /// 空いている縄張りを返す
    /// </summary>
    /// <returns>空いている縄張りID</returns>
    private int GetNewTerritory()
    {
        m_TerritoryMoveCandidate.Clear();
        for (int i = 0; i < m_Territories.Count; ++i)
        {
            if (m_Territories[i].State == PossessionState.Empty)
            {
                m_TerritoryMoveCandidate.Add(i);
            }
        }
        if (m_TerritoryMoveCandidate.Count == 0) { return -1; }

        // Random.Range with ints excludes the upper bound, so each empty spot is equally likely.
        int index = Random.Range(0, m_TerritoryMoveCandidate.Count);
        return m_TerritoryMoveCandidate[index];
    }

    /// <summary>
    /// 次の移動先を決定
    /// </summary>
    /// <param name="unitId">ユニットID</param>
    /// <param name="oldTerritoryId">元の縄張りID</param>
    /// <param name="newTerritoryId">移動先の縄張りID</param>
    public void SetNextTerritoryMove(int unitId, int oldTerritoryId, int newTerritoryId)
    {
        TerritoryMoveData moveData;
        // If the unit already had a pending move, its earlier origin is freed and the given
        // oldTerritoryId is marked Used before the record is replaced.
        if (m_TerritoryMoveDataList.TryGetValue(unitId, out moveData))
        {
            if (0 <= moveData.OldTerritoryId)
            {
                Territory territory = m_Territories[moveData.OldTerritoryId];
                territory.State = PossessionState.Empty;
            }
            Territory oldTerritory = m_Territories[oldTerritoryId];
            oldTerritory.State = PossessionState.Used;
        }

        moveData = new TerritoryMoveData();
        m_TerritoryMoveDataList[unitId] = moveData;

        moveData.OldTerritoryId = oldTerritoryId;
        moveData.NewTerritoryId = newTerritoryId;

        // The destination is marked Reserved, so GetNewTerritory will not offer it to other units
        // until it is Empty again.
        Territory newTerritory = m_Territories[newTerritoryId];
        newTerritory.State = PossessionState.Reserved;
    }

    /// <summary>
    /// 移動先の縄張りを取得する。
    /// </summary>
    /// <param name="unitId">ユニットID</param>
    /// <returns>移動先の縄張りIDを返す。移動予定なし場合-1</returns>
    public int GetMoveToTerritoryId(int unitId)
    {
        TerritoryMoveData moveData = null;
        if (m_TerritoryMoveDataList.TryGetValue(unitId, out moveData))
        {
            return moveData.NewTerritoryId;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 鳥の移動終了時
    /// </summary>
    /// <param name="unitId">ユニットID</param>
    /// <returns>移動先の縄張りIDを返す。移動予定なし場合-1</returns>
    public int OnFinishedMoveToTerritory(int unitId)
    {
        TerritoryMoveData moveData = null;
        if (m_TerritoryMoveDataList.TryGetValue(unitId, out moveData))
        {
            // Holds the destination, which is returned to the caller as the spot the unit now
            // stands on.
            int oldTerritoryId = moveData.NewTerritoryId;
            if (0 <= moveData.OldTerritoryId)
            {
                Territory territory = m_Territories[moveData.OldTerritoryId];
                territory.State = PossessionState.Empty;
            }
            if (0 <= moveData.NewTerritoryId)
            {
                Territory territory = m_Territories[moveData.NewTerritoryId];
                territory.State = PossessionState.Used;
            }
            // Removing the record lets the next RequestNewTerritory pick a fresh destination.
            m_TerritoryMoveDataList.Remove(unitId);

            return oldTerritoryId;
        }
        else
        {
            return -1;
        }
    }

    /// <summary>
    /// 敵の新規出現する場所の縄張りセット
    /// </summary>
    /// <param name="pos">新規出現場所</param>
    /// <param name="replacePos">配置場所</param>
    /// <returns>出現場所の縄張りID</returns>
    public int SetNewEnemyTerritoty(Vector3 pos, out Vector3 replacePos)
    {
        int territoryId = GetTerritotyIdByPos(pos);
        if (0 <= territoryId)
        {
            if (m_Territories[territoryId].State == PossessionState.Empty)
            {
                m_Territories[territoryId].State = PossessionState.Used;

                replacePos = pos;

                return territoryId;
            }
            else
            {
                // The spawn spot is taken, so the enemy is sent to a random empty spot; if none is
                // empty it keeps the taken spot and is placed at that spot's position.
                int newTarritoryId = GetNewTerritory();
                if (newTarritoryId < 0) { newTarritoryId = territoryId; }
                m_Territories[newTarritoryId].State = PossessionState.Used;

                replacePos = m_Territories[newTarritoryId].Position;

                return newTarritoryId;
            }
        }
        else
        {
            // A spawn point that is not a spot leaves the position unchanged and returns -1.
            replacePos = pos;

            return -1;
        }
    }

	// 協力バトル用。出現位置が縄張りなら別の縄張りへ置き換えず、その縄張りを使用中にする
	public int SetNewEnemyTerritotyForCoop( Vector3 pos )
	{
		// Unlike SetNewEnemyTerritoty, an occupied spot is simply marked Used again and the enemy
		// is never moved.
		int territoryId = GetTerritotyIdByPos( pos );
		if ( territoryId >= 0 )
		{
			m_Territories[territoryId].State = PossessionState.Used;
		}

		return territoryId;
	}

    /// <summary>
    /// 配置位置と等しい領域のIDを返します。
    /// </summary>
    /// <param name="pos">配置位置</param>
    /// <returns></returns>
    private int GetTerritotyIdByPos(Vector3 pos)
    {
        for (int i = 0; i < m_Territories.Count; ++i)
        {
            Vector3 localPos = m_Territories[i].Position - pos;

            localPos.y = 0.0f;
            // Matches when the horizontal distance is at most 0.1; for example a spot at x 1, z 2
            // and pos at x 1.05, z 2.05 give 0.0025 + 0.0025 = 0.005, which matches. The first
            // match in list order wins.
            if (localPos.sqrMagnitude <= 0.010000001f)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 縄張りを空きにする
    /// </summary>
    public void RemoveTerritory(int territoryId)
    {
        // Marks the spot Empty without touching any pending move record that points at it.
        m_Territories[territoryId].State = PossessionState.Empty;
    }
    public string GetTerritoryAnimeSuffix(int territoryId)
    {
        return m_Territories[territoryId].AnimeSuffix;
    }
    public Vector3 GetTerritoryPos(int territoryId)
    {
        return m_Territories[territoryId].Position;
    }
}
