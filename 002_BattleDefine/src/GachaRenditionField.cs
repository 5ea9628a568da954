/*
 * Drives the staging of a gacha pull on one field. Init loads the door and magic-circle Spine
 * objects, a tree particle for the field type, one tornado particle per requested rarity and a
 * cherry-blossom particle, each arriving through a ResourceUtil callback that sets its own load
 * flag. A caller polls IsFieldLoadAlready, then plays the door, magic-circle, tornado and blossom
 * effects. Camera moves are queued as request flags whose Animator triggers fire in the next
 * Update, and IsOpen or IsSummonZoomIn/Out report when the camera has settled in the loop state.
 * FadeRq starts a color fade of the overlay image that Update advances each frame, SetSkip jumps
 * to the zoomed-out end state, and AllDestroyGameObjectAndCtrl tears down the loaded objects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using static OutGameConst;

/// <summary>
/// ガチャの演出 フィールド
/// </summary>
public class GachaRenditionField : MonoBehaviour
{
    /// <summary>
    /// 扉 演出アニメーション
    /// </summary>
    static readonly string DOOR_OPEN_COPPER_DEFAULT = "tobira_C_df";
    /// <summary>
    /// The _df names loop while the door waits closed, the plain names play once for the opening,
    /// and the H-suffixed names play once for the certainty rendition; m_FieldType picks the set.
    /// </summary>
    static readonly string DOOR_OPEN_COPPER = "tobira_C";
    static readonly string DOOR_OPEN_COPPER_CERTAINTY = "tobira_CH";
    static readonly string DOOR_OPEN_GOLD_DEFAULT = "tobira_G_df";
    static readonly string DOOR_OPEN_GOLD = "tobira_G";
    static readonly string DOOR_OPEN_GOLD_CERTAINTY = "tobira_GH";
    static readonly string DOOR_OPEN_EVENT_DEFAULT = "tobira_E_df";
    static readonly string DOOR_OPEN_EVENT = "tobira_E";
    static readonly string DOOR_OPEN_EVENT_CERTAINTY = "tobira_EH";

    /// <summary>
    /// スパインアニメーション（魔法陣）
    /// </summary>
    static readonly string MAHOJIN_STOP = "mahojin_stop";
    /// <summary>
    /// MAHOJIN_DEFAULT is the idle loop that MahojinDefaultAnim, the back-animation Complete
    /// handler and SetSkip all return the circle to.
    /// </summary>
    static readonly string MAHOJIN_START = "mahojin_start";
    static readonly string MAHOJIN_DEFAULT = "mahojin_default";

    /// <summary>
    /// 竜巻演出のSE（レアリティ別）
    /// </summary>
    static readonly string se_GachaTornadoNR = "se_GachaTornadoNR";
    /// <summary>
    /// PlayTornadoEffect picks these with the same grouping as the tornado particles, so NON, N and
    /// R all use the NR sound.
    /// </summary>
    static readonly string se_GachaTornadoSR = "se_GachaTornadoSR";
    static readonly string se_GachaTornadoUR = "se_GachaTornadoUR";

    /// <summary>
    /// 透明な白
    /// </summary>
    static readonly Color CLEAR_WHITE = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// 演出カメラ演出
    /// </summary>
    [SerializeField, Header("カメラ演出アニメーション")]
    Animator m_Animator;
    /// <summary>
    /// Spine扉と魔法陣の親
    /// </summary>
    [SerializeField, Header("Spine扉と魔法陣の親オブジェクト")]
    Transform m_SpineObjectParent;
    /// <summary>
    /// 白フェード
    /// </summary>
    [SerializeField, Header("白フェード")]
    Image m_Fade;
    /// <summary>
    /// スキップボタン
    /// </summary>
    [SerializeField, Header("スキップボタン")]
    ButtonCtrl m_SkipButton;
    /// <summary>
    /// ステージ親
    /// </summary>
    [SerializeField, Header("ステージ親オブジェクト")]
    Transform m_FieldParent;
    /// <summary>
    /// 竜巻ステージ上に出るエフェクト親
    /// </summary>
    [SerializeField, Header("ステージ上に表示するエフェクトの親")]
    Transform m_FieldEffectParent;
    /// <summary>
    /// すべてのエフェクト
    /// </summary>
    [SerializeField, Header("すべてのエフェクト")]
    ParticleSystemRenderer[] m_AllEffect;

    /// <summary>
    /// Set only by their load callbacks; every animation method checks the matching load flag and
    /// null before touching them.
    /// </summary>
    private SkeletonAnimation m_DoorEffect; //スパイン扉
    private SkeletonAnimation m_MahojinEffect;  //スパイン魔法陣
    /// <summary>
    /// One instance per slot; NON, N and R all land in the NR slot.
    /// </summary>
    private ParticleSystem m_TornadoEffect_NR;    //竜巻演出
    private ParticleSystem m_TornadoEffect_SR;    //竜巻演出
    private ParticleSystem m_TornadoEffect_UR;    //竜巻演出
    private ParticleSystem m_SakuraEffect;    //桜の舞

    private GachaResultResponseVO m_GachaResultResponseVO;  //ガチャ結果リスポンスVO

    /// <summary>
    /// Init resets the field to this unit scale at the parent's origin each time it is called.
    /// </summary>
    private Vector3 m_DefaultScale = new Vector3(1, 1, 1);
    /// <summary>
    /// Polled by IsFieldLoadAlready; each flag is set only inside its load callback and no code
    /// here sets it back to false.
    /// </summary>
    private bool m_LoadCompleteDoorSpineData = false;   //スパインオブジェクトの扉の読み込み状態
    private bool m_LoadCompleteMahojinSpineData = false;   //スパインオブジェクトの魔法陣の読み込み状態
    /// <summary>
    /// One entry per rarity passed to Init, at the same index, flipped to true by that rarity's
    /// load callback.
    /// </summary>
    private List<bool> m_LoadCompleteGachaTornadoList = new List<bool>();   //スパインオブジェクトガチャ竜巻の読み込み状態
    private bool m_LoadCompleteScatterCherryBlossom = false;    //桜の舞吹き散らし

    /// <summary>
    /// Spine animation name that MahojinKeepAnim loops once the color-change animation completes.
    /// </summary>
    private string m_MahojinChangeColorComplete;    //色変え終わったあと行う命令

    /// <summary>
    /// Pending camera requests: a public ...Rq method sets one, and Update fires the matching
    /// Animator trigger on the next frame and clears it.
    /// </summary>
    private bool m_OpenRq = false;
    private bool m_SummonZoomInRq = false;
    private bool m_SummonZoomInDoubleRq = false;
    private bool m_SummonZoomOutRq = false;
    private bool m_SummonZoomOutDoubleRq = false;

    /// <summary>
    /// FadeRq fills these and ChangeBGFadeColor consumes them; m_ChangeColorTime is the fade length
    /// in seconds, compared against the summed deltaTime.
    /// </summary>
    private bool m_FadeRq = false;
    private float m_ElapsedTime = 0.0f;

    private Color m_StartColor = Color.clear;
    private Color m_TargetColor = Color.clear;
    private float m_ChangeColorTime = 0f;

    /// <summary>
    /// Chooses the door animation names; Init sets it before any load so DoorDefaultAnim, run from
    /// the door callback, can read it.
    /// </summary>
    private RenditionFieldType m_FieldType;   //ガチャ演出のタイプ
    private SQ_GachaRenditionCtrl m_SQ_GachaRenditionCtrl;
    /// <summary>
    /// Callback for the running fade; FadeRq replaces it only when given a non-null one.
    /// </summary>
    private Action m_OnFinished;

    /// <summary>
    /// フィールドにかかるすべての読み込み終わったかどうかを取得
    /// </summary>
    /// <returns>true 終了</returns>
    public bool IsFieldLoadAlready()
    {
        // Checks the three single flags, then every tornado slot. The tree particle has no flag,
        // so readiness does not wait for it. A door or magic-circle callback that receives a null
        // prefab leaves its flag false, and this keeps returning false.
        if (!m_LoadCompleteDoorSpineData)
        {
            return false;
        }

        if (!m_LoadCompleteMahojinSpineData)
        {
            return false;
        }

        if (!m_LoadCompleteScatterCherryBlossom)
        {
            return false;
        }

        // With an empty rarity list this loop checks nothing; with rarityList {SR, UR} both slots
        // must be true.
        for (int i = 0; i < m_LoadCompleteGachaTornadoList.Count; i++)
        {
            if (!m_LoadCompleteGachaTornadoList[i])
            {
                return false;
            }
        }

        return true;
    }

    public enum ItemRarity
    {
        NR = 0,
        SR,
        UR
    }

    /// <summary>
    /// <para>Animator</para>
    /// アニメーター取得
    /// </summary>
    public Animator animator
    {
        get { return m_Animator; }
    }

    /// <summary>
    /// スキップボタン取得
    /// </summary>
    public ButtonCtrl skipButton
    {
        get { return m_SkipButton; }
    }

    public Transform fieldParent
    {
        get { return m_FieldParent; }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="fieldType">FIELDインデックス</param>
    /// <param name="rarityList">竜巻演出を読み込むレアリティ一覧</param>
    public void Init(RenditionFieldType fieldType, List<RarityType> rarityList)
    {
        // Stored first because DoorDefaultAnim, called from the door load callback, switches on
        // it.
        SetFieldType(fieldType);

        transform.localPosition = Vector3.zero;
        transform.localScale = m_DefaultScale;

        // Each load reports through a callback that may run later, which is why callers poll
        // IsFieldLoadAlready before playing effects.
        LoadDoorData();
        LoadMahojinData();
        LoadTreeParticleData(fieldType);
        LoadGachaTornado(rarityList);
        LoadGachaScatterCherryBlossom();
    }

    /// <summary>
    /// リソースから扉のスパインオブジェクトを設定する
    /// </summary>
    void LoadDoorData()
    {
        // A null prefab is ignored and leaves m_LoadCompleteDoorSpineData false. SetParent with
        // false keeps the prefab's local transform relative to m_SpineObjectParent.
        ResourceUtil.LoadGachaRenditionDoorSpineObject((GameObject spinePrefab) =>
        {
            if (spinePrefab != null)
            {
                var spineObject = Instantiate(spinePrefab);
                spineObject.transform.SetParent(m_SpineObjectParent, false);
                m_DoorEffect = spineObject.GetComponent<SkeletonAnimation>();
                m_LoadCompleteDoorSpineData = true;

                // Starts the closed-door loop at once, so the door shows it as soon as it appears.
                DoorDefaultAnim();
            }
        });
    }

    /// <summary>
    /// リソースから魔法陣のスパインオブジェクトを設定する
    /// </summary>
    void LoadMahojinData()
    {
        ResourceUtil.LoadGachaRenditionMahojinSpineObject((GameObject spinePrefab) =>
        {
            if (spinePrefab != null)
            {
                var spineObject = Instantiate(spinePrefab);
                spineObject.transform.SetParent(m_SpineObjectParent, false);
                m_MahojinEffect = spineObject.GetComponent<SkeletonAnimation>();
                m_LoadCompleteMahojinSpineData = true;

                // The circle waits in its looping stop animation until MahojinStartAnim is called.
                MahojinStopAnim();
            }
        });
    }

    /// <summary>
    /// 桜木エフェクトロード
    /// </summary>
    private void LoadTreeParticleData(RenditionFieldType fieldType)
    {
        // The instance is parented to m_FieldEffectParent but is kept in no field and tracked by
        // no flag.
        ResourceUtil.LoadGachaRenditionTreeParticle(fieldType, (GameObject particlePrefab) =>
        {
            if (particlePrefab != null)
            {
                var particleObject = Instantiate(particlePrefab);
                particleObject.transform.SetParent(m_FieldEffectParent, false);
            }
        });
    }

    /// <summary>
    /// ガチャ竜巻のロード
    /// </summary>
    private void LoadGachaTornado(List<RarityType> rarityList)
    {
        // Cleared first so a repeated Init does not leave stale slots for IsFieldLoadAlready to
        // check.
        m_LoadCompleteGachaTornadoList.Clear();

        for (int i = 0; i < rarityList.Count; i++)
        {
            // The slot is added before the load starts, so the callback can write its index even
            // if it runs immediately.
            m_LoadCompleteGachaTornadoList.Add(false);
            LoadSelectGachaTornado(rarityList[i], i);
        }
    }

    private void LoadSelectGachaTornado(RarityType rarity, int index)
    {
        // index is a parameter, so each callback marks its own slot in any completion order;
        // rarityList {R, SR} fills slot 0 from the R load and slot 1 from the SR load.
        ResourceUtil.LoadGachaTornado(rarity, (GameObject particlePrefab) =>
        {
            var particleObject = Instantiate(particlePrefab);
            // Without a false argument, SetParent keeps the world position, unlike the Spine
            // objects above.
            particleObject.transform.SetParent(m_FieldEffectParent);

            var particleSystem = particleObject.GetComponent<ParticleSystem>();

            // NON, N and R share the NR slot, so if the list holds more than one of them, the
            // callback that runs last is the one kept. A rarity outside these cases gets no slot
            // but still marks its index loaded.
            switch (rarity)
            {
                case RarityType.NON:
                case RarityType.N:
                case RarityType.R:
                    m_TornadoEffect_NR = particleSystem;
                    break;
                case RarityType.SR:
                    m_TornadoEffect_SR = particleSystem;
                    break;
                case RarityType.UR:
                    m_TornadoEffect_UR = particleSystem;
                    break;
            }

            m_LoadCompleteGachaTornadoList[index] = true;
        });
    }

    /// <summary>
    /// 桜吹きだまし
    /// </summary>
    private void LoadGachaScatterCherryBlossom()
    {
        ResourceUtil.LoadGachaScatterCherryBlossom((GameObject particlePrefab) =>
        {
            var particleObject = Instantiate(particlePrefab);
            particleObject.transform.SetParent(m_FieldEffectParent);

            // Stored for PlaySakuraEffect and StopSakuraEffect, then flagged for
            // IsFieldLoadAlready.
            m_SakuraEffect = particleObject.GetComponent<ParticleSystem>();
            m_LoadCompleteScatterCherryBlossom = true;
        });
    }

    /// <summary>
    /// フィールドタイプを設定
    /// </summary>
    /// <param name="fieldType"></param>
    public void SetFieldType(RenditionFieldType fieldType)
    {
        m_FieldType = fieldType;
    }

    /// <summary>
    /// オブジェクトをすべて削除する
    /// </summary>
    public void AllDestroyGameObjectAndCtrl()
    {
        //スプライトの解放
        AllSpriteRelease();

        //魔法陣の削除
        Destroy(m_MahojinEffect.gameObject);
        // Fields are nulled after Destroy, so later animation calls stop at their null checks even
        // though the load flags stay true.
        m_MahojinEffect = null;

        //扉の削除
        Destroy(m_DoorEffect.gameObject);
        m_DoorEffect = null;

        //NR竜巻の削除
        if (m_TornadoEffect_NR != null)
        {
            // The renderer's material reference is cleared before its object is destroyed; the
            // same is done for each tornado slot that was loaded.
            var renderer = m_TornadoEffect_NR.GetComponent<ParticleSystemRenderer>();
            renderer.material = null;
            renderer = null;

            Destroy(m_TornadoEffect_NR.gameObject);
            m_TornadoEffect_NR = null;
        }

        //SR竜巻の削除
        if (m_TornadoEffect_SR != null)
        {
            var renderer = m_TornadoEffect_SR.GetComponent<ParticleSystemRenderer>();
            renderer.material = null;
            renderer = null;

            Destroy(m_TornadoEffect_SR.gameObject);
            m_TornadoEffect_SR = null;
        }

        //UR竜巻の削除
        if (m_TornadoEffect_UR != null)
        {
            var renderer = m_TornadoEffect_UR.GetComponent<ParticleSystemRenderer>();
            renderer.material = null;
            renderer = null;

            Destroy(m_TornadoEffect_UR.gameObject);
            m_TornadoEffect_UR = null;
        }

        //すべてのエフェクトからマテリアルを削除する
        for (int i = 0; i < m_AllEffect.Length; i++)
        {
            // Entries are nulled after their material is cleared, so a second call skips them; the
            // array keeps its length.
            if (m_AllEffect[i] != null)
            {
                m_AllEffect[i].material = null;
                m_AllEffect[i] = null;
            }
        }
    }

    /// <summary>
    /// 全てのスプライトを解放する
    /// </summary>
    private void AllSpriteRelease()
    {
        // Releases the sprite held by the fade Image through MemUtil.
        MemUtil.SafeReleaseSprite(m_Fade);
    }

    #region 扉のアニメーション

    /// <summary>
    /// 扉 閉じているアニメーション
    /// </summary>
    public void DoorDefaultAnim()
    {
        // The two guards make the call a silent no-op before the door has loaded and after it has
        // been destroyed.
        if (!m_LoadCompleteDoorSpineData)
        {
            return;
        }

        if (m_DoorEffect == null || m_DoorEffect.state == null)
        {
            return;
        }

        // Loops on track 0; a field type with no case leaves the current animation playing.
        switch (m_FieldType)
        {
            case RenditionFieldType.COPPER:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_COPPER_DEFAULT, true);
                break;
            case RenditionFieldType.GOLD:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_GOLD_DEFAULT, true);
                break;
            case RenditionFieldType.EVENT:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_EVENT_DEFAULT, true);
                break;
        }
    }

    /// <summary>
    /// 扉 開放アニメーション
    /// </summary>
    public void DoorOpenAnim()
    {
        if (!m_LoadCompleteDoorSpineData)
        {
            return;
        }

        if (m_DoorEffect == null || m_DoorEffect.state == null)
        {
            return;
        }

        switch (m_FieldType)
        {
            case RenditionFieldType.COPPER:
                // Plays once (loop false) on track 0 and replaces the closed loop.
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_COPPER, false);
                break;
            case RenditionFieldType.GOLD:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_GOLD, false);
                break;
            case RenditionFieldType.EVENT:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_EVENT, false);
                break;
        }
    }

    /// <summary>
    /// 扉 確定演出アニメーション
    /// </summary>
    public void DoorCertintyAnim()
    {
        if (!m_LoadCompleteDoorSpineData)
        {
            return;
        }

        if (m_DoorEffect == null || m_DoorEffect.state == null)
        {
            return;
        }

        // Same field-type mapping as DoorOpenAnim, using the certainty animations.
        switch (m_FieldType)
        {
            case RenditionFieldType.COPPER:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_COPPER_CERTAINTY, false);
                break;
            case RenditionFieldType.GOLD:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_GOLD_CERTAINTY, false);
                break;
            case RenditionFieldType.EVENT:
                m_DoorEffect.state.SetAnimation(0, DOOR_OPEN_EVENT_CERTAINTY, false);
                break;
        }
    }

    #endregion 扉のアニメーション

    #region 魔方陣のアニメーション

    /// <summary>
    /// 魔方陣 止めておくアニメーション
    /// </summary>
    public void MahojinStopAnim()
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // Loops on track 0; unlike the start and default variants, it leaves the component's loop
        // flag unchanged.
        m_MahojinEffect.state.SetAnimation(0, MAHOJIN_STOP, true);
    }

    /// <summary>
    /// 魔方陣 開始アニメーション
    /// </summary>
    public void MahojinStartAnim()
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // The component's loop flag is set to false to match the single play requested on the
        // track.
        m_MahojinEffect.loop = false;
        m_MahojinEffect.state.SetAnimation(0, MAHOJIN_START, false);
    }

    /// <summary>
    /// 魔方陣 デフォルトアニメーション
    /// </summary>
    public void MahojinDefaultAnim()
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // Besides restoring the idle loop, this stops every loaded tornado. Stop without
        // deactivation lets particles already emitted play out, unlike StopTornadoEffect.
        m_MahojinEffect.loop = true;
        m_MahojinEffect.state.SetAnimation(0, MAHOJIN_DEFAULT, true);

        if (m_TornadoEffect_NR != null)
        {
            m_TornadoEffect_NR.Stop();
        }

        if (m_TornadoEffect_SR != null)
        {
            m_TornadoEffect_SR.Stop();
        }

        if (m_TornadoEffect_UR != null)
        {
            m_TornadoEffect_UR.Stop();
        }
    }

    /// <summary>
    /// 魔方陣 色変え専用アニメーション
    /// </summary>
    public void MahojinChangeColorAnim(string anim, string complete)
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // Stored for MahojinKeepAnim, which runs when this animation completes.
        m_MahojinChangeColorComplete = complete;

        m_MahojinEffect.loop = false;
        m_MahojinEffect.state.SetAnimation(0, anim, false);
        // Both handlers are removed before one is added, so only MahojinKeepAnim stays subscribed
        // and repeated calls do not stack it. Example: calling (a, b) then (c, d) leaves one
        // handler, which loops d after c ends.
        m_MahojinEffect.state.Complete -= MahojinKeepAnim;
        m_MahojinEffect.state.Complete -= MahojinDefaultAnim;
        m_MahojinEffect.state.Complete += MahojinKeepAnim;
    }

    /// <summary>
    /// 魔方陣 アニメーションキープに変える
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="loopCount"></param>
    private void MahojinKeepAnim(Spine.AnimationState state, int trackIndex, int loopcount)
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        m_MahojinEffect.loop = true;
        // Loops whatever name the latest MahojinChangeColorAnim stored.
        m_MahojinEffect.state.SetAnimation(0, m_MahojinChangeColorComplete, true);
    }

    /// <summary>
    /// 魔方陣 戻るアニメーション
    /// </summary>
    public void MahojinBackAnim(string anim)
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        m_MahojinEffect.loop = false;
        m_MahojinEffect.state.SetAnimation(0, anim, false);
        // Same handler swap as MahojinChangeColorAnim, but the handler kept returns the circle to
        // MAHOJIN_DEFAULT when anim completes.
        m_MahojinEffect.state.Complete -= MahojinKeepAnim;
        m_MahojinEffect.state.Complete -= MahojinDefaultAnim;
        m_MahojinEffect.state.Complete += MahojinDefaultAnim;
    }

    /// <summary>
    /// 魔方陣 アニメーション終了後にデフォルトアニメーションに戻す用
    /// </summary>
    /// <param name="state"></param>
    /// <param name="trackIndex"></param>
    /// <param name="loopCount"></param>
    private void MahojinDefaultAnim(Spine.AnimationState state, int trackIndex, int loopcount)
    {
        if (!m_LoadCompleteMahojinSpineData)
        {
            return;
        }

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // This overload matches the Complete delegate signature. It only restores the idle loop
        // and, unlike the public overload, leaves the tornado particles running.
        m_MahojinEffect.loop = true;
        m_MahojinEffect.state.SetAnimation(0, MAHOJIN_DEFAULT, true);
    }

    #endregion 魔方陣のアニメーション

    #region 竜巻エフェクト

    /// <summary>
    /// 竜巻エフェクト開始
    /// </summary>
    ///<param name="rarity">演出を見せるレアリティ</param>
    public void PlayTornadoEffect(RarityType rarity)
    {
        // NON, N and R use the NR particle and sound. If the needed instance is missing, the
        // method returns before any sound plays; other rarities do nothing.
        switch (rarity)
        {
            case RarityType.NON:
            case RarityType.N:
            case RarityType.R:

                if (m_TornadoEffect_NR == null)
                {
                    return;
                }

                // The object is activated before Play because StopTornadoEffect and SetSkip
                // deactivate it.
                m_TornadoEffect_NR.gameObject.SetActive(true);
                m_TornadoEffect_NR.Play();
                SA.m_SoundManagerCtrl.PlaySE(se_GachaTornadoNR, 1, 1);

                break;

            case RarityType.SR:

                if (m_TornadoEffect_SR == null)
                {
                    return;
                }

                m_TornadoEffect_SR.gameObject.SetActive(true);
                m_TornadoEffect_SR.Play();
                SA.m_SoundManagerCtrl.PlaySE(se_GachaTornadoSR, 1, 1);

                break;

            case RarityType.UR:

                if (m_TornadoEffect_UR == null)
                {
                    return;
                }

                m_TornadoEffect_UR.gameObject.SetActive(true);
                m_TornadoEffect_UR.Play();
                SA.m_SoundManagerCtrl.PlaySE(se_GachaTornadoUR, 1, 1);

                break;
        }
    }

    /// <summary>
    /// 竜巻エフェクト終了
    /// </summary>
    public void StopTornadoEffect()
    {
        // Stops and then deactivates, so emitted particles vanish at once; slots that never loaded
        // are skipped.
        if (m_TornadoEffect_NR != null)
        {
            m_TornadoEffect_NR.Stop();
            m_TornadoEffect_NR.gameObject.SetActive(false);
        }

        if (m_TornadoEffect_SR != null)
        {
            m_TornadoEffect_SR.Stop();
            m_TornadoEffect_SR.gameObject.SetActive(false);
        }

        if (m_TornadoEffect_UR != null)
        {
            m_TornadoEffect_UR.Stop();
            m_TornadoEffect_UR.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 桜の舞のパーティクルを再生
    /// </summary>
    public void PlaySakuraEffect()
    {
        // Null until the blossom load callback has run; until then the call does nothing.
        if (m_SakuraEffect == null)
        {
            return;
        }

        m_SakuraEffect.gameObject.SetActive(true);
        m_SakuraEffect.Play();
    }

    /// <summary>
    /// 桜の舞のパーティクルを停止
    /// </summary>
    public void StopSakuraEffect()
    {
        if (m_SakuraEffect == null)
        {
            return;
        }

        // Same stop-then-deactivate order as StopTornadoEffect.
        m_SakuraEffect.Stop();
        m_SakuraEffect.gameObject.SetActive(false);
    }
    #endregion 竜巻エフェクト

    #region フェード

    /// <summary>
    /// フェード要求
    /// </summary>
    /// <param name="isFadeOut"></param>
    /// <param name="fadeSpeed"></param>
    /// <param name="onFinished"></param>
    /// <param name="isBlackColor"></param>
    public void FadeRq(bool isFadeOut, float fadeSpeed, Action onFinished = null, bool isBlackColor = false)
    {
        // Reactivates the overlay, which SetSkip turns off.
        if (!m_Fade.gameObject.activeSelf)
        {
            m_Fade.gameObject.SetActive(true);
        }

        // The black option overrides isFadeOut. It swaps the RGB to black at the current alpha, so
        // the fade runs from the present opacity to opaque black; a white overlay at alpha 0.4
        // becomes black at 0.4 and lerps to black at 1.
        if (isBlackColor)
        {
            m_Fade.color = new Color(0f, 0f, 0f, m_Fade.color.a);
            m_TargetColor = Color.black;
        }
        else if (isFadeOut)
        {
            // Targets CLEAR_WHITE, white with zero alpha, so only the alpha falls. From opaque
            // white with fadeSpeed 0.5, the color at 0.25 s is (1,1,1,0.5), whereas lerping to
            // Color.clear would also darken it.
            m_TargetColor = CLEAR_WHITE;
        }
        else
        {
            // Fading in targets opaque white.
            m_TargetColor = Color.white;
        }

        // A null onFinished keeps any callback left from an earlier request, and that callback
        // then runs when this fade ends.
        if (onFinished != null)
        {
            m_OnFinished = onFinished;
        }

        // Starting from the current color lets a new request take over mid-fade without a jump.
        m_StartColor = m_Fade.color;

        m_ChangeColorTime = fadeSpeed;
        m_ElapsedTime = 0.0f;
        m_FadeRq = true;
    }

    /// <summary>
    /// 背景のフェードの色を変える
    /// </summary>
    private void ChangeBGFadeColor()
    {
        // Example: fadeSpeed 0.5 at 0.1 s per frame gives t = 0.2, 0.4, 0.6, 0.8. On the fifth
        // frame the elapsed time reaches 0.5 and the color snaps to the target. With a duration of
        // zero or less the color snaps to the target on the first frame.
        if (m_FadeRq)
        {
            m_ElapsedTime += Time.deltaTime;
            Color afterChangeColor;

            if (m_ElapsedTime < m_ChangeColorTime)
            {
                float t = m_ElapsedTime / m_ChangeColorTime;
                afterChangeColor = Color.Lerp(m_StartColor, m_TargetColor, t);
            }
            else
            {
                afterChangeColor = m_TargetColor;
                m_FadeRq = false;
                m_Fade.color = afterChangeColor;

                if (m_OnFinished != null)
                {
                    // The callback runs once, on the frame the fade completes, after the final
                    // color is assigned.
                    Action onFinished = m_OnFinished;
                    // The field is cleared before the call, so the callback can start a new FadeRq
                    // with its own callback without that callback being wiped afterwards.
                    m_OnFinished = null;
                    onFinished();
                }
                // Returning here keeps the line below from overwriting any color the callback set,
                // such as the black swap in a new FadeRq.
                return;
            }

            m_Fade.color = afterChangeColor;
        }
    }

    #endregion フェード

    #region スキップ

    /// <summary>
    /// スキップ設定
    /// </summary>
    public void SetSkip()
    {
        // Hides the overlay three ways: transparent color, Image disabled and object inactive.
        m_Fade.color = Color.clear;
        m_Fade.enabled = false;
        m_Fade.gameObject.SetActive(false);

        // The tornado objects are only deactivated, without Stop, which also hides their
        // particles.
        if (m_TornadoEffect_NR != null)
        {
            m_TornadoEffect_NR.gameObject.SetActive(false);
        }

        if (m_TornadoEffect_SR != null)
        {
            m_TornadoEffect_SR.gameObject.SetActive(false);
        }

        if (m_TornadoEffect_UR != null)
        {
            m_TornadoEffect_UR.gameObject.SetActive(false);
        }

        // Animator.Play jumps straight to the state without a trigger, so IsSummonZoomOut can
        // report it once the Animator updates. Pending request flags are not cleared, so a request
        // queued earlier still fires its trigger in the next Update.
        m_Animator.Play("SummonZoomOutLoop");

        if (m_MahojinEffect == null || m_MahojinEffect.state == null)
        {
            return;
        }

        // Unlike the public MahojinDefaultAnim, this only sets the idle track. It does not change
        // the loop flag, stop particles or remove a Complete handler.
        m_MahojinEffect.state.SetAnimation(0, MAHOJIN_DEFAULT, true);
    }

    #endregion スキップ

    #region カメラアニメーション系

    /// <summary>
    /// フレーム毎の処理
    /// </summary>
    private void Update()
    {
        // Requests are handled in a fixed order, and each flag is cleared right after its trigger
        // is set, so each request fires once. OpenRq leaves the Double flags set, so Open and a
        // Double zoom queued in the same frame both fire.
        if (m_OpenRq)
        {
            Open();
            m_OpenRq = false;
        }
        if (m_SummonZoomInRq)
        {
            SummonZoomIn();
            m_SummonZoomInRq = false;
        }
        if (m_SummonZoomInDoubleRq)
        {
            SummonZoomInDouble();
            m_SummonZoomInDoubleRq = false;
        }
        if (m_SummonZoomOutRq)
        {
            SummonZoomOut();
            m_SummonZoomOutRq = false;
        }
        if (m_SummonZoomOutDoubleRq)
        {
            SummonZoomOutDouble();
            m_SummonZoomOutDoubleRq = false;
        }
        // The fade advances only while a request is active; ChangeBGFadeColor also checks the flag
        // itself.
        if (m_FadeRq)
        {
            ChangeBGFadeColor();
        }
    }

    /// <summary>
    /// Openリクエスト
    /// </summary>
    public void OpenRq()
    {
        m_OpenRq = true;
        m_SummonZoomInRq = false;
        m_SummonZoomOutRq = false;
    }

    public bool IsOpen()
    {
        // During a transition the current state is still the source state, so this stays false
        // until layer 0 has settled in OpenLoop.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("OpenLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Openのアニメーションセット
    /// </summary>
    void Open()
    {
        // A trigger stays set until a transition consumes it, so this only queues the move; IsOpen
        // reports when it has arrived.
        m_Animator.SetTrigger("Open");
    }

    /// <summary>
    /// ズームインリクエスト
    /// </summary>
    public void SummonZoomInRq()
    {
        // Clearing the other flags leaves only the latest camera request pending for the next
        // Update.
        m_OpenRq = false;
        m_SummonZoomInRq = true;
        m_SummonZoomInDoubleRq = false;
        m_SummonZoomOutRq = false;
        m_SummonZoomOutDoubleRq = false;
    }

    /// <summary>
    /// ズームインリクエスト（Double表示)
    /// </summary>
    public void SummonZoomInDoubleRq()
    {
        m_OpenRq = false;
        m_SummonZoomInRq = false;
        m_SummonZoomInDoubleRq = true;
        m_SummonZoomOutRq = false;
        m_SummonZoomOutDoubleRq = false;
    }

    public bool IsSummonZoomIn()
    {
        // Same settle check as IsOpen, for SummonZoomInLoop.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("SummonZoomInLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ズームインアニメーションセット
    /// </summary>
    void SummonZoomIn()
    {
        m_Animator.SetTrigger("SummonZoomIn");
    }

    /// <summary>
    /// ズームインアニメーションセット（Double表示)
    /// </summary>
    void SummonZoomInDouble()
    {
        m_Animator.SetTrigger("SummonZoomInDouble");
    }

    /// <summary>
    /// ズームアウトリクエスト
    /// </summary>
    public void SummonZoomOutRq()
    {
        // Same exclusive pattern as SummonZoomInRq.
        m_OpenRq = false;
        m_SummonZoomInRq = false;
        m_SummonZoomInDoubleRq = false;
        m_SummonZoomOutRq = true;
        m_SummonZoomOutDoubleRq = false;
    }

    /// <summary>
    /// ズームアウトリクエスト（Double表示)
    /// </summary>
    public void SummonZoomOutDoubleRq()
    {
        m_OpenRq = false;
        m_SummonZoomInRq = false;
        m_SummonZoomInDoubleRq = false;
        m_SummonZoomOutRq = false;
        m_SummonZoomOutDoubleRq = true;
    }

    public bool IsSummonZoomOut()
    {
        // SummonZoomOutLoop is also the state SetSkip jumps to, so this check passes after a skip
        // as well as after a normal zoom-out.
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("SummonZoomOutLoop"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// ズームアウトアニメーションセット
    /// </summary>
    void SummonZoomOut()
    {
        m_Animator.SetTrigger("SummonZoomOut");
    }

    /// <summary>
    /// ズームアウトアニメーションセット（Double表示)
    /// </summary>
    void SummonZoomOutDouble()
    {
        // Fired from Update on the frame after SummonZoomOutDoubleRq.
        m_Animator.SetTrigger("SummonZoomOutDouble");
    }

    #endregion カメラアニメーション系
}
