/*
 * Holds an inspector-edited list of entries, each pairing an ID string with an AI string and an
 * integer group AI value.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// デバッグの設定をデバッグプレハブからバトルに送る
public class BattleDebugDefaultEnemyAI : MonoBehaviour
{
    // 敵を配置した時につけるAI
    [SerializeField]
    public List<EnemyAIParam> m_EnemyAIList;

    [Serializable]
    public class EnemyAIParam
    {
        public string m_ID;
        public string m_AI;
        public int m_GroupAI;
    }
}
