/*
 * Keeps the color rows from color_Proxy that belong to the current party, each turned into a Color
 * alongside its timing fields, and finds the one in force for an id at a given time. Load filters
 * rows as the other battle tables do and must run before Get or GetAll, since it creates the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleColorData
{
    public Color Color;

    private color_VO color_VO;

    public BattleColorData(color_VO color_VO)
    {
        this.color_VO = color_VO;
        // Built once from the row's r, g, b and a values; the other properties read the row on
        // each access.
        Color = new Color(color_VO.r, color_VO.g, color_VO.b, color_VO.a);
    }

    public int Id
    {
        get
        {
            return color_VO.id;
        }
    }

    public float EndTime
    {
        get
        {
            return color_VO.end_time;
        }
    }

    public float FadeTime
    {
        get
        {
            return color_VO.fade_time;
        }
    }

    public int TargetAnim
    {
        get
        {
            return color_VO.target_anim;
        }
    }
}

public class BattleColor
{

    private List<BattleColorData> Datas;

    public BattleColor()
    {
    }

    public void Load(string[] character_ids)
    {
        var vos = color_Proxy.Get_color_VOs();
        if (vos == null)
        {
            new BaseDebug().LogError("BattleColorの読み込みに失敗しました。");
        }

        Datas = new List<BattleColorData>();

        var sortIndex = -1;
        for (var i = 0; i < vos.elements.Count; i++)
        {
            var vo = vos.elements[i];
            sortIndex++;

            //リーダーIDの左から判断する
            //キャラIDが存在しない場合は読み込まない。
            var leaderIndex = System.Array.IndexOf(character_ids, vo.chara_id);
            if (leaderIndex < 0)
            {
                continue;
            }

            //キャラIDが重複している場合は、より優先順位の高い物を読み込む。
            var cancel = false;
            for (var j = 0; j < vos.elements.Count; j++)
            {
                var other = vos.elements[j];
                if (other.id != vo.id)
                {
                    continue;
                }

                var otherLeaderIndex = System.Array.IndexOf(character_ids, other.chara_id);
                if (otherLeaderIndex < 0)
                {
                    continue;
                }

                if (otherLeaderIndex < leaderIndex)
                {
                    cancel = true;
                    break;
                }
            }

            //キャンセル
            if (cancel)
            {
                continue;
            }

            var data = new BattleColorData(vo);
            Datas.Add(data);
        }
    }

    /// <summary>
    /// Returns the first row of this id whose EndTime is -1 or not yet passed, so for rows ending
    /// at 1.0 and 2.0, time 1.5 gives the second; null when every row of the id has ended or none
    /// exists.
    /// </summary>
    public BattleColorData Get(int id, float time)
    {
        for (var i = 0; i < Datas.Count; i++)
        {
            var data = Datas[i];
            if (data.Id == id)
            {
                if (data.EndTime == -1f || time <= data.EndTime)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the internal list itself, not a copy; null before Load.
    /// </summary>
    public List<BattleColorData> GetAll()
    {
        return Datas;
    }

}
