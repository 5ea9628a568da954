/*
 * Holds the shared state of the character info screen: a large MODE enum of screen states, the
 * current mode, the mode to return to after an error, and flags and selections that other code
 * reads and writes. Setting mode through its property also passes the state's name to
 * SA.m_SQManager.SetCurrentSQMode when that manager exists. HandleError parks the screen in
 * ERROR_DIALOG_LOOP and, when the error dialog closes, moves it back to whatever recoverMode holds
 * at that moment. IsTriggerTutorial records a tutorial category and its return mode, then decides
 * from a local preference, the burnish flag and the user's tutorial progress whether that tutorial
 * should start.
 */
using UnityEngine;
using System;

/// <summary>
/// There is no constructor, so every field starts at its declared value or the language default:
/// both modes at NONE, clickLock true, sceneMovemode at SCENE_MOVEMODE_CHARA_INFO, the scenario ID
/// empty, the read flag and isFirstVisit false, and sqAdventureCtrl null.
/// </summary>
public class CharacterInfo_Common{
    /////// モード ///////
    public enum MODE{

        /// <summary>
        /// NONE is the only member given an explicit value, and 0 is the default of any MODE field,
        /// so m_Mode, m_RecoverMode and TutorialRecoverMode are NONE until assigned.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// Every later member takes the next integer in declaration order, so inserting or removing
        /// a member shifts the numeric value of all members after it. The mode setter sends the
        /// member's name rather than its number, so renaming a member changes the string that
        /// setter reports.
        /// </summary>
        START,

        GET_CHARACTERLIST_API_INIT,
        GET_CHARACTERLIST_API_LOOP,

        GET_ITEMLIST_API_INIT,
        GET_ITEMLIST_API_LOOP,

        /// <summary>
        /// This state has no INIT/LOOP partner, unlike the API and dialog states around it; code
        /// that switches on MODE has to handle it as a single step.
        /// </summary>
        CHARACTER_INFO_TRUST_VOICE,    

        VISIT_API_INIT,
        VISIT_API_LOOP,

        DATA_LOAD_INIT,
        DATA_LOAD_LOOP,

        UI_CREATE_COMMON_INIT,
        UI_CREATE_COMMON_LOOP,
        
        UI_CREATE_INIT,
        UI_CREATE_LOOP,

        INPUT_WAIT_INIT,
        INPUT_WAIT_LOOP,

        CHARACTER_INFO_LOAD_INIT,
        CHARACTER_INFO_LOAD_LOOP,

        CHARACTER_INFO_OPEN_INIT,
        CHARACTER_INFO_OPEN_LOOP,

        CHARACTER_INFO_CHARA_OPEN,
        CHARACTER_INFO_CHARA_TOP_TO_GIFT,

        CHARACTER_VIEW_OPEN_INIT,
        CHARACTER_VIEW_OPEN_LOOP,

        CHARACTER_VIEW_ROTATE_LOOP,

        CHARACTER_VIEW_CLOSE_INIT,
        CHARACTER_VIEW_CLOSE_LOOP,

        CAMERA_PERMISSION_CHECK_INIT,
        CAMERA_PERMISSION_CHECK_LOOP,

        CAMERA_PERMISSION_DIALOG_OPEN_INIT,

        CAMERA_ROLL_PERMISSION_CHECK_INIT,
        CAMERA_ROLL_PERMISSION_CHECK_LOOP,

        CAMERA_ROLL_PERMISSION_DIALOG_OPEN_INIT,
        CAMERA_ROLL_PERMISSION_DIALOG_OPEN_LOOP,

        NO_CAMERA_AVAILABLE_DIALOG_OPEN_INIT,

        COMMON_DIALOG_OPEN_LOOP,
        COMMON_DIALOG_CLOSE_INIT,
        COMMON_DIALOG_CLOSE_LOOP,

        CHARACTER_VIEW_AR_CAMERA_BOOT_INIT,
        CHARACTER_VIEW_AR_CAMERA_BOOT_WAIT,

        CHARACTER_VIEW_SCREENSHOT_HIDE_UI,
        CHARACTER_VIEW_SCREENSHOT_INIT,
        CHARACTER_VIEW_SCREENSHOT_LOOP,
        CHARACTER_VIEW_SCREENSHOT_SHOW_UI,
        CHARACTER_VIEW_SCREENSHOT_ERROR_DIALOG_OPEN_INIT,

