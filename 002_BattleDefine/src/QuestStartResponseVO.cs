/*
 * Holds the quest start reply. A normal quest gets boost and key data, a quest number and the
 * preview drops, while a co-op quest gets only a numeric quest number and drops through the second
 * constructor. The drop list feeds the remaining members, which count gold and bronze drops, merge
 * matching drops for display, and flatten drops into strings for the co-op login request.
 */
using System.Collections.Generic;

/// <summary>
/// リクエストを通知のResponseを格納
/// </summary>

public class QuestStartResponseVO
{
    public QuestStartResponseVO
    (
        MandateVO a_exp_boost = null,
        MandateVO a_quest_key = null,
        string a_quest_no = "",
        int a_rarity = 0,
        List<DropVO> a_drop = null
    )
    {
        this.exp_boost = a_exp_boost;        //!< 期間限定倍増
        this.quest_key = a_quest_key;        //!< キー認証
        this.quest_no = a_quest_no;        //!< クエスト番号
        rarity = a_rarity;        //!< 先読み報酬のレア度
        this.drop = a_drop;                //!< 先読み報酬のドロップID
        coop_quest_no = 0;
    }

    /// <summary>
    /// Leaves exp_boost, quest_key and quest_no null and rarity 0, so only coop_quest_no and drop
    /// carry data for a co-op quest.
    /// </summary>
    public QuestStartResponseVO
    (
        long a_coop_quest_no,
        List<DropVO> a_drop
    )
    {
        //!< 共闘クエスト用
        this.coop_quest_no = a_coop_quest_no;        //!< クエスト番号
        this.drop = a_drop;                //!< 先読み報酬のドロップID
    }

    //!< 期間限定倍率 バトル中に表示する倍率はポストルートの終了通知にて受け取る。
    public MandateVO exp_boost { get; private set; }

    //!< ポストルート終了通知を送るときに必要なキー
    public MandateVO quest_key { get; private set; }

    //!< 遊んでいるクエスト
    public string quest_no { get; private set; }

    /// <summary>
    /// 先読みで表示される報酬
    /// このドロップ情報はクエスト最後の報酬ではなく、あくまでも先読みの情報を返す
    /// </summary>
    public int rarity;
    public long coop_quest_no { get; private set; }
    public List<DropVO> drop { get; private set; }

    /// <summary>
    /// 金ドロップ個数
    /// </summary>
    public int GoldDropNum
    {
        get {
            int rtn = 0;
            // Counts the entries whose IsGold is true, so gold, bronze, gold gives 2. The drop
            // list must be non-null, because both constructors store whatever list is passed.
            foreach (DropVO d in drop)
            {
                if (d.IsGold)
                {
                    rtn++;
                }
            }

            return rtn;
        }
    }

    /// <summary>
    /// 銅ドロップ個数
    /// </summary>
    public int BronzeDropNum
    {
        get
        {
            int rtn = 0;
            foreach (DropVO d in drop)
            {
                if (d.IsBronze)
                {
                    rtn++;
                }
            }

            return rtn;
        }
    }

    /// <summary>
    /// ダイアログ等で表示する用のドロップを取得する
    /// </summary>
    public List<DropVO> GetDropListInBattle()
    {
        List<DropVO> rtn_list = new List<DropVO>();
        for (int drop_index = 0; drop_index < this.drop.Count; ++drop_index)
        {
            // Each output entry is a new DropVO built from the source drop, so the returned list
            // does not hold the objects in this.drop.
            DropVO drop = new DropVO(this.drop[drop_index]);

            // 格納済みの同じ値のDropを探してくる
            DropVO same_drop = null;
            int same_index = 0;
            for (same_index = 0; same_index < rtn_list.Count; ++same_index)
            {
                // Stored drops with a null or empty chest_id never match, so each such drop is
                // appended on its own.
                if (rtn_list[same_index].chest_id.IsNullOrNullStringOrEmpty() == true)
                    continue;

                if (rtn_list[same_index].chest_id != drop.chest_id)
                    continue;

                if (rtn_list[same_index].rarity != drop.rarity)
                    continue;

                if (rtn_list[same_index].reward_id != drop.reward_id)
                    continue;

                if (rtn_list[same_index].reward_type != drop.reward_type)
                    continue;

                // A match needs equal chest_id, rarity, reward_id and reward_type. The stored
                // entry is then overwritten by the later drop, so duplicates collapse to one entry
                // holding the last copy, in the position where that drop first appeared.
                same_drop = drop;
                break;
            }

            // 見つかった
            if (same_drop != null)
            {
                rtn_list[same_index] = same_drop;
            }
            else
            {
                // 格納済みの値になかった場合はそのまま格納していく
                rtn_list.Add(drop);
            }
        }

        return rtn_list;
    }

    /// <summary>
    /// drop情報をCoopQuestServerLoginRequestの報酬用に変換する
    /// </summary>
    public string[] GetDropParamToCoopQuest()
    {
        List<string> ret_str = new List<string>();

        for (int i = 0; i < this.drop.Count; i++)
        {
            // Writes two strings per drop, the rarity as its int value and then drop_token, so two
            // drops give four entries: rarity0, token0, rarity1, token1.
            ret_str.Add(((int)this.drop[i].rarity).ToString());
            ret_str.Add(this.drop[i].drop_token);
        }

        return ret_str.ToArray();
    }
}
