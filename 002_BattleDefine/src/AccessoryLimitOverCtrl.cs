/*
 * Shows the limit-over screen for one accessory: a fresh copy of the accessory prefab, its name,
 * level, maximum level, experience bar and a row of limit-over slot icons. Make must be called
 * first, because UpdateData and the icon and bar helpers read the AccessoryVO it stores.
 * UpdateData previews how a list of material accessories would raise the limit-over count and
 * maximum level, without writing to the VO. OpenRq and CloseRq queue the FrameIn and FrameOut
 * triggers, which Update fires once the animator rests in the opposite loop state. Update also
 * clears the making flag once the prefab has loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * アクセサリーの上限解放画面
 * アクセサリーを素材としてアップデートしてアクセサリーを上限解放する
 */
public class AccessoryLimitOverCtrl : MonoBehaviour
{
    //----- params -----

    [SerializeField]
    private GameObject m_AccessoryRoot = null;      // 現在装備Prefab生成先

    [SerializeField]
    public GameObject m_AccessoryPrefab = null;     // 現在装備Prefab

    [SerializeField]
    Text m_NameText = null;       // アクセサリー名表示

    [SerializeField]
    private Text m_Lv = null;           // レベル

    [SerializeField]
    private Text m_LvMax = null;        // 最大レベル

    [SerializeField]
    private Text m_Slash = null;        // スラッシュ

    [SerializeField]
    private Image m_ExpBarMask = null;  // 経験値ゲージマスク

    [SerializeField]
    private Text m_ExpNumber = null;    // 経験値数値表示

    [SerializeField]
    private Image m_LvMaxIcon = null;   // レベルカンストアイコン

    [SerializeField]
    private Color m_NormalTextColor;      // 通常のテキスト色（経験値達成・上限解放更新がない）

    [SerializeField]
    private Color m_GainTextColor;          // 獲得のテキスト色（経験値達成や上限解放がアップデートによって得られる）

    /// <summary>
    /// One icon per possible limit-over slot; icons past the accessory's max_limit_over are hidden.
    /// </summary>
    [SerializeField]
    private Image[] m_LimitOverIcons = null;        // 上限解放アイコン

    /// <summary>
    /// Indexed by slot state in UpdateLimitOverIcon, so it needs at least three sprites: 0 for a
    /// slot not reached, 1 for a slot already opened, and 2 for a slot the materials would open.
    /// </summary>
    [SerializeField]
    private Sprite[] m_LimitOverIconSprites = null; //上限解放アイコン画像

    // リストのサイズ調整用
    [SerializeField]
    private RectTransform m_LeftSideBlock = null;


    //----- field -----
    private Animator m_Animator = null;                 // アニメーター
    private bool m_OpenRq = false;                      // オープンリクエストフラグ
    private bool m_CloseRq = false;                     // クローズリクエストフラグ
    /// <summary>
    /// Set by Make and cleared by Update once the accessory prefab reports that loading is
    /// complete; IsMakingContent returns it.
    /// </summary>
    private bool m_IsMakingContents = false;            // アクセサリー生成中か

    private AccessoryVO m_AccessoryVO = null;


    //----- property -----
    public AccessoryCtrl m_AccessoryCtrl { get; private set; }  // アクセサリー要素（装備中の方）

    /// <summary>
    /// 全部オブジェクトとそのスクリプトを破棄する
    /// </summary>
    public void AllDestroyGameObjectAndCtrl()
    {
        // Only the accessory instance is destroyed here; the serialized root and texts stay.
        if (m_AccessoryCtrl != null)
        {
            Destroy(m_AccessoryCtrl.gameObject);
            m_AccessoryCtrl = null;
        }
    }

    /// <summary>
    /// 破棄時のメモリ処理
    /// </summary>
    private void OnDestroy()
    {
        // The accessory instance is destroyed first. Each serialized reference is then passed to
        // MemUtil by ref, and the VO and prefab references are set to null.
        AllDestroyGameObjectAndCtrl();

        // 解放
        MemUtil.SafeDestroyGameObject(ref m_AccessoryRoot);
        MemUtil.SafeDestroy(ref m_Lv);
        MemUtil.SafeDestroy(ref m_LvMax);
        MemUtil.SafeDestroy(ref m_Slash);
        MemUtil.SafeDestroyImage(ref m_ExpBarMask);
        MemUtil.SafeDestroy(ref m_ExpNumber);
        MemUtil.SafeDestroyImage(ref m_LvMaxIcon);

        for (int i = 0; i < m_LimitOverIcons.Length; i++)
        {
            MemUtil.SafeDestroyImage(ref m_LimitOverIcons[i]);
        }
        MemUtil.SafeReleaseSprite(ref m_LimitOverIconSprites);

        // null代入
        m_AccessoryVO = null;
        m_AccessoryPrefab = null;
    }