        CHARACTER_VIEW_UI_SLIDE_OUT_LOOP,
        CHARACTER_VIEW_UI_SLIDE_IN_LOOP,

        CHARACTER_PROFILE_DIALOG_OPEN_INIT,
        CHARACTER_PROFILE_DIALOG_OPEN_LOOP,

        CHARACTER_PROFILE_DIALOG_CLOSE_INIT,
        CHARACTER_PROFILE_DIALOG_CLOSE_LOOP,

        CHARACTER_INFO_CLOSE_INIT,
        CHARACTER_INFO_CLOSE_LOOP,

        CHARACTER_GIFT_CREATE_INIT,
        CHARACTER_GIFT_CREATE_LOOP,

        CHARACTER_GIFT_LOAD_INIT,
        CHARACTER_GIFT_LOAD_LOOP,

        CHARACTER_GIFT_OPEN_INIT,
        CHARACTER_GIFT_OPEN_LOOP,

        CHARACTER_GIFT_RETURN_BURNISH,

        CHARACTER_GIFT_RENDITION_OPEN_INIT,
        CHARACTER_GIFT_RENDITION_OPEN_LOOP,

        CHARACTER_GIFT_RENDITION_CLOSE_INIT,
        CHARACTER_GIFT_RENDITION_CLOSE_LOOP,

        CHARACTER_GIFT_PRESENT_OPEN_INIT,
        CHARACTER_GIFT_PRESENT_OPEN_LOOP,

        CHARACTER_GIFT_BOX_SHOW_INIT,
        CHARACTER_GIFT_BOX_SHOW_LOOP,
        
        CHARACTER_GIFT_PRESENT_BOX_OPEN_INIT,
        CHARACTER_GIFT_PRESENT_BOX_OPEN_LOOP,
        
        CHARACTER_GIFT_PRESENT_LOAD_WAIT_INIT,
        CHARACTER_GIFT_PRESENT_LOAD_WAIT_LOOP,
        
        //獲得アイテムを掴んで表示する状態-> + 特別アイテムの場合はここで演出
        CHARACTER_GIFT_BOX_OPEN_INIT,
        CHARACTER_GIFT_BOX_OPEN_LOOP,

        //獲得アイテムを掴んで閉じる -> Giftu
        CHARACTER_GIFT_PRESENT_OPEN_WAIT_INIT,
        CHARACTER_GIFT_PRESENT_OPEN_WAIT_LOOP,

        CHARACTER_GIFT_PRESENT_CLOSE_INIT,
        CHARACTER_GIFT_PRESENT_CLOSE_LOOP,

        CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_INIT,
        CHARACTER_GIFT_BURNISH_MESSAGE_OPEN_LOOP,

        CHARACTER_GIFT_BURNISH_MESSAGE_CLOSE_INIT,
        CHARACTER_GIFT_BURNISH_MESSAGE_CLOSE_LOOP,

        CHARACTER_GIFT_TRUSTLV_UP_GAUGE_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_GAUGE_LOOP,
        CHARACTER_GIFT_TRUSTLV_UP_GAUGE_CLOSE,

        CHARACTER_GIFT_TRUSTLV_UP_OPEN_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_OPEN_LOOP,

        CHARACTER_GIFT_TRUSTLV_UP_DIALOG_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_DIALOG_LOOP,

        CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_DIALOG_CLOSE_LOOP,

        //信頼度ランクアップ報酬獲得演出に行くか、普通のアイテム獲得結果に戻る。
        CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_OPEN_LOOP,

        CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_REWARD_PRODUCTION_CLOSE_LOOP,

        CHARACTER_GIFT_TRUSTLV_UP_CLOSE_INIT,
        CHARACTER_GIFT_TRUSTLV_UP_CLOSE_LOOP,

        CHARACTER_GIFT_CLOSE_INIT,
        CHARACTER_GIFT_CLOSE_LOOP,

        CHARACTER_GIFT_CLOSE_END,

        CHARACTER_GIFT_GIFTING_API_INIT,
        CHARACTER_GIFT_GIFTING_API_LOOP,

