/*
 * Caches up to four mini character GameObjects by string key, with a counter that records the
 * order of use so the least recently used pooled entry can be destroyed when a new key pushes the
 * count past four. GetModel hands out the cached object itself while it sits in the pool and a
 * clone otherwise. Return and ReturnAll move cached objects back under the pool and reset their
 * transform, layer, sorting and animation. On teardown, as on eviction, objects outside the pool
 * are left to whoever holds them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that keeps mini character models by file name (ResourceUtil gives it less the light
/// mark; a default model's is its chara id). The objects parented under m_Pool are the
/// managed ones, and only those are counted for eviction.
/// </summary>
public class MiniCharaManagerCtrl : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static MiniCharaManagerCtrl Instance { get; private set; }

    [SerializeField]
    private Transform m_Pool;

    private class CacheInfo
    {
        /// <summary>
        /// IsFull marks the full model variant, which can replace a non-full entry but is never
        /// replaced by one. Priority holds the counter value at last use; lower means older.
        /// </summary>
        public bool IsFull { get; set; }
        public GameObject Chara;
        public uint Priority;
    }
    
    /// <summary>
    /// Eviction happens only when Cache adds a new key, and the count can stay above this limit
    /// when no pooled entry can be removed.
    /// </summary>
    private static readonly int CacheMaxNum = 4;
    private static readonly Vector3 CharaResetSize = new Vector3(0.6f, 0.6f, 1.0f);

    private Dictionary<string, CacheInfo> m_Caches;
    uint m_CurrentPriority = 0;
    private BaseDebug m_BaseDebug = new BaseDebug();

    void Awake()
    {
        if (Instance != null)
        {
            // The duplicate's own OnDestroy then finds m_Caches null and Instance pointing
            // elsewhere, so it destroys nothing.
            Destroy(gameObject);
            return;
        }

        Instance = this;
        m_Caches = new Dictionary<string, CacheInfo>();
    }

    private void OnDestroy()
    {
        if (m_Caches != null)
        {
            var keys = new List<string>(m_Caches.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                // Objects taken out of the pool belong to whoever holds them and are not destroyed
                // here.
                if (m_Caches[keys[i]].Chara != null && IsManaged(m_Caches[keys[i]]))
                {
                    Destroy(m_Caches[keys[i]].Chara);
                    m_Caches[keys[i]].Chara = null;
                }
            }
            m_Caches.Clear();
        }

        if (Instance == this)
        {
            Destroy(gameObject);
            Instance = null;
        }
    }

    /// <summary>キャッシュ済みかチェック</summary>
    public bool HasCached(string charaId, bool isFull)
    {
        // isCheckOnly makes the lookup leave Priority and the counter unchanged.
        return (GetModel(charaId, isFull, isCheckOnly: true) != null);
    }
    
    /// <summary>
    /// ミニキャラ取得
    /// </summary>
    /// <param name="isFull">volumeを含んだ画像（cccolor無し）</param>
    public GameObject GetModel(string charaId, bool isFull, bool isCheckOnly = false)
    {
        CacheInfo cacheInfo = null;
        if (m_Caches.TryGetValue(charaId, out cacheInfo))
        {
            if (cacheInfo.Chara == null)
            {
                m_BaseDebug.LogWarningFormat("<MiniCharaManagerCtrl> {0}はキャッシュされていましたが、GameObjectが消えています", charaId);
                // An entry whose object Unity has already destroyed is dropped, so the next Cache
                // call for this key adds it as new.
                m_Caches.Remove(charaId);
                return null;
            }

            // A full model serves either kind of request; a non-full one serves only non-full
            // requests.
            if (cacheInfo.IsFull == false && isFull == true)
            {//キャッシュはフルじゃないけど、必要なのはフルのやつだった
                return null;
            }

            if (isCheckOnly == true)
            {//取得して使うわけではないので、置いておく
                return cacheInfo.Chara;
            }

            // Each real fetch takes the next counter value, marking this entry as the most
            // recently used.
            cacheInfo.Priority = m_CurrentPriority;
            m_CurrentPriority++;

            if (IsManaged(cacheInfo) == true)
            {
                return cacheInfo.Chara;
            }
            else
            {
                // The cached object has already left the pool, so a clone is returned. Return
                // later destroys that clone because it is not the cached object.
                return Instantiate(cacheInfo.Chara);
            }
        }

        return null;
    }

    /// <summary>ミニキャラキャッシュ</summary>
    public void Cache(string charaId, GameObject miniCharaObject, bool isFull)
    {
        if (miniCharaObject == null)
        {
            return;
        }

        CacheInfo cacheInfo = null;
        if (m_Caches.TryGetValue(charaId, out cacheInfo) == true)
        {
            // An existing key is replaced only when upgrading to the full model. In every other
            // case the passed object is not stored and only the priority is refreshed.
            if (cacheInfo.IsFull == false && isFull == true)
            {//cccolor無しがフルで上書きできる場合
                if (cacheInfo.Chara != null && IsManaged(cacheInfo) == true)
                {//管理下の奴なら消しておく
                    Destroy(cacheInfo.Chara);
                    cacheInfo.Chara = null;
                }
                cacheInfo.IsFull = isFull;
                cacheInfo.Chara = miniCharaObject;
            }
            cacheInfo.Priority = m_CurrentPriority;
        }
        else
        {//キャッシュされていない場合はリストに追加する
            m_Caches.Add(charaId, new CacheInfo() { IsFull = isFull, Chara = miniCharaObject, Priority = m_CurrentPriority });
            // Example: with four pooled keys at priorities 0 to 3, adding a fifth gives a count of
            // 5, one over the limit, so the entry with priority 0 is destroyed.
            UpdateCache();
        }
        m_CurrentPriority++;
    }

    /// <summary>返却</summary>
    public void Return(GameObject miniChara)
    {
        if (miniChara == null)
        {
            return;
        }
        
        bool isCacheFlg = false;
        var keys = new List<string>(m_Caches.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            // Matches only the exact cached instance; clones made by GetModel fall through and are
            // destroyed.
            if (m_Caches[keys[i]].Chara == miniChara)
            {
                if (IsManaged(m_Caches[keys[i]]) == false)
                {
                    SetManaged(m_Caches[keys[i]]);
                }
                isCacheFlg = true;
                break;
            }
        }
        
        if (isCacheFlg == false)
        {//キャッシュリストに無かったら、破棄させる
            Destroy(miniChara);
            miniChara = null;
        }
    }

    /// <summary>全キャッシュを返却対象に</summary>
    public void ReturnAll()
    {
        List<string> removeList = new List<string>();
        var keys = new List<string>(m_Caches.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            // Unity's overloaded null check is also true for objects that have been destroyed.
            if (m_Caches[keys[i]].Chara == null)
            {//SQ直帰り等で、Returnされる前に、シーン遷移による破棄がされている可能性
                m_BaseDebug.LogWarningFormat("<MiniCharaManagerCtrl> {0}はReturn前にDestroyされた可能性があります", keys[i]);
                removeList.Add(keys[i]);
                continue;
            }

            if (IsManaged(m_Caches[keys[i]]) == false)
            {
                SetManaged(m_Caches[keys[i]]);
            }
        }

        if (removeList.Count > 0)
        {
            for (int i = 0; i < removeList.Count; i++)
            {
                m_Caches.Remove(removeList[i]);
            }
        }
    }

    public void OnChangeSQ()
    {
        ReturnAll();
    }

    private void UpdateCache()
    {
        int deleteCacheCount = m_Caches.Count - CacheMaxNum;
        while (deleteCacheCount > 0)
        {
            CacheInfo target = null;
            string targetCharaId = null;
            uint priority = 0;
            var keys = new List<string>(m_Caches.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                // Entries outside the pool are skipped, so eviction never destroys an object that
                // has been handed out.
                if (m_Caches[keys[i]].Chara == null || IsManaged(m_Caches[keys[i]]) == false)
                {//キャラが居ないやつと、管理してないやつは消すのが無理である可能性が高い
                    continue;
                }

                // The first candidate is taken while target is null; after that, only a strictly
                // lower priority wins, so ties keep the earlier key.
                if (target == null || m_Caches[keys[i]].Priority < priority)
                {
                    target = m_Caches[keys[i]];
                    targetCharaId = keys[i];
                    priority = m_Caches[keys[i]].Priority;
                }
            }
            
            if (target != null && string.IsNullOrEmpty(targetCharaId) == false)
            {
                Destroy(target.Chara);
                target.Chara = null;
                m_Caches.Remove(targetCharaId);
                deleteCacheCount--;
            }
            else
            {//削除できるミニキャラが見つからない
                m_BaseDebug.LogWarning("削除できるミニキャラが見つかりません。管理外で破棄された可能性があります。");
                return;
            }
        }
    }
    
    private void SetManaged(CacheInfo cacheInfo)
    {
        GameObject target = cacheInfo.Chara;
        // Parents the object at the pool's origin with scale (0.6, 0.6, 1). It then resets the
        // layer and sorting, whitens the skeleton and restarts its animation, and removes any
        // BattleBillboard.
        target.transform.SetParent(m_Pool);
        target.transform.localPosition = Vector3.zero;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localScale = CharaResetSize;

        target.layer = LayerMask.NameToLayer("BattleChar");
        var mr = target.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.sortingLayerName = "Default";
            mr.sortingOrder = 0;
        }
        SkeletonAnimation skeletonAnimation = target.GetComponent<SkeletonAnimation>();
        if (skeletonAnimation != null && skeletonAnimation.skeleton != null)
        {
            skeletonAnimation.skeleton.SetColor(Color.white);
            skeletonAnimation.timeScale = 1.0f;
            skeletonAnimation.Reset();
        }

        SafeRemoveComponent(target.GetComponent<BattleBillboard>());
    }

    void SafeRemoveComponent (MonoBehaviour component)
    {
        if (component != null)
        {
            Destroy(component);
        }
    }

    bool IsManaged(CacheInfo cacheInfo)
    {
        // Every caller checks Chara for null first, since reading transform from a destroyed
        // object throws.
        return cacheInfo.Chara.transform.parent == m_Pool;
    }
}