    /// <summary>
    /// アセットの解放
    /// </summary>
    void ReleaseAssets()
    {
    }


    /// <summary>
    /// 初期に1度だけ呼ばれる処理
    /// </summary>
    void Awake()
    {
        m_Animator = GetComponent<Animator>();

        // The slash text is set once here; Make does not change it.
        m_Slash.text = text_mast_Proxy.Get_string("ACCESSORY_SLASH");
    }

    /// <summary>
    /// 毎フレーム呼ばれる処理
    /// </summary>
    void Update()
    {
        // Open and close requests wait until the animator has settled in the opposite loop state,
        // so a request made during an animation is not lost.
        if (m_OpenRq == true && IsClose() == true)
        {
            Open();
            m_OpenRq = false;
        }

        if (m_CloseRq == true && IsOpen() == true)
        {
            Close();
            m_CloseRq = false;
        }

        // コンテンツ作成中なら
        if (m_IsMakingContents == true)
        {
            //アイコン生成が終わっているか
            if (m_AccessoryCtrl.IsLoadCompleted() == false)
            {
                return;
            }

            m_IsMakingContents = false;
        }
    }

    //----------------------------------
    // オープン
    //----------------------------------
    /**
     * オープンリクエスト
     */
    public void OpenRq()
    {
        // The object is activated first so that Update runs; a pending close request is cancelled.
        gameObject.SetActive(true);
        m_OpenRq = true;
        m_CloseRq = false;
    }

    /**
     * オープンアニメーションが終了しているか
     */
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        // オープンアニメーションが終了したら
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// コンテンツ完成しているか
    /// </summary>
    public bool IsMakingContent()
    {
        return m_IsMakingContents;
    }

    /**
     * オープンする
     */
    public void Open()
    {
        m_Animator.SetTrigger("FrameIn");
    }