        //ギフトボックスの残数頭数を取得する処理
        CHARACTER_GIFT_GIFT_MAX_CNT_API_INIT,
        CHARACTER_GIFT_GIFT_MAX_CNT_API_LOOP,

        GIFTING_DIALOG_OPEN_INIT,
 
        SET_FAVORITE_DIALOG_OPEN_INIT,
        SET_FAVORITE_DIALOG_OPEN_LOOP,

        SET_FAVORITE_API_INIT,
        SET_FAVORITE_API_LOOP,

        SET_FAVORITE_DIALOG_CLOSE_INIT,
        SET_FAVORITE_DIALOG_CLOSE_LOOP,
        
        ARROW_MOVE_LOOP,

        CHARA_BURNISH_API_INIT,
        CHARA_BURNISH_API_LOOP,

        CHARA_BURNISH_CANCEL_OPEN_INIT,
        CHARA_BURNISH_CANCEL_OPEN_LOOP,

        CHARA_BURNISH_CANCEL_MESSAGE_INIT,
        CHARA_BURNISH_CANCEL_MESSAGE_LOOP,

        CHARA_BURNISH_CANCEL_INPUT_WAIT,
        CHARA_BURNISH_CANCEL_CLOSE_INIT,
        CHARA_BURNISH_CANCEL_CLOSE_LOOP,

        CHARACTER_STORY_LIST_LOAD_INIT,
        CHARACTER_STORY_LIST_LOAD_LOOP,

        CHARACTER_STORY_LIST_OPEN_INIT,
        CHARACTER_STORY_LIST_OPEN_LOOP,

        CHARACTER_STORY_LIST_RETURN_ADV_OPEN_INIT,
        CHARACTER_STORY_LIST_RETURN_ADV_OPEN_LOOP,

        CHARACTER_STORY_ADV_CLOSE,

        CHARACTER_STORY_NEW_CONTENT_ANIM_INIT,
        CHARACTER_STORY_NEW_CONTENT_ANIM_LOOP,
        CHARACTER_STORY_LIST_CLOSE_INIT,
        CHARACTER_STORY_LIST_CLOSE_LOOP,

        ADV_INIT,
        ADV_WAIT,
        ADV_LOOP,

        CHARACTER_EQUIP_INFO_OPEN_START_INIT,

        CHARACTER_EQUIP_ACCESSORY_LIST_API_INIT,
        CHARACTER_EQUIP_ACCESSORY_LIST_API_LOOP,

        CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_INIT,
        CHARACTER_EQUIP_CHANGE_DIALOG_CLOSE_LOOP,

        //確認ポップアップ
        CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_INIT,
        CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_OPEN_LOOP,

        //確認ポップアップ
        CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_INIT,
        CHARACTER_EQUIP_ACCESSORY_CONFIRM_DIALOG_CLOSE_LOOP,

        //確認ポップアップ
        CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_INIT,
        CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_OPEN_LOOP,

        //確認ポップアップ
        CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_INIT,
        CHARACTER_EQUIP_ACCESSORY_AUTO_CONFIRM_DIALOG_CLOSE_LOOP,

        CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_INIT,
        CHARACTER_EQUIP_ACCESSORY_LIST_MAKE_LOOP,

        CHARACTER_EQUIP_UI_CREATE_INIT,

        CHARACTER_EQUIP_INPUT_WAIT_INIT,
        CHARACTER_EQUIP_INPUT_WAIT_LOOP,

        CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_INIT,
        CHARACTER_EQUIP_ACCESSORY_DIALOG_CREATE_LOOP,

        SET_SLOT_API_INIT,
        SET_SLOT_API_LOOP,

        CHARACTER_EQUIP_INFO_OPEN_INIT_FIRST,   //前回のキャラクター情報画面に戻ったとき

        CHARACTER_EQUIP_INFO_LOAD_INIT,         //装備情報表示に移動、初回アクセス時
        CHARACTER_EQUIP_INFO_LOAD_LOOP,

        CHARACTER_EQUIP_INFO_OPEN_INIT,         //装備情報表示時に一覧にあるアクセサリの紹介画面をオープン
        CHARACTER_EQUIP_INFO_OPEN_LOOP,         
        CHARACTER_EQUIP_INFO_CLOSE_INIT,        //装備情報表示時に一覧にあるアクセサリの紹介画面をクローズ
        CHARA_EQUIP_INFO_CLOSE_LOOP,

        CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_INIT,     //装備詳細から戻る時
        CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP_LOOP,
        CHARACTER_EQUIP_INFO_CLOSE_RETURN_TOP,

        CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_INIT,
        CHARACTER_EQUIP_ACCESSORY_LIST_OPEN_LOOP,
        
        CHARACTER_EQUIP_SORT_DIALOG_OPEN_INIT,
        CHARACTER_EQUIP_SORT_DIALOG_OPEN_LOOP,

        CHARACTER_EQUIP_SORT_DIALOG_CLOSE_INIT,
        CHARACTER_EQUIP_SORT_DIALOG_CLOSE_LOOP,

        CHARACTER_EQUIP_DIALOG_OPEN_INIT,
        CHARACTER_EQUIP_DIALOG_OPEN_LOOP,

        CHARACTER_EQUIP_DIALOG_CLOSE_INIT,
        CHARACTER_EQUIP_DIALOG_CLOSE_LOOP,

        CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_INIT,
        CHARACTER_EQUIP_ACCESSORY_LIST_CLOSE_LOOP,

        //改修シート可否確認時のパラメータ取得
        CHARACTER_REVISE_CHECK_API_INIT,
        CHARACTER_REVISE_CHECK_API_LOOP,
        //改修シート可否確認時のパラメータ取得後にUI作成
        CHARACTER_REVISE_CHECK_MAKE_UI_INIT,
        CHARACTER_REVISE_CHECK_MAKE_UI_LOOP,
        CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_INIT,
        CHARACTER_REVISE_CHECK_MAKE_UI_OPEN_LOOP,

        //ランクアップ
        CHARACTER_REVISE_RANK_UP_API_INIT,
        CHARACTER_REVISE_RANK_UP_API_LOOP,
        CHARACTER_REVISE_RANK_UP_LIST_API_INIT,
        CHARACTER_REVISE_RANK_UP_LIST_API_LOOP,
        CHARACTER_REVISE_RANK_UP_SR_DIALOG_LOAD,
        CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_RANK_UP_SR_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_RANK_UP_SR_DIALOG_CLOSE_LOOP,

        CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_RANK_UP_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_RANK_UP_DIALOG_CLOSE_LOOP,

        CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_INIT,
        CHARACTER_REVISE_RANK_UP_DIALOG_AFTER_LOOP,


        //シートコンプリート演出 + シート変更 + 再UI演出 + 再UI表示
        CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_INIT,
        CHARACTER_REVISE_SHEET_COMPLETE_EFFECT_LOOP,


        CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_SHEET_COMPLETE_DIALOG_CLOSE_LOOP,


        //特別改修UI作成
        CHARACTER_REVISE_SPECIAL_SHEET_CREATE_INIT,
        CHARACTER_REVISE_SPECIAL_SHEET_CREATE_LOOP,

        //特別改修一覧スクロール
        CHARACTER_REVISE_SPECIAL_SHEET_SCROLL_LOOP,

        //特別改修オープン演出
        CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_INIT,
        CHARACTER_REVISE_SPECIAL_SHEET_OPEN_EFFECT_LOOP,

        //特別改修コンプリート演出
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_INIT,
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_EFFECT_LOOP,
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_SPECIAL_SHEET_COMPLETE_DIALOG_CLOSE_LOOP,

        //強化API
        CHARACTER_REVISE_STRENGTH_API_INIT,
        CHARACTER_REVISE_STRENGTH_API_LOOP,
        CHARACTER_REVISE_STRENGTH_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_STRENGTH_DAILOG_OPEN_LOOP,
        CHARACTER_REVISE_STRENGTH_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_STRENGTH_DAILOG_CLOSE_LOOP,
        CHARACTER_REVISE_STRENGTH_DIALOG_BEFORE_INIT,
        CHARACTER_REVISE_STRENGTH_DAILOG_BEFORE_LOOP,

        CHARACTER_REVISE_UI_LOAD_INIT,
        CHARACTER_REVISE_UI_LOAD_LOOP,
        CHARACTER_REVISE_UI_OPEN_INIT,
        CHARACTER_REVISE_UI_OPEN_LOOP,

        CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_MATERIAL_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_MATERIAL_DIALOG_CLOSE_LOOP,

