/*
 * Loads and caches battle effect prefabs, bullet prefabs, buff icons and buff ids, each tagged
 * with a CACHE_FLAG that decides whether it survives a preload cycle. The coroutines walk
 * character master data (attacks, effects, bullets, traps, buffs) and call LoadOne, LoadBullet and
 * LoadBuff. Each waits for the asynchronous ResourceUtil callback by yielding every frame, so
 * resources load one at a time. Get methods then hand out prefabs, pooled instances or fresh
 * copies. StartPreLoad marks STAGE entries as CACHE, loads during the cycle tag needed entries
 * back below CACHE, and EndPreLoad removes whatever is still CACHE.
 */
using BattleDefine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;


public class BattleEffectManager
{
    /// <summary>
    /// Per-effect cache entry: the loaded prefab, plus an optional ring of pre-instantiated
    /// inactive clones handed out in turn by m_PoolIndex.
    /// </summary>
    class EffectData
    {
        public BattleEffectBase m_Prefab;
        public List<BattleEffectBase> m_Pool;
        public int m_PoolIndex;
    }

    protected BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Keyed by effect name. The entry is added before loading finishes, so m_Prefab stays null
    /// while the load is pending and after a failed load.
    /// </summary>
    private Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, EffectData>> m_EffectMap;
    private Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, BattleBullet>> m_BulletPrefabMap;
    /// <summary>
    /// Buff master ids already loaded, each with its flag. A list is used and searched by id with
    /// FindIndex.
    /// </summary>
    private List<KeyValuePair<BattleDefine.CACHE_FLAG, string>> m_BuffList;
    private Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, Sprite>> m_BuffIconMap;
    /// <summary>
    /// Once set by Load it stays true for the manager's lifetime; nothing here resets it.
    /// </summary>
    private bool m_IsExistScreenCaptureEffect;
    public bool IsExistScreenCaptureEffect { get { return m_IsExistScreenCaptureEffect; } }

    public void Init(Transform poolParent)
    {
        // Collections are created on the first call only. Later calls keep every cached entry, so
        // this must run before any load or lookup.
        if(m_EffectMap == null)
        {
            m_EffectMap = new Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, EffectData>>();
            m_BulletPrefabMap = new Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, BattleBullet>>();
            m_BuffList = new List<KeyValuePair<BattleDefine.CACHE_FLAG, string>>();
            m_BuffIconMap = new Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, Sprite>>();
        }
    }

    /// <summary>
    /// 単体読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="onComp"></param>
    public void LoadOne(string name, Action<BattleEffectBase> onComp)
    {
        LoadOne(name, BattleDefine.CACHE_FLAG.PLAYER, onComp);
    }

    /// <summary>
    /// 単体読み込み
    /// </summary>
    /// <param name="name"></param>
    /// <param name="onComp"></param>
    public void LoadOne(string name, BattleDefine.CACHE_FLAG flag, Action<BattleEffectBase> onComp)
    {
        // An empty name completes immediately with null, so callers waiting on the callback never
        // hang.
        if(string.IsNullOrEmpty(name))
        {
            onComp(null);
            return;
        }

        // A cache hit may lower the stored flag to the requested one and returns the stored prefab
        // synchronously, which is null if that load is still pending or failed.
        if (CheckAndSetCache(m_EffectMap, name, flag))
        {
            onComp(m_EffectMap[name].Value.m_Prefab);
            return;
        }

        var data = new EffectData();
        // Registering the entry before the asynchronous load means a second request for the same
        // name hits the cache instead of starting another load.
        m_EffectMap.Add(name, new KeyValuePair<BattleDefine.CACHE_FLAG, EffectData>(flag, data));
        ResourceUtil.LoadBattleEffectPrefab(name, (name_, prefab_) =>
         {
             if(prefab_ == null)
             {
                 m_BaseDebug.LogError("エフェクトが読み込めませんでした。ファイルの存在。" + name);
                 onComp(null);
                 return;
             }

             var comp = prefab_.GetComponent<BattleEffectBase>();
             if(comp == null)
             {
                 m_BaseDebug.LogError("エフェクトが読み込めませんでした。ファイルの存在。BattleEffectBaseが付いているか確認。" + name);
                 onComp(null);
                 return;
             }
             data.m_Prefab = comp;
             // When the prefab asks for a pool, m_PoolNum clones are made up front under the
             // battle effect parent and kept inactive until GetInstance activates them.
             if(comp.m_PoolNum > 0)
             {
                 data.m_Pool = new List<BattleEffectBase>();
                 for(int i = 0;i < comp.m_PoolNum;i++)
                 {
                     var clone = GameObject.Instantiate(comp);
                     clone.transform.SetParent(SQ_BattleCtrl.Instance.EffectParent, false);
                     clone.gameObject.SetActive(false);
                     data.m_Pool.Add(clone);
                 }
             }
             onComp(comp);
         }, false);
    }

