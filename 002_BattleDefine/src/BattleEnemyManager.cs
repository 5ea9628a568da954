/*
 * Keeps the loaded enemy image prefabs and gimmick prefabs for a battle and loads missing ones
 * with coroutines, which also load the motion masters, effects and sounds they need. Enemy prefabs
 * use two dictionaries: StartPreLoad moves the current map into m_CacheEnemyMap and starts an
 * empty one, LoadOne copies entries back from that cache or loads them, and EndPreLoad drops
 * whatever was not reused. Gimmicks are held in a BattleCacheManager created by Init, which keeps
 * a CACHE_FLAG per id. Init must run before any gimmick call, and StartPreLoad before LoadOne,
 * since the enemy map is created only there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エネミー管理
/// </summary>
public class BattleEnemyManager
{
#region ロード情報
    ////ロード済みのものはいったんすべて捨ててから新たにロードしなおす仕様
    // プレハブ
    Dictionary<string, BattleEnemyImageParam> m_EnemyPrefabMap;

    // ギミックプレハブ
    BattleCacheManager m_GimmickPrefabMap;
#endregion
#region キャッシュ情報
    // プリロード用
    Dictionary<string, BattleEnemyImageParam> m_CacheEnemyMap;
#endregion
    // デバッグ
    protected BaseDebug m_BaseDebug = new BaseDebug();

#region

    /// <summary>
    /// プレハブマップ
    /// </summary>
    Dictionary<string, BattleEnemyImageParam> PrefabMap
    {
        get { return m_EnemyPrefabMap; }
    }

#endregion
#region 初期化

    /// <summary>コンストラクタ</summary>
    public BattleEnemyManager()
    {
    }

    /// <summary>初期化</summary>
    public void Init()
    {
        m_GimmickPrefabMap = new BattleCacheManager();
        m_GimmickPrefabMap.Init();
    }

    /// <summary>プリロード済みなら true</summary>
    public bool PreLoad(string enemyId)
    {
        // An empty id counts as loaded, since there is nothing to fetch. A null map, as before the
        // first StartPreLoad, counts as not loaded.
        if (string.IsNullOrEmpty(enemyId)) { return true; }
        if (m_EnemyPrefabMap != null && m_EnemyPrefabMap.ContainsKey(enemyId)) { return true; }
        return false;
    }

    /// <summary>ローダー</summary>
    public System.Collections.IEnumerator LoadOne(MonoBehaviour coroutineRoot, string enemyId, BattleBuff buff)
    {
        //エネミーデータの取得
        var enemy_mast = enemy_mast_Proxy.Get_enemy_mast_VO_From_enemy_id(enemyId);
        if (enemy_mast == null)
        {
            m_BaseDebug.LogError(enemyId + " のマスター読み込みに失敗しました");
            yield break;
        }

        //プレハブの取得
        if (m_CacheEnemyMap != null && m_CacheEnemyMap.ContainsKey(enemyId))
        {
            // Dictionary.Add throws on a duplicate key, so LoadOne should only run for ids that
            // PreLoad reports as missing.
            m_EnemyPrefabMap.Add(enemyId, m_CacheEnemyMap[enemyId]);
        }
        else
        {
            // The loader reports through a callback, and the loop below yields one frame at a time
            // until isEnd is set. A failed load still sets isEnd, so the coroutine goes on to the
            // motion, effect and sound loads.
            bool isEnd = false;
            ResourceUtil.LoadBattleEnemyImagePrefab(enemy_mast.anime_id, (prefab_) =>
            {
                if (prefab_ == null)
                {
                    m_BaseDebug.LogError(enemy_mast.anime_id + " の読み込み読み込みに失敗しました");
                    isEnd = true;
                    return;
                }

                var enemyImage = prefab_.GetComponent<BattleEnemyImageParam>();
                if (enemyImage == null) { m_BaseDebug.LogError(enemy_mast.anime_id + " の読み込み読み込みに失敗しました"); }
                else
                {
                    m_EnemyPrefabMap.Add(enemyId, enemyImage);
                }
                isEnd = true;
            });

            while (isEnd == false)
            {
                yield return null;
            }
        }

        // このエネミーに必要なモーションファイルのロードリストを取得する
        string[] character_ids = BattleEnemy.GetMotionIdArray(enemyId, enemy_mast.motion_id, buff);
        // Both prefab paths reach this point, so effects and sounds are loaded even when the
        // prefab came from the cache.
        var master = BattleMasterData.Load(character_ids, null, null);

        //エフェクトのロード
        yield return coroutineRoot.StartCoroutine(SQ_BattleCtrl.Instance.EffectManager.Load(coroutineRoot, master, enemyId, buff, BattleDefine.CACHE_FLAG.STAGE));

        //エネミーバフのロード
        if (!string.IsNullOrEmpty(enemy_mast.buff))
        {
            // A temporary BattleBuff built from the master's buff list, used only so the effect
            // manager can load the buff effects.
            var passiveBuff = new BattleBuff();
            passiveBuff.AttachBuffFromList(enemy_mast.buff);
            yield return coroutineRoot.StartCoroutine(SQ_BattleCtrl.Instance.EffectManager.LoadBuff(coroutineRoot, passiveBuff, BattleDefine.CACHE_FLAG.STAGE));
        }

        //サウンドのロード
        SQ_BattleCtrl.Instance.SoundManager.Load(master, enemyId);
    }

    /// <summary>ギミックがプリロード済みなら true</summary>
    public bool PreLoadGimmick(string gimmickId, BattleDefine.CACHE_FLAG flag)
    {
        if (string.IsNullOrEmpty(gimmickId)) { return true; }
        if (m_GimmickPrefabMap == null) { return false; }
        // True when the stored flag compares at or below the requested one. With no gimmick map it
        // reports not loaded.
        return m_GimmickPrefabMap.GetCacheFlag(gimmickId) <= flag;
    }

    /// <summary>ロードギミック</summary>
    public System.Collections.IEnumerator LoadOneGimmick(MonoBehaviour coroutineRoot, string gimmickId, BattleDefine.CACHE_FLAG flag = BattleDefine.CACHE_FLAG.STAGE)
    {
        //エネミーデータの取得
        var enemy_mast = enemy_mast_Proxy.Get_enemy_mast_VO_From_enemy_id(gimmickId);
        if (enemy_mast == null)
        {
            m_BaseDebug.LogError(gimmickId + " のマスター読み込みに失敗しました");
            yield break;
        }

        //プレハブの取得
        if (m_GimmickPrefabMap.GetCacheFlag(gimmickId) == BattleDefine.CACHE_FLAG.NON)
        {
            bool isEnd = false;
            ResourceUtil.LoadBattleGimmickPrefab(enemy_mast.anime_id, (prefab_) =>
            {
                if (prefab_ == null)
                {
                    m_BaseDebug.LogError(enemy_mast.anime_id + " の読み込み読み込みに失敗しました");
                    isEnd = true;
                    return;
                }

                var gimmickImage = prefab_.GetComponent<BattleGimmick>();
                if (gimmickImage == null) { m_BaseDebug.LogError(enemy_mast.anime_id + " の読み込み読み込みに失敗しました"); }
                else
                {
                    // PreInit runs on the prefab component before it is stored under gimmickId
                    // with the given flag.
                    gimmickImage.PreInit();
                    m_GimmickPrefabMap.Add(gimmickId, flag, gimmickImage);
                }

                isEnd = true;
            });

            while (isEnd == false)
            {
                yield return null;
            }
        }
        else
        {
            // An already cached gimmick skips the prefab load and only has its flag set to the
            // requested one; motions, effects and sounds are still loaded below.
            m_GimmickPrefabMap.SetFlag(gimmickId, flag);
        }

        // このエネミーに必要なモーションファイルのロードリストを取得する
        string[] character_ids = BattleGimmick.GetMotionIdArray(gimmickId, enemy_mast.motion_id);
        var master = BattleMasterData.Load(character_ids, null, null);

        //エフェクトのロード
        yield return coroutineRoot.StartCoroutine(SQ_BattleCtrl.Instance.EffectManager.Load(coroutineRoot, master, gimmickId, null, flag));

        //サウンドのロード
        SQ_BattleCtrl.Instance.SoundManager.Load(master, gimmickId);
    }

#endregion
#region 取得


    /// <summary>プレハブを取得する</summary>
    public BattleEnemyImageParam GetPrefab(string key)
    {
        // A missing key logs an error and returns null, so callers must handle null.
        if (!PrefabMap.ContainsKey(key))
        {
            m_BaseDebug.LogError("エネミーがロードされていません:" + key);
            return null;
        }

        return PrefabMap[key];
    }

    /// <summary>ギミックプレハブを取得する</summary>
    public BattleGimmick GetGimmickPrefab(string key)
    {
        return (BattleGimmick)m_GimmickPrefabMap.Get(key);
    }
#endregion
#region タイミングに合わせて自動削除

    /// <summary>プリロード開始時の処理</summary>
    public void StartPreLoad()
    {
        //キャッシュ管理情報をリフレッシュ
        //前の状況はキャッシュ管理情報に記録しておく
        m_CacheEnemyMap = m_EnemyPrefabMap;
        //殻にする
        m_EnemyPrefabMap = new Dictionary<string, BattleEnemyImageParam>();

        m_GimmickPrefabMap.StartPreLoad();
    }

    /// <summary>プリロード終了時の処理</summary>
    public void EndPreLoad()
    {
        //不要になった物を削除する。
        m_CacheEnemyMap = null;

        // Dropping m_CacheEnemyMap releases the references to enemies that were not reloaded
        // during this preload.
        m_GimmickPrefabMap.EndPreLoad();
    }
    /// <summary>看板ギミックが存在するか</summary>
    public bool ExistsSignboard()
    {
        foreach (var obj in m_GimmickPrefabMap.ObjectMap)
        {
            // Checks the stored object of each gimmick cache entry, so any cached signboard
            // gimmick counts, whatever its flag.
            if (obj.Value.Value is BattleGimmickSignboard)
            {
              return true;
            }
        }
        return false;
    }
#endregion
}
