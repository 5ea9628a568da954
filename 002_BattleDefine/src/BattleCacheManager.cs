/*
 * Caches loaded objects by string key, each tagged with a CACHE_FLAG. Init must run before any
 * other call, because every method uses the map it creates. A preload cycle runs in order.
 * StartPreLoad turns every STAGE entry into CACHE. During loading, SetFlag can re-mark entries.
 * EndPreLoad then drops every entry still marked CACHE, so only re-marked entries survive.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleCacheManager
{
    private Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, object>> m_ObjectMap;
    protected BaseDebug m_BaseDebug = new BaseDebug();

    public Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, object>> ObjectMap
    {
        get { return m_ObjectMap; }
    }

    public void Init()
    {
        if (m_ObjectMap == null)
        {
            m_ObjectMap = new Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, object>>();
        }
    }

    public void StartPreLoad()
    {
        List<string> list = new List<string>();

        //NOTE:ステージ専用、使う場面が変わってくれば変更必須
        SetCacheFlag(m_ObjectMap, ref list);
    }

    public void EndPreLoad()
    {
        List<string> list = new List<string>();

        //NOTE: StagePrefab << 必須 AttackPrefab << 必須
        //NOTE: Staceをまたぐ予約がもし発生するとしても、他の予約と一緒に扱うはず
        //NOTE: ステージ全体、ステージの最後に使うAttackPrefab等は Stageのcsvで数を決め調整する
        GetRemoveList(m_ObjectMap, ref list);

        for (int i = 0; i < list.Count; i++)
        {
            m_ObjectMap.Remove(list[i]);
        }
    }

    //NOTE: キャッシュ対象以外は呼ばれない前提
    public void Add(string key, BattleDefine.CACHE_FLAG flag, object obj)
    {
        // Dictionary.Add throws if the key already exists, so each key can be added only once.
        m_ObjectMap.Add(key, new KeyValuePair<BattleDefine.CACHE_FLAG, object>(flag, obj));
    }

    /// <summary>
    /// A missing key returns null instead of throwing.
    /// </summary>
    public object Get(string key)
    {
        if (!m_ObjectMap.ContainsKey(key))
        {
            return null;
        }
        return m_ObjectMap[key].Value;
    }

    /// <summary>
    /// A missing key reports NON.
    /// </summary>
    public BattleDefine.CACHE_FLAG GetCacheFlag(string key)
    {
        if(m_ObjectMap.ContainsKey(key))
        {
            return m_ObjectMap[key].Key;
        }
        return BattleDefine.CACHE_FLAG.NON;
    }

    public void SetFlag(string key, BattleDefine.CACHE_FLAG flag)
    {
        if (m_ObjectMap.ContainsKey(key))
        {
            // The flag is only replaced when the new flag's integer value is smaller than the
            // stored one. A call that would raise the value, or that uses an unknown key, does
            // nothing.
            if ((int)m_ObjectMap[key].Key > (int)flag)
            {
                m_ObjectMap[key] = new KeyValuePair<BattleDefine.CACHE_FLAG, object>(flag, m_ObjectMap[key].Value);
            }
        }
    }

    private static void SetCacheFlag<T>(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, T>> map, ref List<string> list)
    {
        list.Clear();
        // Keys are gathered first and rewritten afterwards, because changing dictionary values
        // while enumerating Keys would invalidate the enumerator.
        foreach (string key in map.Keys)
        {
        	if(map[key].Key == BattleDefine.CACHE_FLAG.STAGE)
            {
                list.Add(key);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            map[list[i]] = new KeyValuePair<BattleDefine.CACHE_FLAG, T>(BattleDefine.CACHE_FLAG.CACHE, map[list[i]].Value);
        }
    }

    private static void GetRemoveList<T>(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, T>> map, ref List<string> list)
    {
        list.Clear();
        foreach (string key in map.Keys)
        {
            if (map[key].Key == BattleDefine.CACHE_FLAG.CACHE)
            {
                list.Add(key);
            }
        }
    }
}