    /// <summary>
    /// バフ読み込み
    /// </summary>
    /// <param name="coroutineRoot"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public IEnumerator LoadBuff(MonoBehaviour coroutineRoot, BattleBuff buff, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.PLAYER)
    {
        if (buff != null)
        {
            // Each buff entry is loaded in turn, waiting on a nested coroutine. Ids already cached
            // with a flag below CACHE are skipped.
            for (int data_idx = 0; data_idx < buff.BuffList.Count; data_idx++)
            {
                BattleBuffData buffData = buff.BuffList[data_idx];
                if (buffData.BuffVo != null && !CheckCache(m_BuffList, buffData.BuffVo.id))
                {
                    yield return coroutineRoot.StartCoroutine(LoadBuff(coroutineRoot, buffData.BuffVo, flag));
                }
            }
        }
    }

    /// <summary>
    /// バフ読み込み
    /// </summary>
    /// <param name="coroutineRoot"></param>
    /// <param name="vo"></param>
    /// <returns></returns>
    public IEnumerator LoadBuff(MonoBehaviour coroutineRoot, battle_buff_mast_VO vo, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.PLAYER)
    {
        // A new id loads all its assets. A known id (including one marked CACHE by StartPreLoad)
        // is only re-tagged with the new flag, which keeps it alive through EndPreLoad.
        int index = m_BuffList.FindIndex((x) => { return x.Value == vo.id; });
        if (index < 0)
        {
            bool isEnd = false;
            // The start effect, effect, icon and param assets load strictly one after another,
            // each polled every frame through the shared isEnd flag.
            if (vo.start_effect_id.IsNullOrNullStringOrEmpty() == false)
            {
                LoadOne(vo.start_effect_id, flag, (BattleEffectBase res) =>
                {
                    isEnd = true;
                });
                while (!isEnd)
                {
                    yield return null;
                }
            }
            if (vo.effect_id.IsNullOrNullStringOrEmpty() == false)
            {
                isEnd = false;
                LoadOne(vo.effect_id, flag, (BattleEffectBase res) =>
                {
                    isEnd = true;
                });
                while (!isEnd)
                {
                    yield return null;
                }
            }
            if (vo.icon_id.IsNullOrNullStringOrEmpty() == false)
            {
                // The icon entry is only added inside the load callback, so the map holds it only
                // after the sprite has arrived.
                if (CheckAndSetCache(m_BuffIconMap, vo.icon_id, flag) == false)
                {
                    isEnd = false;
                    ResourceUtil.LoadBuffIconImage(vo.icon_id, (sprite) => {
                        m_BuffIconMap.Add(vo.icon_id, new KeyValuePair<BattleDefine.CACHE_FLAG, Sprite>(flag, sprite));
                        isEnd = true;
                    });
                    while (!isEnd)
                    {
                        yield return null;
                    }
                }
            }
            if (vo.param.IsNullOrNullStringOrEmpty() == false)
            {
                // For wall and hit-effect buff types the first comma-free element of param is an
                // effect name. For bullet buffs it is a bullet id, loaded below together with its
                // motion effects.
                if (vo.type == (int)BattleDefine.BUFF_ID.OBJECT_ELASTIC_WALL
                    || vo.type == (int)BattleDefine.BUFF_ID.OBJECT_ELASTIC_MAGIC_WALL
                    || ((BattleDefine.BUFF_ID)vo.type).IsHitEffectBuff())
                {//エフェクト読み込み
                    isEnd = false;
                    BattleParamCtrl paramCtrl = new BattleParamCtrl();
                    paramCtrl.Init(vo.param);
                    LoadOne(paramCtrl.ParamList[0], flag, (BattleEffectBase res) =>
                    {
                        isEnd = true;
                    });
                    while (!isEnd)
                    {
                        yield return null;
                    }
                }
                if (((BattleDefine.BUFF_ID)vo.type).IsBulletBuff() == true)
                {// 弾の読み込み
                    BattleParamCtrl paramCtrl = new BattleParamCtrl();
                    paramCtrl.Init(vo.param);
                    yield return coroutineRoot.StartCoroutine(LoadBullet(coroutineRoot, paramCtrl.ParamList[0], true, flag));
                }
            }
            // The id is recorded only after every asset above has finished, with the flag it was
            // requested under.
            m_BuffList.Add(new KeyValuePair<BattleDefine.CACHE_FLAG, string>(flag, vo.id));
        }
        else
        {
            if (vo.icon_id.IsNullOrNullStringOrEmpty() == false)
            {
                CheckAndSetCache(m_BuffIconMap, vo.icon_id, flag);
            }
            // The flag is overwritten unconditionally here, unlike CheckAndSetCache, which only
            // lowers it.
            m_BuffList[index] = new KeyValuePair<BattleDefine.CACHE_FLAG, string>(flag, vo.id);
        }
    }

