/*
 * Shows one gacha prize at a time: a character as an animated mini character, or an accessory,
 * item or coin as an icon, each with a rarity icon, a name plate tinted by rarity and a get sound.
 * A caller invokes one of the Make overloads, then polls IsShowItemComplete, which the overload
 * clears and which becomes true only when the asynchronous mini character or icon load calls back.
 * To remove the prize, PrizeFadeOutRq raises three fade flags (mini character, prize image, name),
 * and Update advances each one independently every frame. IsPrizeFadeOut turns true once all three
 * flags have cleared. PrizeNameFadeInRq and PrizeNameFadeOutRq share one set of interpolation
 * fields, so a new name fade request replaces any name fade in progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガシャ景品レンダリング用
/// </summary>
public class GachaRenditionPrizeCtrl : MonoBehaviour
{
    /// <summary>
    /// Reused by every character Make call: its chara_id is overwritten, its master data is
    /// reloaded, and the same instance is handed to MakeMiniChara.
    /// </summary>
    private CharaVO m_CharaVO = new CharaVO();

    // ミニキャラ表示箇所
    [SerializeField]
    [Header("ミニキャラ表示箇所")]
    private Transform m_MiniCharaRoot;

    // 景品画像
    [SerializeField]
    [Header("景品画像")]
    private SpriteRenderer m_PrizeImage;

    // 景品レアリティ
    [SerializeField]
    [Header("景品レアリティ")]
    private SpriteRenderer m_PrizeRarityImage;

    // 景品名テキスト
    [SerializeField]
    [Header("景品名テキスト")]
    private Text m_PrizeNameText;

    // 景品名下地画像
    [SerializeField]
    [Header("景品名下地画像")]
    private Image m_PrizeNameBaseImage;

    // 景品名表示切り替え用の親ゲームオブジェクト
    [SerializeField]
    [Header("景品名表示切り替え用親ゲームオブジェクトのCanvasGroup")]
    private CanvasGroup m_PrizeNameParentCanvasGroup;

    [SerializeField]
    [Header("レアリティアイコン")]
    private Sprite[] m_RaritySprites = new Sprite[4]; // 0:N 1:R 2:SR 3:UR

    [SerializeField]
    [Header("空白画像")]
    private Sprite m_SpacerSprite;

    [SerializeField]
    [Header("その他画像")]
    private Image[] m_AllImages;

    /// <summary>
    /// Holds the pooled mini character while it is shown. It is handed back to MiniCharaManagerCtrl
    /// when its fade-out reaches zero alpha or in OnDestroy, and it stays null for accessory, item
    /// and coin prizes.
    /// </summary>
    private GameObject m_SpineGameObject; //!< 生成したスピンを表示
    /// <summary>
    /// Drives the mini character's color fade: Init binds it to the spawned object, and
    /// FadeOutPrizeMiniChara advances it with UpdateManual.
    /// </summary>
    private BattleEventObjectColor m_BattleEventObjectColor = new BattleEventObjectColor();

    private const float MINI_CHARA_SIZE = 1.0f;     //!< ミニキャラスケール
    private BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// All three fades use this as a duration in seconds, not as a rate, so each fade takes 0.4
    /// seconds.
    /// </summary>
    private const float FADE_SPEED = 0.4f;  //!< フェードする速度

    /// <summary>
    /// Seconds left in the prize image fade; PrizeFadeOutRq resets it to FADE_SPEED and
    /// FadeOutPrizeImage counts it down.
    /// </summary>
    private float m_CurrentRemainTime = 0.0f;
    /// <summary>
    /// Kept so the asynchronous icon callbacks can read the rarity and name of the prize whose load
    /// they complete.
    /// </summary>
    private accessory_mast_VO m_AccessoryMast;
    private item_mast_VO m_ItemMast;
    /// <summary>
    /// Set by the coin Make before its icon loads and read by LoadCompleteCoinCallback.
    /// </summary>
    private string m_CoinName; // 通貨名
    /// <summary>
    /// Prize quantity; any value above 1 switches GetPrizeName to the multi-item format.
    /// </summary>
    private int m_RewardCount = 0; // 個数
    /// <summary>
    /// This field and the next three hold the name fade's duration, elapsed time, start alpha and
    /// target alpha; the two name fade request methods set all four together.
    /// </summary>
    private float m_ChangeColorTime = 0.5f;
    private float m_ElapsedTime = 0f;
    private float m_StartValue;
    private float m_TargetValue;
    private bool m_IsShowItemComplete;
    private static readonly Color32 RARITY_BASE_N_COLOR = new Color32(78, 78, 78, 255);
    private static readonly Color32 RARITY_BASE_R_COLOR = new Color32(212, 107, 79, 255);
    private static readonly Color32 RARITY_BASE_SR_COLOR = new Color32(166, 165, 165, 255);
    private static readonly Color32 RARITY_BASE_UR_COLOR = new Color32(196, 152, 78, 255);
    /// <summary>
    /// Format template loaded once in Awake and used by GetPrizeName when more than one prize is
    /// awarded.
    /// </summary>
    private string m_ManyPrizeName = string.Empty;
    /// <summary>
    /// A fade request sets each of these flags and the matching fade method clears it when done;
    /// Update runs only the fades whose flag is set.
    /// </summary>
    private bool m_MiniCharaFadeOutRq = false;
    private bool m_PrizeImageFadeOutRq = false;
    private bool m_PrizeNameFadeRq = false;

    /// <summary>
    /// 表示が完了
    /// </summary>
    public bool IsShowItemComplete
    {
        get
        {
            return m_IsShowItemComplete;
        }
        set
        {
            m_IsShowItemComplete = value;
        }
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    private void Awake()
    {
        // The name plate and rarity icon stay hidden until a Make call shows them.
        m_PrizeNameParentCanvasGroup.alpha = 0.0f;
        m_PrizeRarityImage.gameObject.SetActive(false);
        this.m_ManyPrizeName = text_mast_Proxy.Get_string("GACHA_RESULT_MANY_ITEM_NAME");
    }

    /// <summary>
    /// オブジェクト破棄の際、呼び出し
    /// </summary>
    void OnDestroy()
    {
        // The object belongs to the mini character pool, so it is handed back rather than
        // destroyed. The Instance check skips the return when no manager exists.
        if (this.m_SpineGameObject != null)
        {
            if (MiniCharaManagerCtrl.Instance != null)
            {
                MiniCharaManagerCtrl.Instance.Return(this.m_SpineGameObject);
            }
            this.m_SpineGameObject = null;
        }
    }

    /// <summary>
    /// すべてのオブジェクトとコントローラーを破棄
    /// </summary>
    public void AllDestroyGameObjectAndCtrl()
    {
        // Only sprites are released here. The prize and rarity renderers' game objects are
        // destroyed, and the other image references are cleared.
        AllSpriteRelease();
    }

    /// <summary>
    /// すべてのスプライトを解放
    /// </summary>
    private void AllSpriteRelease()
    {
        SafeReleaseSprite(m_PrizeImage);
        SafeReleaseSprite(m_PrizeRarityImage);
        MemUtil.SafeReleaseSprite(m_RaritySprites);
        MemUtil.SafeReleaseSprite(m_SpacerSprite);

        // Each entry's sprite is cleared and its slot set to null, so every entry must be non-null
        // when this runs.
        for (int i = 0; i < m_AllImages.Length; i++)
        {
            m_AllImages[i].sprite = null;
            m_AllImages[i] = null;
        }
    }

    /// <summary>
    /// スプライトを安全に解放
    /// </summary>
    /// <param name="spriteRenderer"></param>
    private void SafeReleaseSprite(SpriteRenderer spriteRenderer)
    {
        spriteRenderer.sprite = null;
        spriteRenderer.sprite = null;
        // Destroys the renderer's whole game object, not just the component.
        UnityEngine.Object.Destroy(spriteRenderer.gameObject);
        spriteRenderer = null;
    }

    /// <summary>
    /// 構築
    /// </summary>
    public void Make(chara_mast_VO charaMast, bool isNew)
    {
        // A null master returns without touching the display or IsShowItemComplete.
        if (charaMast == null)
        {
            return;
        }

        IsShowItemComplete = false;
        m_BaseDebug.Log("表示：キャラ / " + charaMast.chara_name + " ID：" + charaMast.chara_id);
        m_CharaVO.chara_id = charaMast.chara_id;
        // The displayed name comes from the master loaded here by chara_id, not from charaMast
        // itself.
        m_CharaVO.GetClientMaster();

        m_PrizeNameText.text = m_CharaVO.m_chara_mast_VO.chara_name;

        m_PrizeRarityImage.color = Color.white;
        // For a character prize, the mini character load callback sets the completion flag, not
        // this method.
        MakeMiniChara(m_CharaVO);

        m_PrizeNameParentCanvasGroup.alpha = 1.0f;
        // The rarity sprite is set right away because characters have no icon callback to set it.
        m_PrizeRarityImage.sprite = GetRaritySprite((RarityType)charaMast.rarity);
        m_PrizeRarityImage.gameObject.SetActive(true);
        m_PrizeNameBaseImage.color = GetRarityColor((RarityType)charaMast.rarity);

        // 新規獲得でないとき、ここでSEを鳴らす
        if (!isNew)
        {
            SelectPlayGetSE((RarityType)charaMast.rarity);
        }
    }

    /// <summary>
    /// 構築
    /// </summary>
    public void Make(accessory_mast_VO accessoryMast, int? count)
    {
        // A null master returns early with nothing changed.
        if (accessoryMast == null)
        {
            return;
        }

        this.m_AccessoryMast = accessoryMast;
        IsShowItemComplete = false;
        // A null count counts as one prize.
        SetRewardCount(count);
        m_BaseDebug.LogFormat("表示：アクセサリー / NAME：{0} / ID：{1} / COUNT：{2}", accessoryMast.accessory_name, accessoryMast.accessory_id, m_RewardCount);

        // LoadCompleteAccessoryCallback fills in the icon, rarity sprite and name. The lines below
        // run before it, so the plate is shown and tinted before its text is replaced.
        ResourceUtil.LoadAccessoryIconSprite(this.m_AccessoryMast.accessory_id, LoadCompleteAccessoryCallback, true);

        // Restores full opacity, since an earlier fade-out may have left both images transparent.
        m_PrizeImage.color = Color.white;
        m_PrizeRarityImage.color = Color.white;

        m_PrizeNameParentCanvasGroup.alpha = 1.0f;
        m_PrizeRarityImage.gameObject.SetActive(true);
        m_PrizeNameBaseImage.color = GetRarityColor((RarityType)accessoryMast.rarity);

        // ガチャ専用のSEを再生する
        SelectPlayGetSE((RarityType)accessoryMast.rarity);
    }

    /// <summary>
    /// 構築
    /// </summary>
    public void Make(item_mast_VO itemMast, int? count)
    {
        if (itemMast == null)
        {
            return;
        }

        this.m_ItemMast = itemMast;
        IsShowItemComplete = false;
        SetRewardCount(count);
        m_BaseDebug.LogFormat("表示：アイテム / NAME：{0} / ID：{1} / COUNT：{2}", m_ItemMast.name, m_ItemMast.item_id, m_RewardCount);

        // Loads the item icon by id; LoadCompleteItemCallback fills in the icon, rarity sprite and
        // name.
        ResourceUtil.LoadItemIconSprite(itemMast.item_id, LoadCompleteItemCallback, string.Empty, true);

        m_PrizeImage.color = Color.white;
        m_PrizeRarityImage.color = Color.white;

        m_PrizeNameParentCanvasGroup.alpha = 1.0f;
        m_PrizeRarityImage.gameObject.SetActive(true);
        m_PrizeNameBaseImage.color = GetRarityColor((RarityType)itemMast.rarity);

        // ガチャ専用のSEを再生する
        SelectPlayGetSE((RarityType)itemMast.rarity);
    }

    /// <summary>
    /// 構築
    /// </summary>
    /// <param name="coinType"></param>
    /// <param name="coin"></param>
    public void Make(RewardType coinType, int? coin)
    {
        // Only the three coin reward types are accepted. Any other type, or a null amount, logs an
        // error and returns with the display unchanged.
        if (coinType != RewardType.COPPER_COIN && coinType != RewardType.SILVER_COIN && coinType != RewardType.GOLD_COIN)
        {
            m_BaseDebug.LogErrorFormat("通貨ではありません {0}", coinType);
            return;
        }

        if (coin == null)
        {
            m_BaseDebug.LogErrorFormat("通貨がnullです {0}", coinType);
            return;
        }

        SetRewardCount(coin);

        string s_CoinPath = string.Empty;
        // Each coin type picks its icon path and localized name; the check above guarantees that
        // one case matches.
        switch (coinType)
        {
            case RewardType.COPPER_COIN:
                s_CoinPath = OutGameConst.copper_coin;
                m_CoinName = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");
                break;

            case RewardType.SILVER_COIN:
                s_CoinPath = OutGameConst.silver_coin;
                m_CoinName = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
                break;

            case RewardType.GOLD_COIN:
                s_CoinPath = OutGameConst.gold_coin;
                m_CoinName = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
                break;
        }

        m_RewardCount = coin.GetValueOrDefault();
        m_IsShowItemComplete = false;
        m_BaseDebug.LogFormat("表示：コイン / {0} 個数：{1}", m_CoinName, m_RewardCount);

        // The coin icon is loaded through the item icon loader, using the path chosen above.
        ResourceUtil.LoadItemIconSprite(s_CoinPath, LoadCompleteCoinCallback, string.Empty, true);

        m_PrizeImage.color = Color.white;
        m_PrizeRarityImage.color = Color.white;

        m_PrizeNameParentCanvasGroup.alpha = 1.0f;
        m_PrizeRarityImage.gameObject.SetActive(true);
        // Coins have no rarity: RarityType.NON falls to GetRarityColor's default, so the plate is
        // white, and LoadCompleteCoinCallback clears the rarity sprite.
        m_PrizeNameBaseImage.color = GetRarityColor(RarityType.NON);

        // ガチャ専用のSEを再生する
        SelectPlayGetSE(RarityType.NON);
    }

    /// <summary>
    /// 個数を設定
    /// </summary>
    /// <param name="count"></param>
    private void SetRewardCount(int? count)
    {
        // A missing count means a single prize (null gives 1). Otherwise the value is used as is,
        // including 0 or negative values.
        if (count != null)
        {
            m_RewardCount = count.GetValueOrDefault();
        }
        else
        {
            m_RewardCount = 1;
        }
    }

    /// <summary>
    /// プライズの名前を取得
    /// </summary>
    /// <param name="rewardName"></param>
    /// <returns></returns>
    private string GetPrizeName(string rewardName)
    {
        // Example: count 3 with name X returns string.Format(template, X, "3"). Counts of 1 or
        // less return the bare name.
        if (m_RewardCount > 1)
        {
            return string.Format(this.m_ManyPrizeName, rewardName, this.m_RewardCount.ToString());
        }
        else
        {
            return rewardName;
        }
    }

    /// <summary>
    /// レアに対してSE選択
    /// </summary>
    private void SelectPlayGetSE(RarityType rarity)
    {
        // NON, N and R share one sound, and SR and UR each have their own; any other value plays
        // nothing.
        switch (rarity)
        {
            case RarityType.NON:
            case RarityType.N:
            case RarityType.R:
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_GachaNR);
                break;

            case RarityType.SR:
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_GachaSR);
                break;

            case RarityType.UR:
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_GachaUR);
                break;
        }
    }

    /// <summary>
    /// レアリティの色を返す
    /// </summary>
    /// <param name="rarity"></param>
    /// <returns></returns>
    private Color32 GetRarityColor(RarityType rarity)
    {
        // NON and any value without a case get white.
        switch (rarity)
        {
            case RarityType.N: return RARITY_BASE_N_COLOR;
            case RarityType.R: return RARITY_BASE_R_COLOR;
            case RarityType.SR: return RARITY_BASE_SR_COLOR;
            case RarityType.UR: return RARITY_BASE_UR_COLOR;
            default: return Color.white; //!< 来ないはず
        }
    }

    /// <summary>
    /// レアリティのスプライトを返す
    /// </summary>
    private Sprite GetRaritySprite(RarityType rarity)
    {
        // Indexes follow m_RaritySprites' layout. NON and any other value return null, which
        // leaves no rarity icon.
        switch (rarity)
        {
            case RarityType.N: return m_RaritySprites[0];
            case RarityType.R: return m_RaritySprites[1];
            case RarityType.SR: return m_RaritySprites[2];
            case RarityType.UR: return m_RaritySprites[3];
            default: return null;
        }
    }

    /// <summary>
    /// ミニキャラを構築し生成
    /// </summary>
    /// <param name="vo"></param>
    public void MakeMiniChara(CharaVO vo)
    {
        // Cleared here too, so a caller that uses MakeMiniChara directly also waits for the load.
        this.m_IsShowItemComplete = false;

        // The delegate runs when loading finishes, possibly frames later; until then
        // m_SpineGameObject keeps its previous value.
        ResourceUtil.LoadMiniCharaLight(vo, delegate(GameObject miniChara)
        {
            // ミニキャラ読み込み完了
            Vector3 dispOffset = Vector3.zero;
            dispOffset.y = OutGameUtility.GetMiniCharaOffsetY(vo.chara_id, MINI_CHARA_SIZE);

            this.m_SpineGameObject = miniChara;
            // After parenting and reset, the scale and a per-character Y offset sized by
            // MINI_CHARA_SIZE are applied. SetParent with worldPositionStays false keeps those
            // local values.
            this.m_SpineGameObject.transform.SetParentAndReset(this.m_MiniCharaRoot);
            this.m_SpineGameObject.transform.localScale = new Vector3(MINI_CHARA_SIZE, MINI_CHARA_SIZE, MINI_CHARA_SIZE);
            this.m_SpineGameObject.transform.localPosition = dispOffset;
            this.m_SpineGameObject.transform.SetParent(this.m_MiniCharaRoot, false);
            this.m_SpineGameObject.layer = LayerMask.NameToLayer("BattleChar");
            MeshRenderer render = this.m_SpineGameObject.GetComponent<MeshRenderer>();
            if (render != null)
            {
                // Zバッファを気にしないようにするための処置
                render.sortingOrder = 0;
            }
            // Expects a SkeletonAnimation on the loaded object and loops the "stand" animation on
            // track 0.
            this.m_SpineGameObject.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            // Binds the color fader to this object so that PrizeFadeOutRq can fade it later.
            this.m_BattleEventObjectColor.Init(this.m_SpineGameObject);

            this.m_IsShowItemComplete = true;
        }
        );
    }

    /// <summary>
    /// アクセサリーアイコンの読み込み完了コールバック
    /// </summary>
    /// <param name="sprite"></param>
    private void LoadCompleteAccessoryCallback(Sprite sprite)
    {
        // A null sprite leaves IsShowItemComplete false, so a caller polling it keeps waiting.
        if (sprite != null)
        {
            m_PrizeImage.sprite = sprite;
            m_PrizeRarityImage.sprite = GetRaritySprite((RarityType)m_AccessoryMast.rarity);
            m_PrizeNameText.text = GetPrizeName(m_AccessoryMast.accessory_name);
            m_IsShowItemComplete = true;
        }
    }

    /// <summary>
    /// アイテムアイコンの読み込み完了コールバック
    /// </summary>
    /// <param name="sprite"></param>
    private void LoadCompleteItemCallback(Sprite sprite)
    {
        if (sprite != null)
        {
            m_PrizeImage.sprite = sprite;
            m_PrizeRarityImage.sprite = GetRaritySprite((RarityType)m_ItemMast.rarity);
            m_PrizeNameText.text = GetPrizeName(m_ItemMast.name);
            m_IsShowItemComplete = true;
        }
    }

    /// <summary>
    /// コインアイコンの読み込み完了コールバック
    /// </summary>
    /// <param name="sprite"></param>
    private void LoadCompleteCoinCallback(Sprite sprite)
    {
        if (sprite != null)
        {
            m_PrizeImage.sprite = sprite;
            // Coins show no rarity icon.
            m_PrizeRarityImage.sprite = null;
            m_PrizeNameText.text = GetPrizeName(m_CoinName);
            m_IsShowItemComplete = true;
        }
    }

    /// <summary>
    /// 消え始めリクエスト
    /// </summary>
    public void PrizeFadeOutRq()
    {
        // The mini character flag is set even when nothing was spawned; FadeOutPrizeMiniChara then
        // clears it on the next Update.
        this.m_MiniCharaFadeOutRq = true;
        if (this.m_SpineGameObject != null)
        {
            // Starts the mini character's color change toward fully transparent over FADE_SPEED
            // seconds.
            this.m_BattleEventObjectColor.ColorToUpdate((Color.clear), FADE_SPEED, 1.0f);
        }
        m_CurrentRemainTime = FADE_SPEED;

        this.m_PrizeImageFadeOutRq = true;

        PrizeNameFadeOutRq();
    }

    public bool IsPrizeFadeOut()
    {
        // Returns true only after Update has cleared all three fade flags.
        if (m_MiniCharaFadeOutRq)
        {
            return false;
        }
        if (m_PrizeImageFadeOutRq)
        {
            return false;
        }
        if (m_PrizeNameFadeRq)
        {
            return false;
        }
        return true;
    }

    public void PrizeNameFadeOutRq()
    {
        m_TargetValue = 0.0f;
        // Starting from the current alpha lets a fade-out take over from a half-finished fade-in
        // without a jump.
        m_StartValue = m_PrizeNameParentCanvasGroup.alpha;
        m_ChangeColorTime = FADE_SPEED;
        m_ElapsedTime = 0.0f;
        m_PrizeNameFadeRq = true;
    }

    /// <summary>
    /// 出てくるのリクエスト
    /// </summary>
    public void PrizeNameFadeInRq()
    {
        m_TargetValue = 1.0f;
        m_StartValue = m_PrizeNameParentCanvasGroup.alpha;
        m_ChangeColorTime = FADE_SPEED;
        m_ElapsedTime = 0.0f;
        m_PrizeNameFadeRq = true;
    }

    /// <summary>
    /// 景品ミニキャラ消え始め
    /// </summary>
    private void FadeOutPrizeMiniChara()
    {
        if (this.m_SpineGameObject != null)
        {
            // Advances the color by this frame's time. Once alpha reaches 0, the object goes back
            // to the pool and the flag clears.
            this.m_BattleEventObjectColor.UpdateManual(Time.deltaTime);
            if (m_BattleEventObjectColor.Current.a <= 0.0f)
            {
                MiniCharaManagerCtrl.Instance.Return(this.m_SpineGameObject);
                this.m_SpineGameObject = null;
                this.m_MiniCharaFadeOutRq = false;
            }
        }
        else
        {
            // Prizes with no mini character finish this fade immediately.
            this.m_MiniCharaFadeOutRq = false;
        }
    }

    /// <summary>
    /// 景品消え始め
    /// </summary>
    private void FadeOutPrizeImage()
    {
        // Linear fade where alpha is the remaining time divided by 0.4. For example, 0.1 s after
        // the request 0.3 s remain, so alpha is 0.75. The rarity image copies this color, so both
        // images fade together.
        m_CurrentRemainTime -= Time.deltaTime;
        float rate = m_CurrentRemainTime / FADE_SPEED;

        Color color = m_PrizeImage.color;
        color.a = rate;
        m_PrizeImage.color = color;
        m_PrizeRarityImage.color = color;

        // At zero alpha both sprites are swapped for the spacer, so nothing old shows when a Make
        // call restores opacity.
        if (color.a <= 0)
        {
            m_PrizeImageFadeOutRq = false;
            m_PrizeImage.sprite = m_SpacerSprite;
            m_PrizeRarityImage.sprite = m_SpacerSprite;
        }
    }

    public bool IsPrizeNameFadeOut()
    {
        // Reads alpha directly, so it is also true after Awake or SetSkip without any fade.
        return m_PrizeNameParentCanvasGroup.alpha <= 0.0f;
    }

    /// <summary>
    /// 景品名切り替え
    /// </summary>
    private void FadePrizeName()
    {
        // Trace of a fade-out from 1: at 0.1 s elapsed, t is 0.25 and alpha 0.75. Once elapsed
        // reaches 0.4, alpha is set exactly to the target and the flag clears.
        if (m_ElapsedTime < m_ChangeColorTime)
        {
            m_ElapsedTime += Time.deltaTime;
            if (m_ElapsedTime < m_ChangeColorTime)
            {
                float time = m_ElapsedTime / m_ChangeColorTime;
                float clampedTime = Mathf.Clamp01(time);
                float charge = m_StartValue + (m_TargetValue - m_StartValue) * clampedTime;
                m_PrizeNameParentCanvasGroup.alpha = charge;
            }
            else
            {
                m_PrizeNameParentCanvasGroup.alpha = m_TargetValue;
                m_PrizeNameFadeRq = false;
            }
        }
    }

    public bool IsPrizeNameFadeIn()
    {
        // Also true right after any Make, which sets alpha to 1 directly.
        return m_PrizeNameParentCanvasGroup.alpha >= 1.0f;
    }

    /// <summary>
    /// スキップの際呼び出す
    /// </summary>
    public void SetSkip()
    {
        // Hides everything at once without touching the fade flags. The mini character root is
        // deactivated, not returned, and nothing in this class reactivates it.
        m_PrizeImage.sprite = m_SpacerSprite;
        m_PrizeRarityImage.sprite = m_SpacerSprite;
        m_PrizeNameParentCanvasGroup.alpha = 0.0f;
        m_MiniCharaRoot.gameObject.SetActive(false);
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // The three fades run independently in the same frame; each touches different objects, so
        // their order does not matter.
        if (m_MiniCharaFadeOutRq)
        {
            FadeOutPrizeMiniChara();
        }
        if (m_PrizeImageFadeOutRq)
        {
            FadeOutPrizeImage();
        }

        if (m_PrizeNameFadeRq)
        {
            FadePrizeName();
        }
    }
}
