/*
 * Builds a fixed set of inactive bullet instances for each bullet effect of a character and hands
 * them out on demand. Init must run before GetBullet, because Init creates the dictionary keyed by
 * effect id. A bullet counts as free while its GameObject is inactive, so deactivating it puts it
 * back in the pool. GetBullet activates the first free instance, and the pool never grows.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleBulletPool
{
    /// <summary>
    /// Maps an effect id to its pre-made instances. Only effects whose prefab PoolNum is above zero
    /// get an entry.
    /// </summary>
    private Dictionary<string, List<BattleBullet>> m_BulletPool;

    public BattleBulletPool()
    {
    }

    public void Init(BattleMasterData master, BattleCharacterBase parent)
    {
        this.m_BulletPool = new Dictionary<string, List<BattleBullet>>();
        List<BattleEffectData> all = master.m_BattleEffect.GetAll();
        for (int i = 0; i < all.Count; i++)
        {
            // Only bullet effects are pooled. If an effect id appears again later in the list it
            // is skipped, so the first entry wins.
            if (all[i].IsBullet && !this.m_BulletPool.ContainsKey(all[i].EffectId))
            {
                BattleBullet bulletPrefab = SQ_BattleCtrl.Instance.EffectManager.GetBulletPrefab(all[i].EffectId);
                if (bulletPrefab.PoolNum > 0)
                {
                    var list = new List<BattleBullet>();
                    for (int j = 0; j < bulletPrefab.PoolNum; j++)
                    {
                        BattleBullet battleBullet = UnityEngine.Object.Instantiate<BattleBullet>(bulletPrefab);
                        // If the leader-skill character's animation prefab is set, bullets that
                        // copy an animation get that one; otherwise they get the parent's own
                        // animation. Player parents with a bow particle also get an instance of
                        // the particle as a child.
                        if (all[i].IsCopyParentAnim || all[i].IsCopyLeaderSkillCharaAnim)
                        {
                            if (all[i].IsCopyLeaderSkillCharaAnim && parent.BattleCopyOtherCharaAnim.AnimPrefab != null)
                            {
                                battleBullet.PreInitAnim(parent.BattleCopyOtherCharaAnim.AnimPrefab.gameObject);
                                battleBullet.MotionAnimId = parent.BattleCopyOtherCharaAnim.CopyCharaID;
                            }
                            else
                            {
                                battleBullet.PreInitAnim(parent.Anim.gameObject);
                            }

                            BattlePlayer battlePlayer = parent as BattlePlayer;
                            if (battlePlayer != null && (battlePlayer.ImageParam.m_BowParticle != null))
                            {
                                GameObject gameObject = GameObject.Instantiate(battlePlayer.ImageParam.m_BowParticle) as GameObject;
                                ResourceUtil.mfReSetSpineShader(gameObject.gameObject);
                                gameObject.transform.SetParent(battleBullet.transform, false);
                            }
                        }
                        // Each instance starts parented to the character and inactive, which is
                        // what marks it free for GetBullet.
                        battleBullet.transform.SetParent(parent.transform, false);
                        battleBullet.gameObject.SetActive(false);
                        list.Add(battleBullet);
                    }
                    this.m_BulletPool.Add(all[i].EffectId, list);
                }
            }
        }
        // This runs after every bullet is built, so it comes after all the PreInitAnim calls that
        // read AnimPrefab.
        if (parent.BattleCopyOtherCharaAnim != null && parent.BattleCopyOtherCharaAnim.AnimPrefab != null)
        {
            parent.BattleCopyOtherCharaAnim.ReturnCharaAnim();
        }
    }

    public BattleBullet GetBullet(string id)
    {
        // An unknown id gives null, and so does an effect skipped for a zero PoolNum. The method
        // also returns null when every instance is active.
        if (!this.m_BulletPool.ContainsKey(id))
        {
            return null;
        }
        List<BattleBullet> list = this.m_BulletPool[id];
        for (int i = 0; i < list.Count; i++)
        {
            if (!list[i].gameObject.activeSelf)
            {
                list[i].gameObject.SetActive(true);
                return list[i];
            }
        }
        for (int j = 0; j < list.Count; j++)
        {
            if (!list[j].gameObject.activeSelf)
            {
                list[j].gameObject.SetActive(true);
                return list[j];
            }
        }
        return null;
    }
}
