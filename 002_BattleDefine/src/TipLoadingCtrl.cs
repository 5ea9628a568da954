/*
 * Controls a loading overlay made of a tip text, particle effects, an optional center character,
 * and a separate co-op layer that lists other players. Awake stores the instance in SA and hides
 * the object. Each open variant chooses the normal or co-op layer, optionally sets a tip, enables
 * the particle objects and requests the canvas group fade-in. CloseRq disables the particles and
 * requests the fade-out, and IsOpen and IsClose report the fade state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// チップローディングの制御
/// </summary>
public class TipLoadingCtrl : MonoBehaviour
{
    //=====================================================
    // SerializeField
    //=====================================================

    [SerializeField]
    CanvasGroupTweenAlpha m_CanvasGroupAlpha = null;

    /// <summary>
    /// Tip説明制御
    /// </summary>
    [SerializeField]
    private TipDescriptionCtrl m_TipDescriptionCtrl = null;


    /// <summary>
    /// ローディング画面中央のキャラ
    /// </summary>
    [SerializeField]
    private GameObject m_LoadingChara = null;

    /// <summary>
    /// チップリストから一個ランダムで流れてくるパーティクル
    /// </summary>
    [SerializeField]
    private ParticleSystem[] m_Particles = null;



    //Coop用
    //--------------------------------------------------------------
    [Space(3)][Header("以下Coop用")]
    [SerializeField] private GameObject m_LayerTwo;
    /// <summary>
    /// Shown instead of m_LayerTwo when a co-op battle opens the screen; SetActiveLayer keeps
    /// exactly one of the two active.
    /// </summary>
    [SerializeField] private GameObject m_LayerCoopOnly;
    /// <summary>
    /// Tip text for the co-op layer, filled by OpenRqCoopBattle instead of m_TipDescriptionCtrl.
    /// </summary>
    [SerializeField] private TipDescriptionCtrl m_CoopTipDescriptionCtrl;
    [SerializeField] private Transform m_UILoadingParent;
    public Transform UILoadingParent
    {
        get { return m_UILoadingParent; }
    }
    /// <summary>
    /// Needs at least two entries, because OpenRqCoopBattle addresses indices 0 and 1 directly.
    /// </summary>
    [SerializeField] private List<CoopPlayerViewLoadingCtrl> m_CoopPlayerViewList;
    //--------------------------------------------------------------

    //IphoneXの上と下の黒帯フレームのサイズ
    //--------------------------------------------------------------
    [Space(5)]
    [Header("IPhoneX対応用")]
    [SerializeField] private RectTransform m_BackgroundLayer;
    [SerializeField] private RectTransform m_CoopUpBlockRectTransform;
    [SerializeField] private RectTransform m_CoopDownBlockRectTransform;
    //--------------------------------------------------------------

    //=====================================================
    // Method
    //=====================================================

    /// <summary>
    /// アウェイク
    /// </summary>
    private void Awake()
    {
        // Stores this instance in SA.m_TipLoadingCtrl, then deactivates the object so the overlay
        // starts hidden until an open call.
        SA.m_TipLoadingCtrl = this;
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// パーティクル実行
    /// </summary>
    private void PlayParticles()
    {
        // Particles are started and stopped by toggling their game objects; null entries in the
        // array are skipped.
        for (int i = 0; i < m_Particles.Length; i++)
        {
            if (m_Particles[i] == null)
            {
                continue;
            }
            m_Particles[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// パーティクル停止
    /// </summary>
    private void StopParticles()
    {
        for (int i = 0; i < m_Particles.Length; i++)
        {
            if (m_Particles[i] == null)
            {
                continue;
            }
            m_Particles[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// レイヤー選択
    /// </summary>
    /// <param name="isCoop"></param>
    private void SetActiveLayer(bool isCoop)
    {
        m_LayerTwo.SetActive(!isCoop);
        m_LayerCoopOnly.SetActive(isCoop);
    }

    /// <summary>
    /// バトル用にパーティクルの設定をする
    /// </summary>
    public void SetParticlesForBattle()
    {
        // Does nothing unless the battle controller and its UI parent both exist.
        if (SQ_BattleCtrl.Instance == null)
        {
            return;
        }
        if (SQ_BattleCtrl.Instance.UIParent == null)
        {
            return;
        }

        //Scaleを取り除いた重力で設定する
        float scale = SQ_BattleCtrl.Instance.UIParent.lossyScale.y;
        //Particleを設定する
        for (int i = 0; i < m_Particles.Length; i++)
        {
            if (m_Particles[i] == null)
            {
                continue;
            }
            // Divides the UI parent's world y scale by the current gravity modifier. Example: with
            // a scale of 0.5 and a modifier of 2, the result is 0.25; a second call gives 0.5 /
            // 0.25 = 2, so repeated calls alternate between the two values.
            m_Particles[i].gravityModifier = scale / m_Particles[i].gravityModifier;
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void OpenRq(bool isShowLoading = true)
    {
        // The tip is chosen at random: Random.Range with int arguments excludes the upper bound,
        // so the index runs from 0 to count-1. When no tips exist, the tip text from the previous
        // open remains.
        SetActiveLayer(false);

        // TIPSが存在する場合
        if (internal_loading_tips_Proxy.IsExist())
        {
            // TIPSの数
            int count = internal_loading_tips_Proxy.GetCount();

            // ランダムな整数
            int index = UnityEngine.Random.Range(0, count);

            // vo
            var vo = internal_loading_tips_Proxy.GetByIndex(index);

            // 初期化
            m_TipDescriptionCtrl.Init(vo);
        }
        PlayParticles();
        m_CanvasGroupAlpha.OpenRq();
        // Passing false for isShowLoading hides the center character, while the particles and the
        // fade still run.
        m_LoadingChara.SetActive(isShowLoading);
    }

    /// <summary>
    /// チュートリアル用：TipsIDを指定(ランダムでは無い)
    /// </summary>
    /// <param name="tips_id"></param>
    public void SetTipsIdForTutorial(uint tips_id)
    {
        // TIPSが存在する場合
        if (internal_loading_tips_Proxy.IsExist())
        {
            //指定のtipsidを持ってくる
            var vo = internal_loading_tips_Proxy.GetByTipsId(tips_id);
            // 初期化
            m_TipDescriptionCtrl.Init(vo);
        }
    }

    /// <summary>
    /// Tipsの設定を行わない
    /// LoginTopPageで合成が完了したら、その時に呼ぶ
    /// </summary>
    public void OpenRqExceptSetTips()
    {
        SetActiveLayer(false);
        PlayParticles();
        m_CanvasGroupAlpha.OpenRq();
        // Leaves the tip text as previously set, for example by SetTipsIdForTutorial, whereas
        // OpenRq() would replace it with a random tip; the center character is always shown.
        m_LoadingChara.SetActive(true); //loadingのみ表示
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void OpenRq(loading_tips_mast_VO mastVO, bool isShowLoading = true)
    {
        // Uses the given tip; null keeps whatever tip text was shown before.
        SetActiveLayer(false);
        // TIPSが存在する場合
        if (mastVO != null)
        {
            // 初期化
            m_TipDescriptionCtrl.Init(mastVO);
        }
        PlayParticles();
        m_CanvasGroupAlpha.OpenRq();
        m_LoadingChara.SetActive(isShowLoading);
    }

    public void OpenRqCoopBattle()
    {
        SetActiveLayer(true);

        //TIPSが存在する場合
        if (internal_loading_tips_Proxy.IsExist())
        {
            //TIPSの数
            int count = internal_loading_tips_Proxy.GetCount();
            //ランダムな整数
            int index = UnityEngine.Random.Range(0, count);
            //vo
            var vo = internal_loading_tips_Proxy.GetByIndex(index);
            //初期化
            m_CoopTipDescriptionCtrl.Init(vo);
        }

        // At most the first two sub players are displayed. View slots beyond the player count are
        // hidden, so no player from an earlier co-op load stays visible.
        int player_count = SVO.battle_coop_party.sub_players.Count;


        for (int i = 0; i < 2; i++)
        {
            if (player_count <= i)
            {
                m_CoopPlayerViewList[i].gameObject.SetActive(false);
            }
            else
            {
                m_CoopPlayerViewList[i].gameObject.SetActive(true);
                m_CoopPlayerViewList[i].Init(SVO.battle_coop_party.sub_players[i]);
            }
        }

        PlayParticles();
        m_CanvasGroupAlpha.OpenRq();
        // The center character is always hidden on the co-op layer.
        m_LoadingChara.SetActive(false);
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void CloseRq()
    {
        // Particles go off immediately, while the canvas group fade is only requested here; IsOpen
        // and IsClose report the state of that fade.
        StopParticles();
        m_CanvasGroupAlpha.CloseRq();
    }

    /// <summary>
    /// 開いているか
    /// </summary>
    /// <returns></returns>
    public bool IsOpen()
    {
        return m_CanvasGroupAlpha.IsOpen();
    }

    /// <summary>
    /// 閉じているか
    /// </summary>
    /// <returns></returns>
    public bool IsClose()
    {
        return m_CanvasGroupAlpha.IsClose();
    }
}
