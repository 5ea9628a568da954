/*
 * Maps each scene ID to a Unity scene name and drives every scene change through one state
 * machine. Each public load method stores the completion callback, then calls ChangeSQ to update
 * current and previous scenes and the battle-dependent settings. It then either loads directly
 * through SceneManager or runs CoLoadSceneAsync. That coroutine waits for stopped asset bundle
 * downloads, loads the scene, calls the stored callback and frees unused memory. ReturnTitle,
 * LoadForce and ReLoadForBattleRetry first cancel running coroutines and close overlays, then
 * load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// シーンマネージャ
public class SQManager : MonoBehaviour
{
    // シーンID
    public enum SQ
    {
        /// <summary>
        /// Both current and previous scenes start here in Awake. This is the only ID without an
        /// entry in m_SQ_List, so passing it to a load method throws KeyNotFoundException.
        /// </summary>
        NONE = 0,

        INTRO,
        LOGO,
        GAME_START,
        DATA_LOAD,
        LOGIN_BONUS,
        MY_PAGE,
        QUEST_PAGE,
        BATTLE,
        COOP,
        QUEST_RESULT,
        REQUEST,
        ACCESSORY,
        PRESENT_BOX,
        PARTY,
        GACHA,
        GACHA_RENDITION,
        SHOP,
        SHOP_DIALOG,
        FOLLOW,
        ITEM_BOX,
        SETTING,
        USER_INFO,
        NOTICE,
        DAILY_MISSION,
        SCENARIO_MISSION,
        CHARACTER_INFO,
        CHARACTER_BURNISH,
        CHARACTER_LIST,
        ADVENTURE,
        ACT_POINT_RECOVER,
        TAKEOVER,
        NEW_PLAYER,
        ARCHIVE,
        AWARD_LIST,
        TUTORIAL_NAVIGATOR,
        DEBUG_EMOTE,
        EMPTY
    }

    /// <summary>
    /// Holds scene names for every SQ value except NONE; the dictionary indexer in each load method
    /// throws for a missing key.
    /// </summary>
    private Dictionary<SQ, string> m_SQ_List = new Dictionary<SQ, string>
    {
        {SQ.INTRO, "SQ_Intro"},
        {SQ.LOGO, "SQ_Logo"},
        {SQ.GAME_START, "SQ_GameStart"},
        {SQ.DATA_LOAD, "SQ_DataLoad"},
        {SQ.LOGIN_BONUS, "SQ_LoginBonus"},
        {SQ.MY_PAGE, "SQ_MyPage"},
        {SQ.QUEST_PAGE, "SQ_QuestPage"},
        {SQ.BATTLE, "SQ_Battle"},
        {SQ.COOP, "SQ_Coop"},
        {SQ.QUEST_RESULT, "SQ_QuestResult"},
        {SQ.REQUEST, "SQ_Request"},
        {SQ.ACCESSORY, "SQ_Accessory"},
        {SQ.PRESENT_BOX, "SQ_PresentBox"},
        {SQ.PARTY, "SQ_Party"},
        {SQ.GACHA, "SQ_Gacha"},
        {SQ.GACHA_RENDITION, "SQ_GachaRendition"},
        {SQ.SHOP, "SQ_Shop"},
        {SQ.SHOP_DIALOG, "SQ_ShopDialog"},
        {SQ.FOLLOW, "SQ_Follow"},
        {SQ.ITEM_BOX, "SQ_ItemBox"},
        {SQ.SETTING, "SQ_Setting"},
        {SQ.USER_INFO, "SQ_UserInfo"},
        {SQ.NOTICE, "SQ_Notice"},
        {SQ.DAILY_MISSION, "SQ_DailyMission"},
        {SQ.SCENARIO_MISSION, "SQ_ScenarioMission"},
        {SQ.CHARACTER_LIST, "SQ_CharacterList"},
        {SQ.CHARACTER_INFO, "SQ_CharacterInfo"},
        {SQ.CHARACTER_BURNISH, "SQ_CharacterBurnish"},
        {SQ.ARCHIVE, "SQ_Archive"},
        {SQ.AWARD_LIST, "SQ_AwardList"},
        {SQ.ADVENTURE, "SQ_Adventure"},
        {SQ.ACT_POINT_RECOVER, "SQ_ActPointRecover"},
        {SQ.TAKEOVER, "SQ_Takeover"},
        {SQ.TUTORIAL_NAVIGATOR, "SQ_TutorialNavigator"},
        {SQ.NEW_PLAYER, "SQ_NewPlayer"},
        {SQ.DEBUG_EMOTE, "SQ_Debug_Emote"},
        {SQ.EMPTY, "Empty"},
    };

    SQ m_PreviousSQ;
    /// <summary>
    /// Only non-additive changes update m_PreviousSQ and m_CurrentSQ, so additive scenes never
    /// count as the current scene.
    /// </summary>
    SQ m_CurrentSQ;
    string m_CurrentSQMode = string.Empty;    // 小クエストで収集/報酬のどちらから飛んで来たか

    System.Action m_CallbackFinished;   // 呼び出し元のコールバック

    /// <summary>
    /// Only LoadAsyncAdditive increments this; LoadAdditive does not. Unload decrements it but
    /// never below zero.
    /// </summary>
    public int m_AdditiveSceneCount = 0;    // 加算式シーンのロード数

    BaseDebug m_BaseDebug = new BaseDebug();
    void Awake()
    {
        m_PreviousSQ = SQ.NONE;
        m_CurrentSQ = SQ.NONE;

        // シーンマネージャのパラメータをセット
        SA.m_SQManager = this;
    }

    // ステート変更
    void ChangeSQ(SQ sq, bool isAdditive)
    {
        // On additive loads this block is skipped, so the battle checks below still use the scene
        // that was already current.
        if (!isAdditive)
        {
            m_PreviousSQ = m_CurrentSQ;
            m_CurrentSQ = sq;

            string breadcrumb = string.Format("SQ:{0}", sq.ToString());
            Crittercism.LeaveBreadcrumb(breadcrumb);

            // 遷移の際にミニキャラの解放処理
            if (MiniCharaManagerCtrl.Instance != null)
            {
                MiniCharaManagerCtrl.Instance.OnChangeSQ();
            }

            // ログインボーナスシーンに直接ネットワークから飛んできた場合は
            // 飛んでいたシーンの取得の為、遷移の流れが変わるので処理をいれた。 
            if (m_PreviousSQ != SQ.LOGIN_BONUS
                && m_CurrentSQ == SQ.MY_PAGE
                && OutGameUtility.IsNeedDailyLoginAPI()
                )
            {
                // Example: with previous QUEST_PAGE, requesting MY_PAGE while the daily login API
                // is needed makes previous MY_PAGE and current LOGIN_BONUS. Load and LoadAsync
                // then load SQ_LoginBonus, because they read m_CurrentSQ instead of the requested
                // ID.
                m_PreviousSQ = m_CurrentSQ;
                m_CurrentSQ  = SQ.LOGIN_BONUS;    
            }
        }

        // Multi-touch and both item pools are switched by whether the current scene is BATTLE, so
        // leaving battle turns multi-touch back off.
        OutGameUtility.EnabledMultiTouch(m_CurrentSQ == SQ.BATTLE);

        SA.poolDictionaryCtrl.CountDownPoolItems((m_CurrentSQ == SQ.BATTLE));

        if (SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Init((m_CurrentSQ == SQ.BATTLE));
        }
    }

    public void Load(SQ sq, System.Action callbackFinished = null)    // 旧SQから新SQ呼び出し
    {
        m_CallbackFinished = callbackFinished;

        ChangeSQ(sq, false);

        // Uses m_CurrentSQ rather than sq so the login bonus redirect in ChangeSQ takes effect.
        SceneManager.LoadScene(m_SQ_List[m_CurrentSQ], LoadSceneMode.Single);
    }

    public void LoadAdditive(SQ sq, System.Action callbackFinished = null)
    {
        m_CallbackFinished = callbackFinished;

        ChangeSQ(sq, true);

        // Uses sq directly because an additive change leaves m_CurrentSQ unchanged.
        SceneManager.LoadScene(m_SQ_List[sq], LoadSceneMode.Additive);
    }

    public void LoadAsync(SQ sq, System.Action callbackFinished = null)
    {
        m_CallbackFinished = callbackFinished;

        ChangeSQ(sq, false);

        StartCoroutine(CoLoadSceneAsync(m_CurrentSQ, LoadSceneMode.Single));
    }

    public void LoadPreAsync(System.Action callbackFinished = null)
    {
        m_CallbackFinished = callbackFinished;

        // ChangeSQ swaps the pair. With previous PARTY and current SHOP, this loads PARTY and
        // leaves SHOP as previous, so a second call returns to SHOP.
        ChangeSQ(m_PreviousSQ, false);

        StartCoroutine(CoLoadSceneAsync(m_CurrentSQ, LoadSceneMode.Single));
    }

    public void LoadAsyncAdditive(SQ sq, System.Action callbackFinished = null) // 第一マイページで隠しコマンド用
    {
        m_CallbackFinished = callbackFinished;

        m_AdditiveSceneCount++;

        ChangeSQ(sq, true);

        StartCoroutine(CoLoadSceneAsync(sq, LoadSceneMode.Additive));
    }

    public void Unload(SQ sq)
    {
        SceneManager.UnloadScene(m_SQ_List[sq]);

        if (m_AdditiveSceneCount > 0)
        {
            m_AdditiveSceneCount--;
        }
    }

    /// <summary>
    /// Linear scan that returns true on the first match; an empty array gives false.
    /// </summary>
    public bool IsSameScene(SQ[] designatedScenes)
    {
        for (int i = 0; i < designatedScenes.Length; i++)
        {
            if (m_CurrentSQ == designatedScenes[i])
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSameScene(SQ designatedScene)
    {
        return m_CurrentSQ == designatedScene;
    }

    public SQ GetCurrentSQ() { return m_CurrentSQ; }

	/// <summary>
	/// Not a pure check. For any scene other than these six startup and login scenes, it also calls
	/// AllStop before returning true.
	/// </summary>
	private bool IsAssetbundleLoadStop( SQ sq ){
		if( sq == SQ.INTRO ) return false;
		if( sq == SQ.LOGO ) return false;
		if( sq == SQ.GAME_START ) return false;
		if( sq == SQ.DATA_LOAD ) return false;
		if( sq == SQ.NEW_PLAYER ) return false;
		if( sq == SQ.LOGIN_BONUS ) return false;
		SA.m_AssetBundleManager.AllStop();
		return true;
	}
	
	private IEnumerator CoLoadSceneAsync(SQ sq, LoadSceneMode mode)
	{
		if (mode == LoadSceneMode.Single) {
			SA.m_HeaderCtrl.ResetParent ();
			// ChangeSQ has already run, so m_PreviousSQ is the scene being left here.
			SA.m_ItemIconPoolCtrl.ReturnAll( m_PreviousSQ );
 
			Time.timeScale = 1.0f;

			if ( IsAssetbundleLoadStop ( sq ) ) {		
				// Yields one frame at a time until the stopped queue has drained, so the new scene
				// never starts loading while bundle work is still running.
				while( SA.m_AssetBundleManager.IsRunningQueue () ) {
					yield return true;
				}				
			}		
		}

        var asyncOp = SceneManager.LoadSceneAsync(m_SQ_List[sq], mode);
        yield return asyncOp; 

        // The stored callback runs only here, after the async load has finished.
        if (m_CallbackFinished != null)
        {
            m_CallbackFinished();
        }

        // Runs after the callback, once the previous scene's objects are gone, so their assets
        // become unreferenced and can be released.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public void ReturnTitle()
    {
        ResetBeforeChangeScene();

        // If the loading screen is already open, the return happens at once; otherwise it is
        // passed to OpenRq as its callback.
        if (SA.m_ChangeViewLoadingCtrl.IsOpen())
        {
            _returnToTitle();
            return;
        }

        SA.m_ChangeViewLoadingCtrl.OpenRq(() =>
            {
                _returnToTitle();
            });
    }

    private void _returnToTitle()
    {
        // IsAssetbundleLoadStop returns false for GAME_START, so the coroutine reaches
        // LoadSceneAsync without waiting. The sound, bundle and network resets below run after the
        // load has started.
        SA.m_SQManager.LoadAsync(SQManager.SQ.GAME_START);

        // アク取得中にクラッシュするので停止
        SA.m_Adx2Manager.StopLoad();

        // サウンドをアンロードして消す
        SA.m_SoundManagerCtrl.UnloadAtLoadError();

        SA.m_AssetBundleManager.mfResetStatusAtFirst();
        // ゲームスタートに戻す際に、切断する
        SA.m_PhotonNetworkCtrl.Disconnect(null);
        SA.m_CommonCanvasCtrl.SetFade2DOut();
    }

    public void LoadForce(SQ sq)
    {
        ResetBeforeChangeScene();

        if (SA.m_ChangeViewLoadingCtrl.IsOpen())
        {
            // Fades out and loads immediately when the loading screen is already open; otherwise
            // it does the same inside the OpenRq callback.
            SA.m_CommonCanvasCtrl.SetFade2DOut();

            SA.m_SQManager.LoadAsync(sq);
        }
        else
        {
            SA.m_ChangeViewLoadingCtrl.OpenRq(() =>
                {
                    SA.m_CommonCanvasCtrl.SetFade2DOut();

                    SA.m_SQManager.LoadAsync(sq);
                });
        }
    }

    private void ResetBeforeChangeScene()
    {
        // Cancels any CoLoadSceneAsync still in progress, so that load's stored callback never
        // runs.
        StopAllCoroutines();

        SA.m_CommonDialogCtrl.CloseRq();
        SA.m_APILoadingCtrl.CloseRq();
        SA.m_TipLoadingCtrl.CloseRq();
        // The close callback is nulled before CloseRq, so the previously registered handler is no
        // longer held when the menu closes.
        SA.m_CommonMenuCtrl.SetCallbackClose( null );
        SA.m_CommonMenuCtrl.CloseRq();

        SA.m_CommonCanvasCtrl.SetActiveTouchMask(false);
        SA.m_AndroidBackKeyCtrl.ClearBackKeyCallback();
    }

    public void SetCurrentSQMode(string mode)
    {
    }

    public string GetCurrentSQMode()
    {
        return m_CurrentSQMode;
    }

	public SQ PreviousSQ { get { return m_PreviousSQ; } }		// ヘッダーが要求
	public SQ CurrectSQ { get { return m_CurrentSQ; } }

    public void ReLoadForBattleRetry()
    {
        ResetBeforeChangeScene();

        // Synchronous non-additive load. When already in battle, previous also becomes BATTLE, so
        // LoadPreAsync afterwards would reload the battle.
        SA.m_SQManager.Load(SQManager.SQ.BATTLE);
    }
}
