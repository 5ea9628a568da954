/*
 * Fills one scroll row of up to five cells from a slice of result structs: the first cells are
 * shown and set in order and the rest are hidden. A slice longer than five is logged as an error
 * and leaves the row unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ガチャ排出 ラインごとのオブジェクト
/// </summary>
public class GachaRenditionResultIconLineObject : MonoBehaviour
{
    //子オブジェクト
    [SerializeField,Header("子オブジェクト")]
    private List<GachaRenditionResultIconParent> m_IconObjectList = null;

    //子オブジェクトの最大数
    private const int MAX_ICON_OBJECT_NUM = 5;

    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// ガチャ結果をもとに排出ラインを構築する
    /// </summary>
    /// <param name="iconStruct"></param>
    public void SetIcon(List<GachaRenditionResultIconStruct> iconStruct)
    {
        int iconStructCnt = iconStruct.Count;
        if(iconStructCnt > MAX_ICON_OBJECT_NUM)
        {
            m_BaseDebug.LogErrorFormat("表示最大個数を上回っています {0}個", iconStructCnt);
            return;
        }

        //必要な数の表示
        for (int i = 0; i < iconStructCnt; ++i)
        {
            m_IconObjectList[i].gameObject.SetActive(true);
            m_IconObjectList[i].Set(iconStruct[i]);
        }

        // A full row has no cells left to hide.
        if(iconStructCnt == MAX_ICON_OBJECT_NUM)
        {
            return;
        }

        //必要ないオブジェクトを非表示にしておく
        for (int j = iconStructCnt; j < MAX_ICON_OBJECT_NUM; ++j)
        {
            m_IconObjectList[j].gameObject.SetActive(false);
        }
    }
}
