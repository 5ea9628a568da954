/*
 * Drives the accessory enhancement presentation as a per-frame state machine. Make stores the
 * result type, the accessory and the material count, starts the icon load and sets LOAD. Update
 * then moves through asset loading, the light-ball prelude, the orbiting convergence, a white
 * flash, the success or limit-over effect, the experience gauge, the result animation and a
 * closing black fade to END. Assets load through ResourceUtil callbacks that each set a completion
 * flag, and STANDBY waits until IsLoadCompleteData sees all nine flags. Before and after values
 * come from SVO.m_AccessoryPowerUpResponseVO and SVO.m_AccessoryLimitOverResponseVO, plus the
 * pre-run level and experience given to SetPreInfo. The skip button jumps to RESULTINIT or FADEIN,
 * and callers poll IsOpen, which turns true only at END.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装備演出Ctrl
/// </summary>
public class AccessoryMovieCtrl : MonoBehaviour
{
    // 表示する結果
    public enum DispType
    {
        /// <summary>
        /// Level-up result shown with the success spine animation, held for
        /// POWER_UP_SUCCESS_WAIT_TIME before the results.
        /// </summary>
        POWER_UP_SUCCESS,       //強化成功
        /// <summary>
        /// Also a level-up result; it differs from success only in its spine animation, its sound
        /// and the longer POWER_UP_PERFECT_WAIT_TIME.
        /// </summary>
        POWER_UP_EXCELLENT, //強化大成功
        /// <summary>
        /// Plays no spine effect; shows m_LimitOverResult with the star marks prepared in Make and
        /// turns the blossom glow on in ResultInit.
        /// </summary>
        LIMIT_OVER,             //限界突破
    };

    /// <summary>
    /// Usual order in Update: LOAD, STANDBY, PRELUDE, PERFORMANCING, FLASHIN, FLASHOUT,
    /// POWERUPRESULT, POWERUPRESULT_WAIT, RESULTINIT, RESULTGAUGECHANGE for level-ups, RESULT,
    /// RESULT_WAIT, FADEIN, FADELOOP, END. The two wait phases have no case in Update and are left
    /// only by a coroutine callback or the skip button.
    /// </summary>
    private enum Phase
    {
        /// <summary>
        /// Initial value; Update does nothing here until Make sets LOAD.
        /// </summary>
        NONE, //演出なし

        // ロード中
        LOAD, //ロード中

        // 演出開始前待機
        STANDBY, //順番待ち待機

        // 演出処理
        PRELUDE, //演出前フェーズ
        PERFORMANCING, //演出中
        /// <summary>
        /// Reached after the effect or through a skip; ResultInit is retried every frame until its
        /// wait conditions hold.
        /// </summary>
        RESULTINIT,

        // 強化独自 
        FLASHIN,         //フラッシュ演出_イン
        FLASHOUT,        //フラッシュ演出_アウト
        POWERUPRESULT,   //強化演出(レベルアップか限界突破表示)
        POWERUPRESULT_WAIT, // 強化演出Wait

        // 結果フェーズ
        RESULTGAUGECHANGE, //ゲージ変化フェーズ
        RESULT, //演出の結果フェーズ
        RESULT_WAIT, // Wait

        // フェードフェーズ
        FADEIN, //フェードイン
        FADELOOP, //フェードループ

        /// <summary>
        /// Terminal phase: ExitSetting runs on every frame spent here, and IsOpen reports true.
        /// </summary>
        END, //演出終了
    }

    /// <summary>
    /// Animation names set on track 0 of the power-up spine. Delay is set by Init, after loading,
    /// after the success or perfect wait and by ExitSetting.
    /// </summary>
    private static readonly String POWER_UP_DELAY = "Delay";
    private static readonly String POWER_UP_SUCCESS = "success";
    private static readonly String POWER_UP_PERFECT = "perfect";

    /// <summary>
    /// Compared with AnimationName in the PRELUDE phase, so the magic circle animation is set again
    /// whenever it is not the current one.
    /// </summary>
    private static readonly String MAHOJIN_KEEP_NR = "mahojin_keep_NR";

    /// <summary>
    /// Each light ball gets this world rotation. The three mahojin values set the magic circle's
    /// local transform once it is instantiated.
    /// </summary>
    private static readonly Vector3 LIGHT_BALL_DEFAULT_ROTATION = new Vector3(19.958f, -90, -90);
    private static readonly Vector3 MAHOJIN_DEFAULT_POSITION = new Vector3(0f, 0f, 6.37f);
    private static readonly Vector3 MAHOJIN_DEFAULT_ROTATION = new Vector3(-90f, 0f, 0f);
    private static readonly Vector3 MAHOJIN_DEFAULT_SCALE = new Vector3(0.75f, 0.75f, 1f);

    /// <summary>
    /// Copied into RotationSpeed by Make. RotationAcceleration is then added once per PERFORMANCING
    /// frame, so the spin speeds up per frame, not per second.
    /// </summary>
    [SerializeField]
    [Header("公転初期速度")]
    private float RotationStartSpeed;
    /// <summary>
    /// Copied into BallSpeed by Make; BallAcceleration is added once per PERFORMANCING frame.
    /// </summary>
    [SerializeField]
    [Header("光玉初期速度")]
    private float BallStartSpeed;
    /// <summary>
    /// Seconds between two balls appearing in Preluding. With 10 materials and 0.15, the tenth ball
    /// appears about 1.5 s into the prelude.
    /// </summary>
    [SerializeField]
    [Header("光玉出現間隔")]
    private float IntervalTime = 0.15f;
    /// <summary>
    /// Height above the icon's local z at which balls start. Preluding lowers them at DropVector's
    /// fixed 0.5 per second, so the default drop takes about one second.
    /// </summary>
    [SerializeField]
    [Header("降下幅")]
    private float DropDistance = 0.5f;
    [SerializeField]
    [Header("公転加速度")]
    private float RotationAcceleration = 35.0f;
    /// <summary>
    /// Radius of the circle on which LoadLightBall and InitMaterialPosition lay out the balls.
    /// </summary>
    [SerializeField]
    [Header("光玉の中心までの距離")]
    private float BallRadius = 3.6f;
    [SerializeField]
    [Header("光玉加速度")]
    private float BallAcceleration = 0.6f;

    /// <summary>
    /// Instantiated field under this object; once it is non-null, LoadMovieFieldData returns
    /// without loading again.
    /// </summary>
    private GameObject m_Field = null; //フィールド

    [SerializeField]
    private GameObject m_ItemIcon = null;

    [SerializeField]
    private GameObject m_ResultImage = null;

    [SerializeField]
    private Camera m_PrivateCamera = null;
    [SerializeField]
    private GameObject m_ResultObj = null;

    [SerializeField]
    private GameObject m_LimitOverResult = null;
    /// <summary>
    /// Taken from m_LimitOverResult in Init; Resulting waits on its layer 0 state for limit-over
    /// results.
    /// </summary>
    private Animator m_LimitOverAnimator = null;

    [SerializeField]
    private GameObject m_LvUpResult = null;
    /// <summary>
    /// Taken from m_LvUpResult in Init. Resulting waits on it for level-ups, and the gauge step
    /// triggers or plays its LvUp state.
    /// </summary>
    private Animator m_LvUpAnimator = null;

    /// <summary>
    /// Parent of every light ball. Performancing spins it about its z axis, so the balls orbit
    /// while they move inward.
    /// </summary>
    [SerializeField]
    private GameObject m_RotationCenter = null;

    [SerializeField]
    private Text m_CurrentLv = null;
    /// <summary>
    /// Make and ResultInit set its fill directly, to full at max level or to the experience
    /// fraction before the run.
    /// </summary>
    [SerializeField]
    private Image m_GaugeMask = null;

    // レベル加算エフェクト
    [SerializeField]
    private GameObject LvUpTextEff = null;

    [SerializeField]
    private GameObject m_LvUpPrefab = null;
    [SerializeField]
    private Transform m_LvUpParent = null;
    [SerializeField]
    private CanvasGroup m_CherryBlossomCanvasGroup = null;

    [SerializeField]
    private ButtonCtrl m_SkipButton = null;

    [SerializeField]
    private Transform m_MovieEffectParent = null;
    [SerializeField]
    private Text m_BeforeLv = null;
    [SerializeField]
    private Text m_AfterLv = null;
    /// <summary>
    /// Star marks. When Make repaints them, index 2 supplies the empty sprite and index 3 the
    /// filled one.
    /// </summary>
    [SerializeField]
    private Image[] m_LimitOverMarks = null;

    [SerializeField]
    private ExpGaugeCtrl m_ExpGaugeCtrl = null;

    /// <summary>
    /// m_OpenRq is cleared in Update only once IsClose reports the object inactive; m_CloseRq is
    /// cleared once the phase is END.
    /// </summary>
    private Boolean m_OpenRq = false;
    private Boolean m_CloseRq = false;

    // スキップボタンタッチフラグ
    private Boolean m_IsSkip = false;
    /// <summary>
    /// Invoked by OnCloseButtonCallback only in END; assigned through SetOnCloseButtonCallback.
    /// </summary>
    private System.Action m_OnCloseButtonCallback;
    /// <summary>
    /// Set by LoadCompleteCallback and cleared by every Make, so each run waits for its own icon.
    /// </summary>
    private Boolean m_IsLoadCompleteImg = false;
    private AccessoryVO m_AccessoryVO;
    private DispType m_DispType;
    private Phase m_CurrentPhase = Phase.NONE;

    // 魔法陣演出
    private SkeletonAnimation m_MahojinSpineEffect;
    // 能力開放エフェクト
    private SkeletonAnimation m_PowerUpSpineEffect;
    // 光玉集約アニメーション
    private ParticleSystem m_ItemCenter;
    // 魔法陣回転中光玉
    private ParticleSystem m_MagicLight;
    // 回転フィールド
    private GameObject m_MagicRing;
    // 桜エフェクト
    private GameObject m_CherryBlossomEffect;

    /// <summary>
    /// Number of balls used this run. Preluding and InitMaterialPosition index m_MaterialSprite
    /// below it, so it is expected not to exceed the 50 balls LoadLightBall creates.
    /// </summary>
    private int m_MaterialsNum;
    /// <summary>
    /// Seconds since the last ball appeared in Preluding; reset when a ball appears and when the
    /// prelude ends.
    /// </summary>
    private float NowTime = 0;
    private float BallSpeed = 0;
    private float RotationSpeed = 0;

    /// <summary>
    /// Equals (0.65, 0.5, 0.5). Preluding adds it per second to a ball's scale and snaps the scale
    /// to it once x reaches 0.6.
    /// </summary>
    private Vector3 ChangeScaleVector = new Vector3(1.3f, 1f, 1f) * 0.5f;
    /// <summary>
    /// Fall per second along local z in Preluding; it does not depend on DropDistance.
    /// </summary>
    private Vector3 DropVector = Vector3.forward * 0.5f;

    /// <summary>
    /// Read by SwitchActiveBlossom every frame: true raises m_CherryBlossomCanvasGroup's alpha,
    /// false lowers it.
    /// </summary>
    private Boolean m_IsActiveBlossom = false;

    /// <summary>
    /// Handle of the most recently started delay coroutine; the skip button stops only this one.
    /// </summary>
    private Coroutine m_RunCoroutine = null;

    /// <summary>
    /// Gauge value at the last level-text change in SetCurrentLevelText; GaugeChange sets it back
    /// to 0 before each run.
    /// </summary>
    private float m_GaugePrevValue = 0.0f;

    /// <summary>
    /// Set by the spine Complete event or by a skip. ResultInit keeps level-up results in
    /// RESULTINIT until it is true.
    /// </summary>
    private Boolean m_IsPowerUpEffectComplete = false;

    private Boolean m_IsFirstOpen = true;

    // ロード完了フラグ
    private Boolean m_IsLoadMovieField = false;
    /// <summary>
    /// Each flag is set only in one loader's callback and is never cleared, so loaded assets are
    /// reused across runs.
    /// </summary>
    private Boolean m_IsLoadMahojin = false;
    private Boolean m_IsLoadTreeParticle = false;
    private Boolean m_IsLoadLightBall = false;
    private Boolean m_IsLoadPowerUp = false;
    private Boolean m_IsLoadMovieFlashEffect = false;
    private Boolean m_IsLoadMovieFieldEffect = false;
    private Boolean m_IsLoadMovieLightRingEffect = false;


    /// <summary>
    /// Pool of the 50 light-ball instances, created once and laid out again for each run.
    /// </summary>
    private List<GameObject> m_MaterialSprite = new List<GameObject>();

    //光玉のリスト
    private List<Image> m_LvUpList = new List<Image>();

    /// <summary>
    /// Seconds to wait before the success or perfect animation starts, then how long each plays
    /// before RESULTINIT.
    /// </summary>
    private const float POWER_UP_EFFECT_VIEW_WAIT_TIME = 0.7f;
    private const float POWER_UP_SUCCESS_WAIT_TIME = 1.7f;
    private const float POWER_UP_PERFECT_WAIT_TIME = 2.1f;
    private const float GAUGE_CHARGE_SPEED = 0.5f;
    private const float PARTICLE_SPEED = 1.4f;
    private const float BLOSSOM_ALPHA_SPEED = 0.03f;
    /// <summary>
    /// Seconds the result stays up after its animation ends, before the closing fade.
    /// </summary>
    private const float MOVIE_FINISH_DELAY_TIME = 3f;
    /// <summary>
    /// Duration passed to m_ExpGaugeCtrl.Run by both gauge variants.
    /// </summary>
    private const float m_GaugeTime = 2f;

    /// <summary>
    /// Experience and level before the enhancement, supplied by SetPreInfo. -1 means unset, which
    /// makes Make draw an empty gauge, and ExitSetting sets both back to -1 after every run.
    /// </summary>
    private long m_PreExp = -1;
    private int m_PreLv = -1;

    /// <summary>
    /// Destroys the ball pool and the particle and ring instances, and passes the serialized
    /// objects to the MemUtil helpers by reference. m_MaterialSprite is null afterwards, so no
    /// other method may run on this component after this.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < m_MaterialSprite.Count; i++)
        {
            if (m_MaterialSprite[i] != null)
            {
                Destroy(m_MaterialSprite[i]);
                m_MaterialSprite[i] = null;
            }
        }

        m_MaterialSprite.Clear();
        m_MaterialSprite = null;

        MemUtil.SafeDestroyGameObject(ref m_Field);
        MemUtil.SafeDestroyGameObject(ref m_ResultObj);
        MemUtil.SafeDestroyGameObject(ref m_RotationCenter);
        MemUtil.SafeDestroyGameObject(ref m_ItemIcon);
        MemUtil.SafeDestroyGameObject(ref m_ResultImage);
        MemUtil.SafeDestroyGameObject(ref m_LimitOverResult);
        MemUtil.SafeDestroyGameObject(ref m_LvUpResult);
        MemUtil.SafeDestroyGameObject(ref m_RotationCenter);
        MemUtil.SafeDestroy(ref m_CurrentLv);
        MemUtil.SafeDestroyImage(ref m_GaugeMask);
        MemUtil.SafeDestroyGameObject(ref LvUpTextEff);
        MemUtil.SafeDestroy(ref m_BeforeLv);
        MemUtil.SafeDestroy(ref m_AfterLv);

        if (m_ItemCenter != null)
        {
            Destroy(m_ItemCenter);
            m_ItemCenter = null;
        }

        if (m_MagicLight != null)
        {
            Destroy(m_MagicLight);
            m_MagicLight = null;
        }

        if (m_MagicRing != null)
        {
            Destroy(m_MagicRing);
            m_MagicRing = null;
        }

        for (int i = 0; i < m_LimitOverMarks.Length; i++)
        {
            MemUtil.SafeDestroyImage(ref m_LimitOverMarks[i]);
        }

        m_AccessoryVO = null;
        m_LvUpPrefab = null;
    }

    /// <summary>
    /// Any phase before the results marks the run as skipped and jumps to RESULTINIT. It hides the
    /// flash particle, the balls and the power-up spine, and stops the current delay coroutine so
    /// its callback cannot change the phase later. During RESULT or RESULT_WAIT it goes straight to
    /// the closing fade. Other phases ignore the button.
    /// </summary>
    private void SkipButtonCallback()
    {
        switch (m_CurrentPhase)
        {
            case Phase.PRELUDE:           //予備動作
            case Phase.PERFORMANCING:     //時分動作
            case Phase.RESULTINIT:        //初期化行動
            case Phase.FLASHIN:         //限界突破背景_イン
            case Phase.FLASHOUT:        //限界突破背景_アウト
            case Phase.POWERUPRESULT:   //限界突破タイトル表示
            case Phase.POWERUPRESULT_WAIT: //限界突破タイトル表示Wait
            case Phase.RESULTGAUGECHANGE:     // ゲージ変化
                m_IsSkip = true;
                m_CurrentPhase = Phase.RESULTINIT;

                //サウンド処理
                SA.m_SoundManagerCtrl.StopAllSE();

                // ResultInit shows nothing until IsFade is false, so this fade-out must finish
                // before the skipped results appear.
                SA.m_CommonCanvasCtrl.SetFade2DOut();
                if (m_ItemCenter != null)
                {
                    m_ItemCenter.gameObject.SetActive(false);
                }

                for (int i = 0; i < m_MaterialSprite.Count; i++)
                {
                    m_MaterialSprite[i].gameObject.SetActive(false);
                }

                if (m_PowerUpSpineEffect != null)
                {
                    m_PowerUpSpineEffect.gameObject.SetActive(false);
                }

                if (m_RunCoroutine != null)
                {
                    StopCoroutine(m_RunCoroutine);
                }
                break;

            case Phase.RESULT:               //リザルト表示
            case Phase.RESULT_WAIT:               //リザルト表示Wait
                if (m_RunCoroutine != null)
                {
                    StopCoroutine(m_RunCoroutine);
                }
                // Stopping the coroutine first keeps Resulting's 3 s wait from setting FADEIN
                // again once the fade has started.
                m_CurrentPhase = Phase.FADEIN;
                //サウンド処理
                SA.m_SoundManagerCtrl.StopAllSE();
                break;
        }
    }

    // ロード通知
    public Boolean IsLoadCompleteData()
    {
        // True only when the eight asset flags and the icon image flag are all set. STANDBY polls
        // this every frame, and Init uses it to decide whether to start the loaders.
        if (!m_IsLoadMovieField)
        {
            return false;
        }
        if (!m_IsLoadMahojin)
        {
            return false;
        }
        if (!m_IsLoadTreeParticle)
        {
            return false;
        }
        if (!m_IsLoadLightBall)
        {
            return false;
        }
        if (!m_IsLoadPowerUp)
        {
            return false;
        }
        if (!m_IsLoadMovieFlashEffect)
        {
            return false;
        }
        if (!m_IsLoadMovieFieldEffect)
        {
            return false;
        }
        if (!m_IsLoadMovieLightRingEffect)
        {
            return false;
        }
        if (!m_IsLoadCompleteImg)
        {
            return false;
        }
        return true;
    }

    private void Init()
    {
        // Runs once per run from LOAD. It stops BGM, caches both result animators, primes the
        // gauge from the response's before and after experience, shows m_PreLv as the starting
        // level, arms the skip button and returns the spine to Delay.
        SA.m_SoundManagerCtrl.StopAllBGM();

        m_LimitOverAnimator = m_LimitOverResult.GetComponent<Animator>();
        m_LvUpAnimator = m_LvUpResult.GetComponent<Animator>();

        m_ExpGaugeCtrl.SetExp(SVO.m_AccessoryPowerUpResponseVO.exp_before, SVO.m_AccessoryPowerUpResponseVO.exp_after, SVO.m_AccessoryPowerUpResponseVO.exp_table);
        Single gaugevalue = OutGameUtility.GetExpFromValue(SVO.m_AccessoryPowerUpResponseVO.exp_table, SVO.m_AccessoryPowerUpResponseVO.exp_before);
        // SetCurrentLevelText is passed in as the update callback, so the level text follows the
        // gauge as it fills.
        m_ExpGaugeCtrl.Init((float)gaugevalue, SetCurrentLevelText);

        m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL"), m_PreLv, SVO.m_AccessoryPowerUpResponseVO.max_level);

        m_IsActiveBlossom = false;
        m_LvUpAnimator.gameObject.SetActive(false);

        m_IsSkip = false;
        m_SkipButton.gameObject.SetActive(true);
        m_SkipButton.SetOnPointerClickCallback(SkipButtonCallback);

        PowerUpDelayAnim();

        // Make clears m_IsLoadCompleteImg each run, so this branch always runs; each loader
        // returns at once if its object already exists.
        if (!IsLoadCompleteData())
        {
            SetupMovieField();
        }
    }

    private void SetupMovieField()
    {
        LoadMovieFieldData();     // ガチャフィールド
        LoadMahojinData();        // 魔法陣(スパイン)
        LoadTreeParticleData();   // 桜のパーティクル
        LoadLightBall();          // ライトボール(50個の光)
        LoadPowerUpData();        // 能力開放(スパイン)
        LoadFlashEffectData();    // フラッシュエフェクト(パーティクル)
        LoadFieldEffectData();    // フィールドエフェクト(パーティクル)
        LoadLightRingData();      // ライトリング
    }

    private void LoadLightBall()
    {
        if (m_MaterialSprite.Count > 0)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMovieLightBall(delegate(GameObject spinePrefab)
            {
                if (spinePrefab != null)
                {
                    // 50 steps of 7.2 degrees cover a full circle starting at 90 degrees. Ball 0
                    // sits at (0, BallRadius), and ball 1 at 82.8 degrees.
                    float num = 7.2f;

                    for (int i = 0; i < 50; i++)
                    {
                        GameObject obj = Instantiate(spinePrefab);
                        obj.transform.SetParent(m_RotationCenter.transform, false);
                        obj.transform.eulerAngles = LIGHT_BALL_DEFAULT_ROTATION;
                        // Zero scale keeps a ball invisible until Preluding grows it.
                        obj.transform.localScale = Vector3.zero;
                        obj.transform.localPosition = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (90 - (num * i))) * BallRadius, Mathf.Sin(Mathf.Deg2Rad * (90 - (num * i))) * BallRadius, m_ItemIcon.transform.localPosition.z + DropDistance);
                        m_MaterialSprite.Add(obj);
                    }
                    // Set only for a non-null prefab. A null result leaves the flag false, and
                    // STANDBY keeps waiting.
                    m_IsLoadLightBall = true;
                }
            });
    }

    private void LoadMovieFieldData()
    {
        if (m_Field != null)
        {
            return;
        }

        ResourceUtil.LoadRenditionFieldPrefab(OutGameConst.renditionFieldPath,
            delegate(GameObject fieldPrefab)
            {
                if (fieldPrefab != null)
                {

                    m_Field = Instantiate(fieldPrefab);
                    m_Field.transform.SetParent(transform, false);
                    m_Field.transform.localScale = Vector3.one;

                    GachaField gachaField = m_Field.GetComponent<GachaField>();

                    // m_IsLoadMovieField is set only in this callback, after the field images are
                    // applied, not when the prefab arrives.
                    OutGameUtility.SetGachaFieldImg(RenditionFieldType.GOLD,
                        gachaField,
                        delegate()
                        {
                            m_IsLoadMovieField = true;
                        }
                    );
                }
            }
        );
    }

    private void LoadMahojinData()
    {
        if (m_MahojinSpineEffect != null)
        {
            return;
        }

        ResourceUtil.LoadGachaRenditionMahojinSpineObject(delegate(GameObject spinePrefab)
            {
                if (spinePrefab != null)
                {
                    GameObject mahojinSpineEffect = Instantiate(spinePrefab);
                    mahojinSpineEffect.transform.SetParent(gameObject.transform, false);
                    mahojinSpineEffect.transform.localPosition = MAHOJIN_DEFAULT_POSITION;
                    mahojinSpineEffect.transform.localEulerAngles = MAHOJIN_DEFAULT_ROTATION;
                    mahojinSpineEffect.transform.localScale = MAHOJIN_DEFAULT_SCALE;
                    m_MahojinSpineEffect = mahojinSpineEffect.GetComponent<SkeletonAnimation>();
                    m_IsLoadMahojin = true;
                }
            });
    }

    private void LoadTreeParticleData()
    {
        if (m_CherryBlossomEffect != null)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMovieSakuraParticle(delegate(GameObject particlePrefab)
            {
                if (particlePrefab != null)
                {
                    GameObject cherryBlossomEffect = Instantiate(particlePrefab);
                    cherryBlossomEffect.transform.SetParent(gameObject.transform, false);
                    m_CherryBlossomEffect = cherryBlossomEffect;
                    m_CherryBlossomEffect.SetActive(false);
                    m_IsLoadTreeParticle = true;
                }
            });
    }

    private void LoadPowerUpData()
    {
        if (m_PowerUpSpineEffect != null)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMoviePowerUp(delegate(GameObject spinePrefab)
            {
                if (spinePrefab != null)
                {
                    GameObject obj = Instantiate(spinePrefab);
                    obj.transform.SetParent(gameObject.transform, false);
                    m_PowerUpSpineEffect = obj.GetComponent<SkeletonAnimation>();
                    m_PowerUpSpineEffect.gameObject.SetActive(true);
                    // On the first run, Init's call to PowerUpDelayAnim returns early because this
                    // effect is still null, so Delay is set here once the effect exists.
                    PowerUpDelayAnim();
                    m_IsLoadPowerUp = true;
                }
            });
    }

    private void LoadFlashEffectData()
    {
        if (m_ItemCenter != null)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMovieFlashEffect(delegate(GameObject particlePrefab)
            {
                if (particlePrefab != null)
                {
                    GameObject obj = Instantiate(particlePrefab);
                    obj.transform.SetParent(m_MovieEffectParent, false);
                    m_ItemCenter = obj.GetComponent<ParticleSystem>();
                    // Non-looping, so isStopped eventually becomes true; ResultInit waits for that
                    // before showing results.
                    m_ItemCenter.loop = false;
                    m_ItemCenter.gameObject.SetActive(true);
                    m_IsLoadMovieFlashEffect = true;
                }
            });
    }

    private void LoadFieldEffectData()
    {
        if (m_MagicLight != null)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMovieFieldEffect(delegate(GameObject particlePrefab)
            {
                if (particlePrefab != null)
                {
                    GameObject obj = Instantiate(particlePrefab);
                    obj.transform.SetParent(m_MovieEffectParent, false);
                    m_MagicLight = obj.GetComponent<ParticleSystem>();

                    m_IsLoadMovieFieldEffect = true;
                }
            });
    }

    private void LoadLightRingData()
    {
        if (m_MagicRing != null)
        {
            return;
        }

        ResourceUtil.LoadAccessoryMovieLightRingEffect(delegate(GameObject particlePrefab)
            {
                if (particlePrefab != null)
                {
                    m_MagicRing = Instantiate(particlePrefab);
                    m_MagicRing.transform.SetParent(gameObject.transform, false);
                    // Stays hidden until a ball reaches the icon in Performancing.
                    m_MagicRing.SetActive(false);
                    m_IsLoadMovieLightRingEffect = true;
                }
            });
    }

    /**
     * 終了設定処理
     */
    private void ExitSetting()
    {
        // Called on every frame while the phase is END. It restores a black fade color and clears
        // the pre info, so a later Make without SetPreInfo starts from an empty gauge. It also
        // destroys the gauge level-up icons, returns the spine to Delay and hides the skip button.
        SA.m_CommonCanvasCtrl.SetFade2DColor(0f, 0f, 0f);

        m_PreExp = -1;
        m_PreLv = -1;

        DestryoLvUp();
        PowerUpDelayAnim();
        m_SkipButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Advances at most one phase step per frame. Phases without a case change only through
    /// coroutine callbacks or the skip button. The blossom fade and the open and close request
    /// checks run every frame whatever the phase.
    /// </summary>
    void Update()
    {
        // ステート処理
        switch (m_CurrentPhase)
        {
            case Phase.LOAD:              //ロード遷移
                // Init has to run before STANDBY because it starts the loads that STANDBY waits
                // for.
                Init();
                m_CurrentPhase = Phase.STANDBY;
                break;
            case Phase.STANDBY:           //演出実行待機
                // ロードが終わっていないのであれば待機
                if (!IsLoadCompleteData())
                {
                    return;
                }
                Standby();
                m_CurrentPhase = Phase.PRELUDE;
                break;
            case Phase.PRELUDE:           //予備動作
                // 魔法陣のからくり線回転
                if (!m_MagicLight.isPlaying)
                {
                    // Started again whenever it is not playing, so the field effect runs
                    // throughout the prelude.
                    m_MagicLight.Play();
                }

                // 魔法陣(小)KeepNRアニメーションを再生
                if (m_MahojinSpineEffect.AnimationName != MAHOJIN_KEEP_NR)
                {
                    MahojinKeepNRAnim();
                }

                Preluding();
                break;
            case Phase.PERFORMANCING:     //時分動作
                Performancing();
                break;
            case Phase.FLASHIN:         //限界突破背景_イン
                // Each of these takes one frame: FLASHIN fades the overlay in as white, and
                // FLASHOUT starts fading it out on the next frame.
                SA.m_CommonCanvasCtrl.SetFade2DColor(1f, 1f, 1f);
                SA.m_CommonCanvasCtrl.Fade2DIn();
                m_CurrentPhase = Phase.FLASHOUT;
                break;
            case Phase.FLASHOUT:        //限界突破背景_アウト
                SA.m_CommonCanvasCtrl.Fade2DOut();
                m_CurrentPhase = Phase.POWERUPRESULT;
                break;
            case Phase.POWERUPRESULT:   //限界突破タイトル表示
                // The phase leaves POWERUPRESULT before PowerUpResult starts its coroutine, so the
                // coroutine starts only once. For LIMIT_OVER, PowerUpResult replaces this with
                // RESULTINIT.
                m_CurrentPhase = Phase.POWERUPRESULT_WAIT;
                PowerUpResult();
                break;
            case Phase.RESULTINIT:        //初期化行動
                ResultInit();
                break;
            case Phase.RESULTGAUGECHANGE:     // ゲージ変化
                // m_IsSkip selects the instant gauge. This also covers a skip pressed while the
                // animated gauge was running, since that skip returns to RESULTINIT.
                if (!m_IsSkip)
                {
                    GaugeChange();
                }
                else
                {
                    GaugeChangeWithSkip();
                }
                break;
            case Phase.RESULT:               //リザルト表示
                Resulting();
                break;
            case Phase.FADEIN:           //終了フェードイン
                SA.m_CommonCanvasCtrl.SetFade2DColor(0f, 0f, 0f);
                SA.m_CommonCanvasCtrl.Fade2DIn();
                m_CurrentPhase = Phase.FADELOOP;
                break;
            case Phase.FADELOOP:             //演出終了待機
                // Waits for the black fade to finish before entering END.
                if (!SA.m_CommonCanvasCtrl.IsFade())
                {
                    m_CurrentPhase = Phase.END;
                }
                break;
            case Phase.END:               // 終了
                ExitSetting();
                break;
        }

        // 舞台のBlossom強制切り替え
        SwitchActiveBlossom();

        if (m_OpenRq)
        {
            if (IsClose())
            {
                m_OpenRq = false;
            }
        }

        if (m_CloseRq)
        {
            if (IsOpen())
            {
                m_CloseRq = false;
            }
        }
    }

    /**
     * 演出の遷移先が決定し、演出前に実行する関数
     */
    private void Standby()
    {
        // 初回処理はコルーチンが動かないので別途処理
        if (m_IsFirstOpen)
        {
            // Runs once, after loading completes. It plays the magic circle animation on the first
            // run only, shows the blossom particles, lays out the balls and starts the rotation
            // sound.
            m_IsFirstOpen = false;
            MahojinKeepNRAnim();
        }
        // 魔法陣付近に桜のパーティクルを配置
        m_CherryBlossomEffect.SetActive(true);
        // 光玉初期位置の配置
        InitMaterialPosition();

        // サウンド処理
        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_SPHERE_ROTATION);
        
    }

    /**
     * 光玉の演出前処理をしている
     */
    private void Preluding()
    {
        // count1 counts active balls that have reached the icon's depth, and count2 counts active
        // balls. The phase becomes PERFORMANCING once count1 reaches m_MaterialsNum, so every ball
        // must have appeared and landed; with m_MaterialsNum of 0, that happens on the first call.
        int count1 = 0;
        int count2 = 0;
        for (int i = 0; i < m_MaterialsNum; i++)
        {
            if (!m_MaterialSprite[i].activeInHierarchy)
            {
                continue;
            }

            // Balls turn to face m_PrivateCamera every frame.
            m_MaterialSprite[i].transform.LookAt(m_PrivateCamera.transform);
            ++count2;

            // 光玉を大きくして中心に降下させる処理
            m_MaterialSprite[i].transform.localScale += ChangeScaleVector * Time.smoothDeltaTime;
            // Scale grows by (0.65, 0.5, 0.5) per second. Once x passes 0.6, after about 0.92 s,
            // the scale is set to exactly that vector.
            if (m_MaterialSprite[i].transform.localScale.x >= 0.6f)
            {
                m_MaterialSprite[i].transform.localScale = ChangeScaleVector;
            }
            if (m_MaterialSprite[i].transform.localPosition.z > m_ItemIcon.transform.localPosition.z)
            {
                m_MaterialSprite[i].transform.localPosition -= DropVector * Time.smoothDeltaTime;
            }
            else
            {
                ++count1;
            }
        }

        if (count1 >= m_MaterialsNum)
        {
            NowTime = 0;
            m_CurrentPhase = Phase.PERFORMANCING;
        }

        // 光玉を一定間隔で出現させる処理
        NowTime += Time.deltaTime;
        // No new ball appears while all are already out or until IntervalTime has passed since the
        // last one.
        if (count2 >= m_MaterialsNum || NowTime <= IntervalTime)
        {
            return;
        }

        NowTime = 0;
        
        // Activates only the first hidden ball among those in use, so balls appear in index order,
        // one per interval.
        for (int i = 0; i < m_MaterialsNum; i++)
        {
            if (m_MaterialSprite[i].activeInHierarchy)
            {
                continue;
            }

            m_MaterialSprite[i].SetActive(true);
            break;
        }
    }

    /**
     * 光玉を回転させて中心に集約する処理
     */
    private void Performancing()
    {
        // Both speeds grow by a fixed step on each call, that is per frame, while movement is
        // scaled by Time.smoothDeltaTime.
        RotationSpeed += RotationAcceleration;
        m_RotationCenter.transform.Rotate(0f, 0f, Time.smoothDeltaTime * RotationSpeed);
        BallSpeed += BallAcceleration;

        for (int i = 0; i < m_MaterialSprite.Count; i++)
        {
            if (!m_MaterialSprite[i].activeInHierarchy)
            {
                continue;
            }

            // 光玉が中心に集まった時点でフラッシュ演出へ
            m_MaterialSprite[i].transform.LookAt(m_PrivateCamera.transform);
            Vector3 vector = m_ItemIcon.transform.position - m_MaterialSprite[i].transform.position;
            // Compares squared lengths, so a ball arrives when it is closer than one frame's step.
            // For example, BallSpeed 5 and a 0.02 s frame give a step of 0.1. The first ball to
            // arrive starts the flash, the ring and the sound and sets FLASHIN; from the next
            // frame Performancing is no longer called, and no ball moves any further.
            if (vector.sqrMagnitude < BallSpeed * Time.smoothDeltaTime * (BallSpeed * Time.smoothDeltaTime))
            {
                m_MaterialSprite[i].SetActive(false);
                m_ItemCenter.playbackSpeed = 0.5f;
                m_ItemCenter.startSize = 70f;
                m_ItemCenter.Play();
                m_MagicRing.SetActive(true);
                // サウンド処理
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_WINDOW_FLASH);
                m_CurrentPhase = Phase.FLASHIN;
            }
            else
            {
                // Moves in a straight line toward the icon's world position while the spinning
                // parent carries it around, which gives a spiral path.
                m_MaterialSprite[i].transform.position += Vector3.Normalize(vector) * BallSpeed * Time.smoothDeltaTime;
            }
        }
    }

    /**
     * 魔方陣のKeepNRアニメーション
     */
    private void MahojinKeepNRAnim()
    {
        // Returns without effect until the spine instance and its state exist. The animation is
        // set on track 0 without looping.
        if (m_MahojinSpineEffect == null || m_MahojinSpineEffect.state == null)
        {
            return;
        }
        m_MahojinSpineEffect.enabled = true;
        m_MahojinSpineEffect.state.SetAnimation(0, MAHOJIN_KEEP_NR, false);
    }

    /**
     * 限界突破成功演出
     */
    private void PowerUpResult()
    {
        // LIMIT_OVER goes straight to RESULTINIT and plays its sound 0.35 s later. Other types
        // wait 0.7 s, play the success or perfect spine and sound, wait another 1.7 or 2.1 s,
        // return the spine to Delay and set RESULTINIT. The inner coroutine replaces
        // m_RunCoroutine, so a skip stops whichever wait is current.
        if (m_DispType == DispType.LIMIT_OVER)
        {
            m_CurrentPhase = Phase.RESULTINIT;
            m_RunCoroutine = StartCoroutine(OutGameUtility.CoWaitTime(0.35f, () =>
                {
                    //サウンド処理
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_LIMITOVER);
                })
            );
            return;
        }

        // 演出ビューを認識させるためのウェイト処理
        m_RunCoroutine = StartCoroutine(OutGameUtility.CoWaitTime(POWER_UP_EFFECT_VIEW_WAIT_TIME, () =>
            {
                if (m_DispType == DispType.POWER_UP_SUCCESS)
                {
                    PowerUpSuccessAnim();
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_POWERUP_SUCCESS);
                }
                else if (m_DispType == DispType.POWER_UP_EXCELLENT)
                {
                    PowerUpPerfectAnim();
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_POWERUP_EXCELLENT);
                }
                // Any type other than POWER_UP_SUCCESS takes the perfect wait.
                float waittime = m_DispType == DispType.POWER_UP_SUCCESS ? POWER_UP_SUCCESS_WAIT_TIME : POWER_UP_PERFECT_WAIT_TIME;
                m_RunCoroutine = StartCoroutine(OutGameUtility.CoWaitTime(waittime, () =>
                    {
                        PowerUpDelayAnim();
                        m_CurrentPhase = Phase.RESULTINIT;
                    })
                );
            }));
    }

    private void PowerUpDelayAnim()
    {
        if (m_PowerUpSpineEffect == null || m_PowerUpSpineEffect.state == null)
        {
            return;
        }

        // Each variant resets the skeleton, sets its animation on track 0 without looping and
        // reactivates the object, which the skip button may have hidden.
        m_PowerUpSpineEffect.Reset();
        m_PowerUpSpineEffect.state.SetAnimation(0, POWER_UP_DELAY, false);
        m_PowerUpSpineEffect.gameObject.SetActive(true);
    }

    private void PowerUpSuccessAnim()
    {
        if (m_PowerUpSpineEffect == null || m_PowerUpSpineEffect.state == null)
        {
            return;
        }

        m_PowerUpSpineEffect.Reset();
        m_PowerUpSpineEffect.state.SetAnimation(0, POWER_UP_SUCCESS, false);
        // The end of the animation sets m_IsPowerUpEffectComplete through PowerUpEffectFinish. A
        // handler is added on every call.
        m_PowerUpSpineEffect.state.Complete += PowerUpEffectFinish;
        m_PowerUpSpineEffect.gameObject.SetActive(true);
    }

    private void PowerUpPerfectAnim()
    {
        if (m_PowerUpSpineEffect == null || m_PowerUpSpineEffect.state == null)
        {
            return;
        }

        m_PowerUpSpineEffect.Reset();
        m_PowerUpSpineEffect.state.SetAnimation(0, POWER_UP_PERFECT, false);
        m_PowerUpSpineEffect.state.Complete += PowerUpEffectFinish;
        m_PowerUpSpineEffect.gameObject.SetActive(true);
    }

    private void PowerUpEffectFinish(global::Spine.AnimationState state, int trackIndex, int loopcount)
    {
        if (m_PowerUpSpineEffect == null || m_PowerUpSpineEffect.state == null)
        {
            return;
        }
        // Any completion event on this state counts; ResultInit reads the flag.
        m_IsPowerUpEffectComplete = true;
    }

    /**
     * 初期化行動
     */
    public void ResultInit()
    {
        // A skip stops the flash particle and counts the spine effect as finished, so the checks
        // below can pass at once.
        if (m_IsSkip)
        {
            if (m_ItemCenter != null)
            {
                m_ItemCenter.Stop();
            }
            m_IsPowerUpEffectComplete = true;
        }
        if (m_DispType == DispType.POWER_UP_SUCCESS
            || m_DispType == DispType.POWER_UP_EXCELLENT)
        {
            // レベルアップ達成演出である場合、一度能力開放演出が終わるまで帰る
            if (!m_IsPowerUpEffectComplete)
            {
                // Level-up results return here every frame until the spine completion event has
                // fired.
                return;
            }
            m_LvUpResult.SetActive(true);
            m_LimitOverResult.SetActive(false);
        }
        else if (m_DispType == DispType.LIMIT_OVER)
        {
            // 限界突破である場合
            m_LvUpResult.SetActive(false);
            m_LimitOverResult.SetActive(true);
        }

        m_ResultObj.transform.localScale = Vector3.one;

        // フェードにくるまれていない、能力開花演出が終了しているのであれば
        if (!SA.m_CommonCanvasCtrl.IsFade() && m_ItemCenter != null && m_ItemCenter.isStopped)
        {
            // Results appear only once the common fade has ended and the flash particle has
            // stopped. Until then this method repeats every frame, activating the same objects
            // again.
            m_CurrentPhase = Phase.RESULT;

            // レベルアップ演出の係数
            if (m_DispType == DispType.POWER_UP_SUCCESS
                || m_DispType == DispType.POWER_UP_EXCELLENT)
            {
                // (MAXレベルのときはゲージを埋める)
                if (m_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count <= m_AccessoryVO.level)
                {
                    // A level not below exp_table's count draws the gauge full.
                    m_GaugeMask.fillAmount = 1f;
                }

                if (m_PreLv < m_AccessoryVO.level)
                {
                    // Shows the level text effect when the level before the run is lower than the
                    // accessory's level.
                    LvUpTextEff.SetActive(true);
                }

                // Replaces the RESULT set above, so level-ups pass through the gauge step;
                // LIMIT_OVER stays in RESULT.
                m_CurrentPhase = Phase.RESULTGAUGECHANGE;
            }
            else if (m_DispType == DispType.LIMIT_OVER)
            {
                // 限界突破エフェクトを表示
                m_IsActiveBlossom = true;

                // スキップボタンを押した時の限界突破SE再生 
                if (m_IsSkip)
                {
                    //サウンド処理
                    SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_LIMITOVER);
                }
            }

            m_ResultObj.SetActive(true);
        }
    }

    /**
     * ゲージ変化用エフェクト
     */
    private void CreateLvUp()
    {
        // Each call adds one icon under m_LvUpParent; the icons remain until ExitSetting calls
        // DestryoLvUp.
        GameObject obj = Instantiate(m_LvUpPrefab);
        obj.transform.SetParent(m_LvUpParent, false);

        Image _image = obj.GetComponent<Image>();
        m_LvUpList.Add(_image);
    }

    /**
     * ゲージ変化用のエフェクトを削除
     */
    private void DestryoLvUp()
    {
        // Clears each sprite, destroys its object and empties the list, so the next run starts
        // with no icons.
        for (int i = 0; i < m_LvUpList.Count; i++)
        {
            m_LvUpList[i].sprite = null;
            Destroy(m_LvUpList[i].gameObject);
            m_LvUpList[i] = null;
        }

        m_LvUpList.Clear();
    }

    /**
     * ゲージ変化演出
     * 変わるときもあれば変わらないときもある
     */
    private void GaugeChange()
    {
        // Returns on every frame while m_ExpGaugeCtrl reports m_IsMoving, so Run is not started
        // again before its finish callback sets RESULT.
        if (m_ExpGaugeCtrl.m_IsMoving)
        {
            return;
        }
        
        // At max level there is nothing to animate, so the phase goes straight to RESULT.
        if (OutGameUtility.IsLevelMax(SVO.m_AccessoryPowerUpResponseVO.exp_table))
        {
            m_CurrentPhase = Phase.RESULT;
            return;
        }
        
        Single exp_before = OutGameUtility.GetExpFromValue(SVO.m_AccessoryPowerUpResponseVO.exp_table, SVO.m_AccessoryPowerUpResponseVO.exp_before);
        Single exp_after = OutGameUtility.GetExpToValue(SVO.m_AccessoryPowerUpResponseVO.exp_table, SVO.m_AccessoryPowerUpResponseVO.level_after, SVO.m_AccessoryPowerUpResponseVO.level_before, SVO.m_AccessoryPowerUpResponseVO.exp_after);


        // 経験値増加幅が0のときはスキップ
        if (Mathf.Abs(exp_after - exp_before) < Single.Epsilon)
        {
            // Equal start and end values also go straight to RESULT, with no gauge sound.
            m_CurrentPhase = Phase.RESULT;
            return;
        }
        m_GaugePrevValue = 0;
        // The first callback runs when the 2 s fill ends. The second raises m_PreLv by one, adds a
        // level-up icon and plays a sound each time m_ExpGaugeCtrl invokes it.
        m_ExpGaugeCtrl.Run(exp_before, exp_after,
            m_GaugeTime
            , () =>
            {
                // レベルアップしたときのみ
                if (SVO.m_AccessoryPowerUpResponseVO.level_before < SVO.m_AccessoryPowerUpResponseVO.level_after)
                {
                    // Only when the level rose: the blossom glow, the LvUp trigger and the
                    // level-up text, with the level-up sound 0.6 s later.
                    m_IsActiveBlossom = true;
                    m_LvUpAnimator.gameObject.SetActive(true);
                    m_LvUpAnimator.SetTrigger("LvUp");
                    m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL_UP"),
                        SVO.m_AccessoryPowerUpResponseVO.level_after, SVO.m_AccessoryPowerUpResponseVO.max_level);

                    m_RunCoroutine = StartCoroutine(OutGameUtility.CoWaitTime(0.6f, () =>
                        {
                            //サウンド処理
                            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_LEVEL_UP);
                        })
                     );
                }
                else
                {
                    m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL"),
                        SVO.m_AccessoryPowerUpResponseVO.level_after, SVO.m_AccessoryPowerUpResponseVO.max_level);
                }

                // 限界レベルまで達している際、ゲージをMax値へ
                if (SVO.m_AccessoryPowerUpResponseVO.level_after >= SVO.m_AccessoryPowerUpResponseVO.max_level)
                {
                    // At or above max_level the gauge is forced full.
                    m_ExpGaugeCtrl.SetFull();
                }

                // サウンド処理
                SA.m_SoundManagerCtrl.StopSE(OutGameConst.se_ACCESSORY_MOVIE_GAUGEUP);

                m_CurrentPhase = Phase.RESULT;
            }
            , () =>
            {
                // +1段階数増やす
                m_PreLv++;

                CreateLvUp();
                // サウンド処理
                SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_GAUGE_LEVEL_UP);
            }
            , 0f, OutGameConst.DefaultGaugeEaseType
        );

        // サウンド処理
        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_GAUGEUP);
    }

    /**
     * ゲージの変化度合いにあわせて、現在レベル表示テキストを更新
     */
    private void SetCurrentLevelText(Single a_Gaugevalue)
    {
        // 実際の増加幅が1を超えたときは、レベルアップ文字表示
        if (a_Gaugevalue - m_GaugePrevValue > 1f && m_CurrentLv != null)
        {
            // Updates only when the gauge value has risen by more than 1 since the last change.
            // For example, with level_before 3, a previous value of 0 and a value of 1.2, level 4
            // is shown and 1.2 is stored; the next change waits for a value above 2.2.
            m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL_UP"), SVO.m_AccessoryPowerUpResponseVO.level_before + (int)a_Gaugevalue, SVO.m_AccessoryPowerUpResponseVO.max_level);
            m_GaugePrevValue = a_Gaugevalue;
        }
    }

    /**
     * ゲージ変化和演出( スキップver )
     */
    private void GaugeChangeWithSkip()
    {
        // Runs the gauge with no callbacks and stops it at once, so it ends at the final value
        // without animation. Because the per-level callback never fires, this method raises
        // m_PreLv by one and adds one icon itself when the level rose.
        Single exp_before = OutGameUtility.GetExpFromValue(SVO.m_AccessoryPowerUpResponseVO.exp_table, SVO.m_AccessoryPowerUpResponseVO.exp_before);
        Single exp_after = OutGameUtility.GetExpToValue(SVO.m_AccessoryPowerUpResponseVO.exp_table, SVO.m_AccessoryPowerUpResponseVO.level_after, SVO.m_AccessoryPowerUpResponseVO.level_before, SVO.m_AccessoryPowerUpResponseVO.exp_after);
        m_ExpGaugeCtrl.Run(exp_before, exp_after, m_GaugeTime, null, null, 0f, TweenEaseType.easeInQuad);
        // ゲージの値更新を即座に完了させる
        m_ExpGaugeCtrl.Stop();
        m_ExpGaugeCtrl.UpdateUITextAfter(false);

        int lv_after = SVO.m_AccessoryPowerUpResponseVO.level_after;
        int lv_max = SVO.m_AccessoryPowerUpResponseVO.max_level;

        // レベルアップしたときのみ
        if (SVO.m_AccessoryPowerUpResponseVO.level_before < SVO.m_AccessoryPowerUpResponseVO.level_after)
        {
            // +1段階数増やす
            m_PreLv++;

            CreateLvUp();

            m_IsActiveBlossom = true;
            m_LvUpAnimator.gameObject.SetActive(true);
            // Play from time 0 starts the LvUp state directly instead of going through the
            // trigger.
            m_LvUpAnimator.Play("LvUp", 0, 0f);
            m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL_UP"), lv_after, lv_max);

            // サウンド処理
            SA.m_SoundManagerCtrl.PlaySE(OutGameConst.se_ACCESSORY_MOVIE_LEVEL_UP);
        }
        else
        {
            m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL"), lv_after, lv_max);
        }

        if (lv_after >= lv_max)
        {
            m_ExpGaugeCtrl.SetFull();
        }

        m_CurrentPhase = Phase.RESULT;
    }

    /**
     * 装備演出を終えるまでの処理
     */
    private void Resulting()
    {
        // Reads layer 0 of the animator for the result on screen. A normalizedTime of 1 or more
        // means the first pass of the state has finished.
        AnimatorStateInfo stateInfo;

        // ステート処理
        if (m_DispType == DispType.LIMIT_OVER)
        {
            // 限界突破
            stateInfo = m_LimitOverAnimator.GetCurrentAnimatorStateInfo(0);
        }
        else
        {
            // レベルアップ
            stateInfo = m_LvUpAnimator.GetCurrentAnimatorStateInfo(0);
        }

        // アニメーションが終了したら
        if (stateInfo.normalizedTime >= 1.0f)
        {
            // Moving to RESULT_WAIT first means the 3 s coroutine starts only once; its callback
            // then sets FADEIN.
            m_CurrentPhase = Phase.RESULT_WAIT;
            //演出が終わるまで待つ
            m_RunCoroutine = StartCoroutine(OutGameUtility.CoWaitTime(MOVIE_FINISH_DELAY_TIME, () =>
                {
                    m_CurrentPhase = Phase.FADEIN;
                })
            );
        }
    }

    /// <summary>
    /// Prepares one run and sets LOAD, so that the next Update calls Init. The icon sprite load
    /// started here is what sets m_IsLoadCompleteImg. For level-ups it reads m_PreExp and m_PreLv,
    /// so SetPreInfo should be called first; for LIMIT_OVER it fills the before and after level
    /// texts and the star marks.
    /// </summary>
    public void Make(
        DispType a_DispType,
        AccessoryVO a_AccessoryVO,
        int a_MaterialsNum
        )
    {
        m_DispType = a_DispType;
        m_AccessoryVO = a_AccessoryVO;
        m_MaterialsNum = a_MaterialsNum;
        m_OpenRq = false;
        m_CloseRq = false;
        m_IsLoadCompleteImg = false;

        m_ItemIcon.gameObject.SetActive(false);
        m_ResultObj.SetActive(false);

        // Speeds start again from the inspector values, because Performancing raised them during
        // the last run.
        BallSpeed = BallStartSpeed;
        RotationSpeed = RotationStartSpeed;

        ResourceUtil.LoadAccessoryIconSprite(m_AccessoryVO.accessory_id, LoadCompleteCallback, true);

        // 表示タイプに合わせたゲージの状態へ
        if (m_DispType == DispType.POWER_UP_SUCCESS
            || m_DispType == DispType.POWER_UP_EXCELLENT)
        {
            // レベルアップ追加効果
            int max_level = a_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table.Count;
            // 最大レベルのときは必ず満タンで表示
            if (max_level <= a_AccessoryVO.level)
            {
                m_GaugeMask.fillAmount = 1.0f;
            }
            // レベルアップ時
            else if (m_PreExp < 0 || m_PreLv < 0)
            {
                // Unset pre info draws an empty gauge.
                m_GaugeMask.fillAmount = 0.0f;
            }
            // レベルアップ直前の値を計算して適用する
            else
            {
                // レベルアップ直前の値をgaugevalue = 増加した値を元に逆算して求める
                long now_exp = m_PreExp - a_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[m_PreLv - 1];
                // Fraction within the level: with exp_table [0, 100, 250, 450], m_PreLv 2 and
                // m_PreExp 175, now_exp is 75, max_exp is 150 and the fill is 0.5. Because it
                // indexes m_PreLv - 1 and m_PreLv, m_PreLv is expected to be at least 1 here.
                long max_exp = a_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[m_PreLv] - a_AccessoryVO.m_AccessoryPowerUpCheckVO.exp_table[m_PreLv - 1];
                m_GaugeMask.fillAmount = (float)now_exp / max_exp;
            }
            LvUpTextEff.SetActive(false);
        }
        else if (m_DispType == DispType.LIMIT_OVER)
        {
            // 限界突破追加効果
            m_BeforeLv.text = (SVO.m_AccessoryLimitOverResponseVO.max_level_before).ToString();
            m_AfterLv.text = (SVO.m_AccessoryLimitOverResponseVO.max_level_after).ToString();
            UInt32 lm_over_before = SVO.m_AccessoryLimitOverResponseVO.limit_over_before;
            UInt32 lm_over_after = SVO.m_AccessoryLimitOverResponseVO.limit_over_after;

            // 星の状態を初期化
            for (UInt32 i = 0; i < m_LimitOverMarks.Length; i++)
            {
                // Index 3 holds the filled sprite used below, so the reset skips it; every other
                // mark takes index 2's sprite.
                if (i == 3)
                {
                    continue;
                }
                m_LimitOverMarks[i].sprite = m_LimitOverMarks[2].sprite;
            }

            // 現在の限界突破段階まで塗りつぶす。
            for (UInt32 i = 0; i < lm_over_before; i++)
            {
                // Marks from 0 take the filled sprite once per step before, and marks from 3 once
                // per step after; before 1 and after 2 fill marks 0, 3 and 4.
                m_LimitOverMarks[i].sprite = m_LimitOverMarks[3].sprite;
            }

            // 限界突破後の状態へ
            for (UInt32 i = 0; i < lm_over_after; i++)
            {
                m_LimitOverMarks[i + 3].sprite = m_LimitOverMarks[3].sprite;
            }
        }

        m_CurrentPhase = Phase.LOAD;
    }

    public void SetPreInfo(long preExp, int preLv)
    {
        // Stores the values that Make and Init read, and shows preLv at once with the response's
        // max_level.
        m_PreExp = preExp;
        m_PreLv = preLv;

        // 現在のLVも更新しておく((プレイヤーのLvが切り替わった瞬間)以外では
        // どうせあとから更新されるので問題ないはず。
        m_CurrentLv.text = string.Format(text_mast_Proxy.Get_string("ACCESSORY_MOVIE_GAUGE_UP_LEVEL"),
            preLv, SVO.m_AccessoryPowerUpResponseVO.max_level);
    }

    /**
     * 演出前の光玉の位置を初期配置する
     */
    private void InitMaterialPosition()
    {
        // 重ならないようにある程度等間隔で角度を決める
        Single angle = 360.0f / m_MaterialsNum;

        // Hides every ball and spaces only the first m_MaterialsNum evenly. With 10 the step is 36
        // degrees, so ball 0 sits at 90 degrees, at (0, BallRadius), and ball 1 at 54 degrees; the
        // other balls stay hidden where they were.
        for (int i = 0; i < m_MaterialSprite.Count; i++)
        {
            // 光玉を回転させて中心に集約するので初期値は非表示
            m_MaterialSprite[i].SetActive(false);
            // 光玉は常にカメラに向く
            m_MaterialSprite[i].transform.LookAt(m_PrivateCamera.transform);

            if (i >= m_MaterialsNum)
            {
                continue;
            }

            m_MaterialSprite[i].transform.localScale = Vector3.zero;
            m_MaterialSprite[i].transform.localPosition = new Vector3(Mathf.Cos(Mathf.Deg2Rad * (90 - (angle * i))) * BallRadius, Mathf.Sin(Mathf.Deg2Rad * (90 - (angle * i))) * BallRadius, m_ItemIcon.transform.localPosition.z + DropDistance);
        }
    }

    /**
     *  桜のBlossomエフェクトを徐々に透過させていく
     */
    private void SwitchActiveBlossom()
    {
        const Single FADE_SPEED_BY_CLICK = 0.03f;

        // Runs every frame, so at 0.03 per frame a change from 0 to 1 takes about 34 frames in
        // either direction.
        m_CherryBlossomCanvasGroup.alpha += m_IsActiveBlossom ? BLOSSOM_ALPHA_SPEED : -FADE_SPEED_BY_CLICK;
    }

    /**
     * 開く
     */
    public void OpenRq()
    {
        // Activating the object lets Update run. Make hides the item icon, and it is shown again
        // here.
        m_OpenRq = true;
        m_CloseRq = false;
        gameObject.SetActive(true);
        m_ItemIcon.gameObject.SetActive(true);
    }

    /**
     * 開いてる？
     */
    public Boolean IsOpen()
    {
        // True only in END, after the closing fade has finished.
        return m_CurrentPhase == Phase.END;
    }

    /**
     * 閉じる
     */
    public void CloseRq()
    {
        // Deactivating the object stops Update, so the phase stays where it is until Make sets
        // LOAD again.
        m_OpenRq = false;
        m_CloseRq = true;
        m_ResultObj.SetActive(false);
        gameObject.SetActive(false);
    }

    /**
     * 閉じてる？
     */
    public Boolean IsClose()
    {
        return !gameObject.activeSelf;
    }

    public void OnCloseButtonCallback()
    {
        // Ignored until the run has reached END. The callback must have been assigned through
        // SetOnCloseButtonCallback beforehand.
        if (!IsOpen())
        {
            return;
        }

        m_OnCloseButtonCallback();
    }

    /**
     * 閉じるボタンを押したときのコールバック関数を設定する
     * @param a_OnCloseButtonCallback
     */
    public void SetOnCloseButtonCallback(System.Action a_OnCloseButtonCallback)
    {
        m_OnCloseButtonCallback = a_OnCloseButtonCallback;
    }

    /**
     * 画像読み込み完了コールバック
     * @param sprite
     */
    private void LoadCompleteCallback(Sprite sprite)
    {
        // Puts the icon sprite on the result image, and as a texture with the Sprites/Default
        // shader on the item icon's renderer material. The renderer's material property gives this
        // object its own material instance.
        m_ResultImage.GetComponent<Image>().sprite = sprite;
        m_ResultImage.transform.localScale = Vector3.one;
        Material material = m_ItemIcon.GetComponent<Renderer>().material;
        material.mainTexture = sprite.texture;
        material.shader = Shader.Find("Sprites/Default");

        m_IsLoadCompleteImg = true;
    }

}