    /// <summary>
    /// 必要な参照を取ってくる
    /// </summary>
    /// <param name="chara"></param>
    /// <returns></returns>
    public IEnumerator LoadPlayer(MonoBehaviour coroutineRoot, BattleCharacterBase target, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.PLAYER)
    {
        // Each master data set of the character is loaded in sequence, with the character id and
        // its buff passed to Load.
        for (int master_idx = 0; master_idx < target.AllMaster.Length; master_idx++)
        {
            BattleMasterData master = target.AllMaster[master_idx];
            yield return coroutineRoot.StartCoroutine(Load(coroutineRoot, master, target.Id, target.Buff, flag));
        }
    }

    /// <summary>
    /// 必要な参照を取ってくる
    /// </summary>
    /// <param name="coroutineRoot"></param>
    /// <param name="bulletId"></param>
    /// <param name="flag"></param>
    /// <returns></returns>
    public IEnumerator LoadBullet(MonoBehaviour coroutineRoot, string bulletId, bool isEffectLoad, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.PLAYER)
    {
        if (m_BulletPrefabMap.ContainsKey(bulletId))
        {
            // An entry already present with a flag below CACHE is treated as fully loaded, so
            // nothing, not even its effects, is reloaded.
            if (m_BulletPrefabMap[bulletId].Key < BattleDefine.CACHE_FLAG.CACHE)
            {
                yield break;
            }
            // A CACHE-tagged bullet is re-tagged with the requested flag so EndPreLoad keeps it,
            // and then falls through to reload its effects if asked.
            m_BulletPrefabMap[bulletId] = new KeyValuePair<BattleDefine.CACHE_FLAG, BattleBullet>(flag, m_BulletPrefabMap[bulletId].Value);
        }
        else
        {
            bool isEnd = false;
            BattleBullet prefab = null;
            ResourceUtil.LoadBattleEffectPrefab(bulletId, (name_, prefab_) =>
            {
                prefab = prefab_ != null ? prefab_.GetComponent<BattleBullet>() : null;
                isEnd = true;
            }, false);
            while (!isEnd)
            {
                yield return null;
            }
            if (prefab == null)
            {
                m_BaseDebug.LogError("弾が読み込めませんでした。ファイルの存在。BattleBulletが付いているか確認。" + bulletId);
            }

            // The entry is stored even when the prefab is null, so later calls do not retry and
            // GetBulletPrefab returns null for it.
            m_BulletPrefabMap.Add(bulletId, new KeyValuePair<BattleDefine.CACHE_FLAG, BattleBullet>(flag, prefab));
        }
        if (isEffectLoad)
        {
            string[] chara_ids = BattleBullet.GetMotionIdArray(bulletId);
            var battleMaster = BattleMasterData.Load(chara_ids, null, null);
            // The bullet's own motion data is loaded through Load with the bullet id as id. That
            // is how Load can tell when an effect entry refers back to this same bullet.
            yield return coroutineRoot.StartCoroutine(Load(coroutineRoot, battleMaster, bulletId, null, flag));
        }
    }