    //----------------------------------
    // クローズ
    //----------------------------------
    /**
     * クローズリクエスト
     */
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;
    }

    /**
     * クローズアニメーションが終了しているか
     */
    public bool IsClose()
    {
        if (this.gameObject.activeSelf == false)
        {
            return true;
        }

        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }

        // クローズアニメーションが終了したら
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }

    /**
     * クローズする
     */
    public void Close()
    {
        m_Animator.SetTrigger("FrameOut");
    }


    //----------------------------------
    // リスト作成
    //----------------------------------
    /**
     * 作成する
     */
    public void Make(AccessoryVO a_AccessoryVO)
    {
        m_AccessoryVO = a_AccessoryVO;

        // 現在装備アクセサリー コンテンツ作成
        if (m_AccessoryCtrl != null)
        {
            Destroy(m_AccessoryCtrl.gameObject);
            m_AccessoryCtrl = null;
        }
        // The copy is parented without keeping its world position and made display-only. Its
        // under-window, frame shadow and sort rule are hidden, and long-press input is turned off.
        var accessoryPrefab = Instantiate(m_AccessoryPrefab);
        accessoryPrefab.transform.SetParent(m_AccessoryRoot.transform, false);
        m_AccessoryCtrl = accessoryPrefab.GetComponent<AccessoryCtrl>();
        m_AccessoryCtrl.Make(a_AccessoryVO, true);
        m_AccessoryCtrl.SetActiveUnderWindow(false);
        m_AccessoryCtrl.SetActiveIconFrameShadow(false);
        m_AccessoryCtrl.DispSortRule(false);
        var LongPressCtrl = accessoryPrefab.GetComponent<LongPressButtonCtrl>();
        LongPressCtrl.SetInteractive(false);
        m_NameText.text = a_AccessoryVO.m_accessory_mast_VO.accessory_name;
        m_Lv.text = m_AccessoryVO.level.ToString();
        m_LvMax.text = m_AccessoryVO.max_level.ToString();
        m_LvMax.color = m_NormalTextColor;

        // Passing 0 shows only the current limit-over state; the max level keeps the normal colour
        // until UpdateData previews materials.
        UpdateLimitOverIcon(0);
        UpdateExpBar();

        m_IsMakingContents = true;
    }

    /// <summary>
    /// データを更新する
    /// </summary>
    public bool UpdateData(List<AccessoryData> a_LimitOver_Material)
    {
        // Each material counts as one limit-over step, so the preview adds the material count to
        // the current limit_over.
        uint materialNum = (uint)a_LimitOver_Material.Count;
        uint afterLimitOverNum = m_AccessoryVO.limit_over + materialNum;

        // 上限解放アイコン更新
        UpdateLimitOverIcon(materialNum);

        // アップデート後の最大レベルを表示
        uint a_upLvMax = m_AccessoryVO.m_accessory_mast_VO.lv_default + (m_AccessoryVO.m_accessory_mast_VO.lv_per_maxlimit * afterLimitOverNum);
        m_LvMax.text = a_upLvMax.ToString();
        // カラーの設定
        if (m_AccessoryVO.max_level < a_upLvMax)
        {
            // 最大レベルが更新される場合、テキストカラーは獲得
            m_LvMax.color = m_GainTextColor;
        }
        else
        {
            // 変わらない場合の色は通常色
            m_LvMax.color = m_NormalTextColor;
        }

        // True when the materials reach or pass max_limit_over; for example, limit_over 3 plus 2
        // materials against a maximum of 5 gives true.
        if (afterLimitOverNum >= m_AccessoryVO.max_limit_over)
        {
            return true;
        }

        return false;
    }

    private void UpdateLimitOverIcon(uint upNum)
    {
        uint a_nowLimitOver = m_AccessoryVO.limit_over;
        uint upLimitOver = a_nowLimitOver + upNum;
        int maxLimitOver = m_AccessoryVO.max_limit_over;
        for (int i = 0; i < m_LimitOverIcons.Length; i++)
        {
            // Slots are numbered from 1. With limit_over 1, one material, max_limit_over 3 and
            // four icons, slot 1 uses sprite 1, slot 2 uses sprite 2, slot 3 uses sprite 0 and
            // slot 4 is hidden.
            int slotNum = i + 1;
            if (slotNum > maxLimitOver)
            {
                m_LimitOverIcons[i].gameObject.SetActive(false);
            }
            else
            {
                m_LimitOverIcons[i].gameObject.SetActive(true);

                // スロット担当のPrefabのスプライトステータスの決定
                int iconState = 0;

                if (slotNum > upLimitOver)
                {
                    iconState = 0;

                }
                else if (slotNum > a_nowLimitOver)
                {
                    iconState = 2;
                }
                else
                {
                    iconState = 1; //現在の上限解放スロット番号の表示
                }
                m_LimitOverIcons[i].sprite = m_LimitOverIconSprites[iconState];

            }
        }
    }

    // 経験値ゲージ
    private void UpdateExpBar()
    {
        float rate = 0f;
        long totalExpApplyLvLimitFromCurrentLv = 0;
        long maxExpApplyLvLimitFromCurrentLv = 0;

        // GetExpBarParam fills the fill rate and the current and required experience through its
        // ref arguments.
        AccessoryUtil.GetExpBarParam(m_AccessoryVO, ref rate, ref totalExpApplyLvLimitFromCurrentLv, ref maxExpApplyLvLimitFromCurrentLv);
        // At or above max_level the bar is drawn full and the number is replaced by the max-level
        // icon, whatever rate was returned.
        if (m_AccessoryVO.level >= m_AccessoryVO.max_level)
        {
            // 最大まで上げているときはゲージを最大に
            m_ExpBarMask.fillAmount = 1;
            // テキスト非表示
            m_ExpNumber.gameObject.SetActive(false);
            // アイコン表示
            m_LvMaxIcon.gameObject.SetActive(true);
        }
        else
        {
            m_ExpBarMask.fillAmount = rate;
            // Shown as current/required, for example "120/300".
            m_ExpNumber.text = (totalExpApplyLvLimitFromCurrentLv).ToString() + "/" + (maxExpApplyLvLimitFromCurrentLv).ToString();
            m_ExpNumber.gameObject.SetActive(true);
            m_LvMaxIcon.gameObject.SetActive(false);
        }
    }
}