        GET_DROP_LOCATION_INIT,
        GET_DROP_LOCATION_LOOP,
        DROP_LOCATION_DIALOG_OPEN_INIT,
        DROP_LOCATION_DIALOG_OPEN_LOOP,
        DROP_LOCATION_DIALOG_CLOSE_INIT,
        DROP_LOCATION_DIALOG_CLOSE_LOOP,

        CHARACTER_REVISE_UI_CLOSE_INIT,
        CHARACTER_REVISE_UI_CLOSE_LOOP,
        CHARACTER_REVISE_FADE_OUT_INIT,
        CHARACTER_REVISE_FADE_OUT_LOOP,

        CHARACTER_REVISE_DIALOG_LOAD_INIT,
        CHARACTER_REVISE_DIALOG_LOAD_LOOP,
        CHARACTER_REVISE_DIALOG_OPEN_INIT,
        CHARACTER_REVISE_DIALOG_OPEN_LOOP,
        CHARACTER_REVISE_DIALOG_CLOSE_INIT,
        CHARACTER_REVISE_DIALOG_CLOSE_LOOP,

        CHARACTER_SHEET_DIALOG_LOAD_INIT,
        CHARACTER_SHEET_DIALOG_LOAD_LOOP,
        CHARACTER_SHEET_DIALOG_OPEN_INIT,
        CHARACTER_SHEET_DIALOG_OPEN_LOOP,
        CHARACTER_SHEET_DIALOG_CLOSE_INIT,
        CHARACTER_SHEET_DIALOG_CLOSE_LOOP,

        CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_INIT,
        CHARACTER_INFO_CHANGE_BACKGROUND_LOAD_LOOP,

        CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_INIT,
        CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INFO_LOOP,
        
        CHARACTER_INFO_CHANGE_BACKGROUND_API_INIT,
        CHARACTER_INFO_CHANGE_BACKGROUND_API_LOOP,

        CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_INIT,
        CHARACTER_INFO_CHANGE_BACKGROUND_OPEN_LOOP,

        CHANGE_BACKGROUND_DATA_LOAD_INIT,
        CHANGE_BACKGROUND_DATA_LOAD_WAIT,

        CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_INIT,
        CHARACTER_INFO_CHANGE_BACKGROUND_CLOSE_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_CHARA_GROUP_ID_LOAD_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_LOAD_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_LOAD_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INFO_LOOP,
        
        CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_CHANGE_CHARA_API_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_API_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_API_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_OPEN_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_OPEN_LOOP,
        CHANGE_COSTUME_CHARA_FADE_OUT,
        CHANGE_COSTUME_CHARA_FADE_OUT_WAIT,
        CHANGE_COSTUME_DATA_LOAD_WAIT,
        CHANGE_COSTUME_CHARA_FADE_IN_WAIT,

        CHARACTER_INFO_CHANGE_COSTUME_VOICE_LOAD_LOOP,

        CHARACTER_INFO_CHANGE_COSTUME_CLOSE_INIT,
        CHARACTER_INFO_CHANGE_COSTUME_CLOSE_LOOP,

        CHARACTER_INFO_SUB_FAVORITE_OPEN_INIT,
        CHARACTER_INFO_SUB_FAVORITE_OPEN_LOOP,

        CHARACTER_INFO_SUB_FAVORITE_CLOSE_INIT,
        CHARACTER_INFO_SUB_FAVORITE_CLOSE_LOOP,
        
        CHARACTER_INFO_SUB_FAVORITE_API_INIT,
        CHARACTER_INFO_SUB_FAVORITE_API_LOOP,
		
        /// <summary>
        /// DIALOG_LOOP and ERROR_DIALOG_LOOP are separate members, so a check for one does not
        /// match the other.
        /// </summary>
        DIALOG_LOOP,
		
        /// <summary>
        /// HandleError writes this state directly while the error dialog is open, and leaves it
        /// only through that dialog's close callback.
        /// </summary>
        ERROR_DIALOG_LOOP,
		
		CLOSE_INIT,
        CLOSE_LOOP,
        CLOSE_GOTO_SQ_PARTY_INIT,    
        CLOSE_GOTO_SQ_PARTY_LOOP,  
        CLOSE_GOTO_SQ_QUEST_INIT,    
        CLOSE_GOTO_SQ_QUEST_LOOP,   
        CLOSE,
        RETURN_LIST,
        MOVE_CHARACTER_BURNISH,
        MOVE_CHARACTER_EQUIP,
        MOVE_CHARACTER_REVISE,
		