    /// <summary>
    /// 必要な参照を取ってくる
    /// </summary>
    /// <param name="chara"></param>
    /// <returns></returns>
    public IEnumerator Load(MonoBehaviour coroutineRoot, BattleMasterData master, string id, BattleBuff buff, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.PLAYER)
    {
        // 攻撃リスト
        List<BattleAttackData> attackDatas = master.m_BattleAttack.GetAll();
        for (int data_idx = 0; data_idx < attackDatas.Count; data_idx++)
        {
            BattleAttackData data = attackDatas[data_idx];

            bool isEnd = false;
            // LoadOne completes at once for an empty HitEffect, so attacks without one cost a
            // single frame check.
            LoadOne(data.HitEffect, flag, (BattleEffectBase res) =>
            {
                isEnd = true;
            });
            while (!isEnd)
            {
                yield return null;
            }

            if (data.Buffs != null)
            {
                for (int buffData_idx = 0; buffData_idx < data.Buffs.Count; buffData_idx++)
                {
                    BattleAttackData.BattleAttackBuffData buffData = data.Buffs[buffData_idx];
                    if (buffData != null && !CheckCache(m_BuffList, buffData.BuffVo.id))
                    {
                        // Attack buffs are always loaded with the PLAYER flag regardless of the
                        // flag passed in.
                        yield return coroutineRoot.StartCoroutine(LoadBuff(coroutineRoot, buffData.BuffVo, BattleDefine.CACHE_FLAG.PLAYER));
                    }
                }
            }
        }

        // エフェクトリスト
        List<BattleEffectData> effectDatas = master.m_BattleEffect.GetAll();
        for (int data_idx = 0; data_idx < effectDatas.Count; data_idx++)
        {
            BattleEffectData data = effectDatas[data_idx];
            if(!m_IsExistScreenCaptureEffect && data.IsScreenCaptureEffect)
            {// 画面キャプチャが必要なエフェクトの存在
                m_IsExistScreenCaptureEffect = true;
            }
            // Empty ids and camera or gimmick entries need no asset here and are skipped before
            // any load.
            if( string.IsNullOrEmpty(data.EffectId) ||
                data.IsCamera ||
                data.IsGimmick)
            { 
                continue;
            }
            if(data.IsEffect || data.IsSpecifyNoScaleTimeEffect || data.IsSpecifyTimeEffect || data.IsSpineEffect)
            {
                bool isEnd = false;
                BattleEffectBase prefab = null;
                LoadOne(data.EffectId, flag, (BattleEffectBase res) =>
                {
                    prefab = res;
                    isEnd = true;
                });
                while (!isEnd)
                {
                    yield return null;
                }
                // エフェクトが見つからない場合は、無視
                if(prefab == null)
                {
                    continue;
                }
            }
            else if(data.IsBullet)
            {
                // Effect loading is requested only when the bullet differs from id. When
                // LoadBullet calls Load for a bullet that lists itself, this stops it from loading
                // its own motion data again in an endless loop.
                yield return coroutineRoot.StartCoroutine(LoadBullet(coroutineRoot, data.EffectId, id != data.EffectId, flag));
            }
            else if (data.IsTrap)
            {
                // 無い場合のみロードを行う
                if (SQ_BattleCtrl.Instance.EnemyManager.PreLoadGimmick(data.EffectId, flag) == false)
                {
                    yield return coroutineRoot.StartCoroutine(SQ_BattleCtrl.Instance.EnemyManager.LoadOneGimmick(coroutineRoot, data.EffectId, flag));
                }
                // 宝箱ドロップ用プレハブロード
                if (data.IsBreakableBox)
                {
                    // EffectParam is a comma-separated list of entries whose first colon-separated
                    // field is a gimmick id. For example, "a:1,b:2" preloads gimmicks a and b.
                    var dropItems = data.EffectParam.Split(',');

                    for (int i = 0; i < dropItems.Length;i++)
                    {
                        var dropItemData = dropItems[i].Split(':');
                        for (int j = 0; j < dropItemData.Length; j++ )
                        {
                            if (SQ_BattleCtrl.Instance.EnemyManager.PreLoadGimmick(dropItemData[0], flag) == false)
                            {
                                yield return coroutineRoot.StartCoroutine(SQ_BattleCtrl.Instance.EnemyManager.LoadOneGimmick(coroutineRoot, dropItemData[0], flag));
                            }
                        }
                    }             
                }
            }
        }

        if (buff != null)
        {
            yield return coroutineRoot.StartCoroutine(LoadBuff(coroutineRoot, buff, flag));
        }
    }

