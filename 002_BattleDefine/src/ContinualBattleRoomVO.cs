/*
 * Holds one continual-battle event's state: locked accessory IDs, and two sets of parties, the
 * last one used and the one that cleared, each stored as chapter_id to quest_id to an array of
 * character ID strings. Lookups hand back fresh lists, while removals change the held collections
 * in place.
 */
using System.Collections.Generic;

public class ContinualBattleRoomVO
{
    // パーティ種別
    public readonly string LAST_PARTY_FLAG = "last";
    /// <summary>
    /// These flags are readonly instance fields, not constants, so reading them needs an instance.
    /// </summary>
    public readonly string CLEAR_PARTY_FLAG = "clear";

    // キャラ
    public enum PARTY_INDEX
    {
        LEADER,
        SUB1,
        SUB2,

        /// <summary>
        /// MAX follows the last slot, so its value equals the slot count, 3.
        /// </summary>
        MAX
    }

    public ContinualBattleRoomVO()
    {
        lockedAccessoryList = new List<long>();
        lastPartyList = new Dictionary<string, Dictionary<string, string[]>>();
        clearPartyList = new Dictionary<string, Dictionary<string, string[]>>();
    }

    public ContinualBattleRoomVO(string a_event_id, List<long> a_accessory, Dictionary<string, Dictionary<string, string[]>> a_last_party, Dictionary<string, Dictionary<string, string[]>> a_clear_party)
    {
        event_id = a_event_id;
        // The collections are stored as passed, not copied, so removals here also change the
        // caller's collections; null arguments make the lookups throw.
        lockedAccessoryList = a_accessory;
        lastPartyList = a_last_party;
        clearPartyList = a_clear_party;
    }

    // イベントID("EV_Cr_FourStar_Earth")
    public string event_id { get; private set; }

    // アクセサリ
    public List<long> lockedAccessoryList { get; private set; }

    // 最終編成
    public Dictionary<string, Dictionary<string, string[]>> lastPartyList { get; private set; }

    // クリア編戦
    public Dictionary<string, Dictionary<string, string[]>> clearPartyList { get; private set; }

    public List<string> GetLastParty(string chapter_id, string quest_id)
    {
        // Returns null if the chapter or the quest is missing; otherwise a new list, so editing it
        // leaves the stored array unchanged.
        if (!lastPartyList.ContainsKey(chapter_id) || !lastPartyList[chapter_id].ContainsKey(quest_id))
        {
            return null;
        }

        return new List<string>(lastPartyList[chapter_id][quest_id]);
    }

    public List<string> GetClearParty(string chapter_id, string quest_id)
    {
        if (!clearPartyList.ContainsKey(chapter_id) || !clearPartyList[chapter_id].ContainsKey(quest_id))
        {
            return null;
        }

        return new List<string>(clearPartyList[chapter_id][quest_id]);
    }

    public void RemoveLockedAccessory(List<long> removeAccessotyList)
    {
        for (int i = 0; i < removeAccessotyList.Count; i++)
        {
            // RemoveAll drops every copy of each ID, so duplicates are removed too.
            lockedAccessoryList.RemoveAll(x => x == removeAccessotyList[i]);
        }
    }

    public void RemoveClearParty(string chapter_id)
    {
        if (clearPartyList.ContainsKey(chapter_id))
        {
            // Drops the clear parties of every quest in the chapter at once; an unknown chapter
            // does nothing.
            clearPartyList.Remove(chapter_id);
        }
    }

    public bool IsLockedAccessory(long? _uqid)
    {
        // A null _uqid never matches, so it always yields false.
        return lockedAccessoryList.FindIndex(id => id == _uqid && _uqid != null) >= 0;
    }

    /// <summary>
    /// クリアパーティから全てのcharaIDを取得
    /// </summary>
    /// <returns></returns>
    public List<string> GetAllClearCharaGroupID()
    {
        List<string> ret = new List<string>();

        foreach (KeyValuePair<string, Dictionary<string, string[]>> kvp1 in clearPartyList)
        {
            // クエストIDでループ
            foreach (KeyValuePair<string, string[]> kvp2 in kvp1.Value)
            {
                // IDs are appended without de-duplication, so a character in two cleared quests
                // appears twice.
                ret.AddRange(kvp2.Value);
            }
        }

        return ret;
    }
}