		ERROR_FINISH,

        DETAIL_LOAD_LOOP,
        DETAIL_OPEN_INIT,
        DETAIL_OPEN_LOOP,
        DETAIL_CLOSE_INIT,
        DETAIL_CLOSE_LOOP,

        TUTORIAL_LOAD_INIT,
        TUTORIAL_LOAD_LOOP,
        TUTORIAL_INIT,
        TUTORIAL_LOOP,
        TUTORIAL_BURNISH_GUIDE_INIT,
        TUTORIAL_BURNISH_GUIDE_LOOP,
        TUTORIAL_BURNISH_CANCEL_INIT,
        TUTORIAL_BURNISH_CANCEL_LOOP,
        TUTORIAL_GIFT_GUIDE_INIT,
        TUTORIAL_GIFT_GUIDE_LOOP,
        TUTORIAL_GIFT_TAP_INIT,
        TUTORIAL_GIFT_TAP_LOOP,
        TUTORIAL_GIFT_INIT,
        TUTORIAL_GIFT_LOOP,
        TUTORIAL_PROGRESS_API_INIT,
        TUTORIAL_PROGRESS_API_LOOP,
        TUTORIAL_HELP_IMAGE_INIT,
        TUTORIAL_HELP_IMAGE_OPEN_INIT,
        TUTORIAL_HELP_IMAGE_OPEN_LOOP,
        TUTORIAL_HELP_IMAGE_WAIT_LOOP,
        TUTORIAL_HELP_IMAGE_END_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_INIT,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_OPEN_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_WAIT_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_INIT,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_OPEN_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_WAIT_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_INIT,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CONFIRMATION_DIALOG_CLOSE_LOOP,
        TRUST_STATE_SETTING_INIT,
        TRUST_STATE_SETTING_WAIT_LOOP,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_INIT,
        FACIAL_EXPRESSION_AND_SPEECH_DIALOG_CLOSE_LOOP,
    }

    //////////////////////

        //キャラクタ―情報画面サウンドキー
    public static readonly string VOICE_LOAD_KEY = "character_info_voice";
    
    /////// プロパティ ///////
    private MODE m_Mode;
    /// <summary>モード</summary>
    public MODE mode {
        get {
            return m_Mode;
        }
        set {
            // The new value is stored first, so it is kept even when no SQ manager exists to be
            // told about it. For example, mode = MODE.INPUT_WAIT_INIT stores that value and passes
            // the string "INPUT_WAIT_INIT".
            m_Mode = value;

            // The null check lets mode be assigned before the manager is set; in that case the
            // change is only stored and not reported.
            if (SA.m_SQManager != null) {
                SA.m_SQManager.SetCurrentSQMode(m_Mode.ToString());
            }
        }
    }

    /// <summary>
    /// This is the state HandleError returns to. It is read when the error dialog closes, not when
    /// the error is raised, so a value assigned between those two moments wins.
    /// </summary>
    private MODE m_RecoverMode;
    /// <summary>モード</summary>
    public MODE recoverMode {
        get {
            return m_RecoverMode;
        }
        set {
            // Unlike the mode setter, this setter only stores the value and reports nothing to the
            // SQ manager.
            m_RecoverMode = value;
        }
    }

    /// <summary>
    /// Defaults to false; nothing in this class ever sets it.
    /// </summary>
    public bool isFirstVisit { get; set; }
    /// <summary>
    /// IsTriggerTutorial overwrites this on every call, whether or not it returns true.
    /// </summary>
    public TutorialManager.CATEGORY TutorialCategory;
    /// <summary>
    /// Overwritten on every call to IsTriggerTutorial together with TutorialCategory, so it always
    /// matches the most recently checked category.
    /// </summary>
    public MODE TutorialRecoverMode;

    /// <summary>
    /// Starts as true, so any code reading clickLock sees it locked until something assigns false.
    /// </summary>
    private bool m_ClickLock = true;
    public bool clickLock {
        get {
            return m_ClickLock;
        }
        set {
            m_ClickLock = value;
        }
    }