    /// <summary>
    /// プレハブを取り出す
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BattleEffectBase GetPrefab(string key)
    {
        if (m_EffectMap.ContainsKey(key) == false)
        {
            return null;
        }
        // Returns the stored prefab, which is null for a pending or failed load as well as for an
        // unknown key.
        return m_EffectMap[key].Value.m_Prefab;
    }

    /// <summary>
    /// インスタンスを取ってくる
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BattleEffectBase GetInstance(string key)
    {
        if (m_EffectMap.ContainsKey(key) == false)
        {
            return null;
        }
        if(m_EffectMap.ContainsKey(key))
        {
            // Pooled effects are handed out round-robin and activated. An instance is reused even
            // if its previous use has not ended: with a pool of 3, the fourth call returns the
            // first clone again.
            if(m_EffectMap[key].Value.m_Pool != null)
            {
                EffectData data = m_EffectMap[key].Value;
                BattleEffectBase item = data.m_Pool[data.m_PoolIndex];
                // Example: with 3 clones and m_PoolIndex 2, clone 2 is returned and the index
                // wraps from 3 to 0.
                data.m_PoolIndex++;
                if(data.m_PoolIndex >= data.m_Pool.Count)
                {
                    data.m_PoolIndex = 0;
                }
                item.gameObject.SetActive(true);
                return item;
            }
        }
        // When the key is present but the load failed, GetPrefab is null and null is returned.
        var prefab = GetPrefab(key);
        if (prefab == null)
        {
            return null;
        }
        // Effects without a pool get a new copy on each call, and that copy is not tracked by the
        // manager.
        var ret = GameObject.Instantiate(prefab);
        return ret;
    }

