/*
 * Keeps an inspector-serialized list of debug parties and appends the current BattleDebugParam
 * selection to it when Save is called.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

// デバッグの設定をデバッグプレハブからバトルに送る
public class BattleDebugDefaultParty : MonoBehaviour
{
    // 味方として選択できるパーティのリストを保存する場所
    [SerializeField]
    public List<PartyParam> m_PartyList;

    /// <summary>
    /// 現在のパーティをセーブ
    /// </summary>
    public void Save()
    {
        PartyParam param = new PartyParam();

        // Needs a BattleDebugParam in the scene. The four slots take its Clone values, and the
        // party name is left unset.
        BattleDebugParam debugParam = FindObjectOfType<BattleDebugParam>();
        param.m_Leader = debugParam.m_LeaderChara.Clone;
        param.m_Sub1 = debugParam.m_Sub1Chara.Clone;
        param.m_Sub2 = debugParam.m_Sub2Chara.Clone;
        param.m_Friend = debugParam.m_FriendChara.Clone;

        m_PartyList.Add(param);
    }

    [Serializable]
    public class PartyParam
    {
        // パーティ名
        public string m_PartyName;

        // 各キャラの情報
        public BattleDebugParam.CharacterParam m_Leader;
        public BattleDebugParam.CharacterParam m_Sub1;
        public BattleDebugParam.CharacterParam m_Sub2;

        public BattleDebugParam.CharacterParam m_Friend;
    }
}