    /// <summary>
    /// Starts at SCENE_MOVEMODE_CHARA_INFO; the setter only stores the value and has no side
    /// effect.
    /// </summary>
    private CharacterInfo_State_Scene_MoveMode m_SceneMovemode = CharacterInfo_State_Scene_MoveMode.SCENE_MOVEMODE_CHARA_INFO;
    /// <summary>
    /// シーン移動モード
    /// </summary>
    public CharacterInfo_State_Scene_MoveMode sceneMovemode {
        get {
            return m_SceneMovemode;
        }
        set {
            m_SceneMovemode = value;
        }
    }


    /// <summary>
    /// Empty string until a scenario is stored; the getter returns it unchanged, with no check that
    /// it holds an ID.
    /// </summary>
    private string m_CharaStorySelectedScenarioID = string.Empty;
    /// <summary> キャラクターストーリー選択画面で選択したscenarioID </summary>
    public string charaStorySelectedScenarioID {
        get {
            return m_CharaStorySelectedScenarioID;
        }
        set {
            m_CharaStorySelectedScenarioID = value;
        }
    }

    /// <summary>
    /// False until a selection stores the read state of the chosen scenario.
    /// </summary>
    private bool m_CharaStorySelectedIsRead = false;
    /// <summary> キャラクターストーリー選択画面で選択したシナリオの既読情報 </summary>
    public bool charaStorySelectedIsRead {
        get {
            return m_CharaStorySelectedIsRead;
        }
        set {
            m_CharaStorySelectedIsRead = value;
        }
    }

    /// <summary>
    /// Null until assigned; nothing in this class creates or releases it.
    /// </summary>
    public SQ_AdventureCtrl sqAdventureCtrl { get; set; }

    /// メソッド ///

    /// <summary>エラーダイアログを表示し、閉じたら復帰モードに戻す</summary>
    public void HandleError(string responceCode) {

        // Writes the field rather than the mode property, so SetCurrentSQMode is not called for
        // the error state.
        m_Mode = MODE.ERROR_DIALOG_LOOP;

        // The callback ignores the error type it receives, so every kind of error leads back to
        // the same recover mode.
        Action<APIErrorDialogCtrl.ERROR_TYPE> callback = (APIErrorDialogCtrl.ERROR_TYPE errorType) =>
        {
            // This also writes the field directly, so the return to the recover mode is not
            // reported to the SQ manager either. For example, with recoverMode = INPUT_WAIT_INIT,
            // closing the dialog leaves mode at INPUT_WAIT_INIT; if recoverMode was never set, the
            // screen returns to NONE.
            this.m_Mode = this.m_RecoverMode;
        };
        // The response code is passed through as given, and the last two arguments are the same
        // for every call made from here.
        SA.m_APIErrorDialogCtrl.OpenErrorDialog(responceCode, callback, string.Empty, true);
    }

    /// <summary>
    /// A true result tells the caller to start the tutorial for this category; a false result means
    /// it is skipped. Both fields are assigned before any check, so a false result still leaves
    /// them pointing at this category and return mode.
    /// </summary>
    public bool IsTriggerTutorial(TutorialManager.CATEGORY category, MODE tutorialRecoverMode) {
        TutorialCategory = category;
        TutorialRecoverMode = tutorialRecoverMode;

        // 完全終了したもしくははじめて到達していない（キャラバーニッシュアップデートのため
        var isFinish = !SVO.on_view_chara.burnish_flg && PlayerPrefs.GetInt(OutGameConst.key_FinishedCharacterInfoTutorialTips, 0) != 0;
        // isFinish is true only when the burnish flag of SVO.on_view_chara is false and the stored
        // int under key_FinishedCharacterInfoTutorialTips is nonzero. For example, with the flag
        // false and a stored 1, the method returns false at once. With the flag true, or with the
        // key missing so it reads as 0, the per-category check below decides.
        if (isFinish) {
            return false;
        }

        // 各チュートリアルの管理処理に移行
        if (!SVO.user_data.IsFinishedTutorial(TutorialCategory)) {
            // Returns true when SVO.user_data has not yet marked this category as finished, so an
            // unfinished category always triggers once the isFinish shortcut has not applied.
            return true;
        }

        // This is reached only when the category is already finished, so the tutorial is not shown
        // again.
        return false;
    }
}