    /// <summary>
    /// インスタンスを取ってくる(ExEffectに使う)
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BattleEffectBase GetLastPool(string key)
    {
        if (m_EffectMap.ContainsKey(key))
        {
            if (m_EffectMap[key].Value.m_Pool != null)
            {
                EffectData data = m_EffectMap[key].Value;
                // Steps back one slot to the clone most recently returned by GetInstance. An index
                // of 0 wraps to the last clone.
                int index = data.m_PoolIndex - 1;
                if (index < 0)
                {
                    index = data.m_Pool.Count - 1;
                }
                BattleEffectBase item = data.m_Pool[index];
                // Only a clone still playing is returned, otherwise null.
                if (item.IsEnd == false)
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 弾の取得
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public BattleBullet GetBulletPrefab(string key)
    {
        // A present key can still hold null if the bullet prefab failed to load.
        if (m_BulletPrefabMap.ContainsKey(key) == false)
        {
            m_BaseDebug.LogError("Bullet がロードされていません:" + key);
            return null;
        }
        return m_BulletPrefabMap[key].Value;
    }

    /// <summary>
    /// バフアイコンの取得
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public Sprite GetBuffIcon(string key)
    {
        if (m_BuffIconMap.ContainsKey(key) == false)
        {
            m_BaseDebug.LogError("BuffIconがロードされていません:" + key);
            return null;
        }
        return m_BuffIconMap[key].Value;
    }

    /// <summary>
    /// Starts a preload cycle. Every STAGE entry in all four caches becomes CACHE, and entries that
    /// compare below STAGE are left untouched. Loads run before EndPreLoad move the entries they
    /// still need below CACHE again.
    /// </summary>
    public void StartPreLoad()
    {
        List<string> list = new List<string>();
        SetCheckFlag(m_EffectMap, ref list);
        SetCheckFlag(m_BulletPrefabMap, ref list);
        SetCheckFlag(m_BuffIconMap, ref list);
        // バフ
        for (int i = 0; i < m_BuffList.Count; i++)
        {
            if (m_BuffList[i].Key == BattleDefine.CACHE_FLAG.STAGE)
            {
                m_BuffList[i] = new KeyValuePair<BattleDefine.CACHE_FLAG, string>(BattleDefine.CACHE_FLAG.CACHE, m_BuffList[i].Value);
            }
        }
    }

    /// <summary>
    /// Ends the preload cycle by removing every entry still tagged CACHE. The scratch list is
    /// refilled for each map.
    /// </summary>
    public void EndPreLoad()
    {
        List<string> list = new List<string>();

        GetRemoveList(m_EffectMap, ref list);
        for(int i = 0;i < list.Count;i++)
        {
            var data = m_EffectMap[list[i]];
            // Pooled clones are destroyed with their entry. Non-pooled copies from GetInstance are
            // not tracked here.
            if(data.Value.m_Pool != null)
            {
                for(int j = 0;j < data.Value.m_Pool.Count;j++)
                {
                    GameObject.Destroy(data.Value.m_Pool[j].gameObject);
                }
            }
            m_EffectMap.Remove(list[i]);
        }
        GetRemoveList(m_BulletPrefabMap, ref list);
        for (int i = 0; i < list.Count; i++)
        {
            m_BulletPrefabMap.Remove(list[i]);
        }
        GetRemoveList(m_BuffIconMap, ref list);
        for (int i = 0; i < list.Count; i++)
        {
            m_BuffIconMap.Remove(list[i]);
        }
        m_BuffList.RemoveAll((x) => { return x.Key == BattleDefine.CACHE_FLAG.CACHE; });
    }

    /// <summary>
    /// Returns whether the key is cached. The stored flag is only ever lowered to the requested
    /// one, never raised: a CACHE entry requested as STAGE becomes STAGE and survives EndPreLoad.
    /// </summary>
    static bool CheckAndSetCache(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, EffectData>> map, string key, BattleDefine.CACHE_FLAG flag)
    {
        if (map.ContainsKey(key))
        {
            if(map[key].Key > flag)
            {
                map[key] = new KeyValuePair<BattleDefine.CACHE_FLAG, EffectData>(flag, map[key].Value);
            }
            return true;
        }
        return false;
    }

    static bool CheckAndSetCache(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, Sprite>> map, string key, BattleDefine.CACHE_FLAG flag)
    {
        if (map.ContainsKey(key))
        {
            if (map[key].Key > flag)
            {
                map[key] = new KeyValuePair<BattleDefine.CACHE_FLAG, Sprite>(flag, map[key].Value);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="list"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool CheckCache(List<KeyValuePair<BattleDefine.CACHE_FLAG, string>> list, string key)
    {
        int index = list.FindIndex((x) => { return x.Value == key; });
        if(index >= 0)
        {
            if(list[index].Key < BattleDefine.CACHE_FLAG.CACHE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Keys are collected first and rewritten afterwards, so the dictionary is not modified while
    /// its keys are enumerated.
    /// </summary>
    static void SetCheckFlag<T>(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, T>> map, ref List<string> list)
    {
        list.Clear();
        foreach(var key in map.Keys)
        {
            if(map[key].Key == BattleDefine.CACHE_FLAG.STAGE)
            {
                list.Add(key);
            }
        }
        for(int i = 0;i < list.Count;i++)
        {
            map[list[i]] = new KeyValuePair<BattleDefine.CACHE_FLAG, T>(BattleDefine.CACHE_FLAG.CACHE, map[list[i]].Value);
        }
    }

    /// <summary>
    /// Clears the list and fills it with keys tagged CACHE. The caller removes them after
    /// enumeration has finished.
    /// </summary>
    static void GetRemoveList<T>(Dictionary<string, KeyValuePair<BattleDefine.CACHE_FLAG, T>> map, ref List<string> list)
    {
        list.Clear();
        foreach (var key in map.Keys)
        {
            if (map[key].Key == BattleDefine.CACHE_FLAG.CACHE)
            {
                list.Add(key);
            }
        }
    }
}
