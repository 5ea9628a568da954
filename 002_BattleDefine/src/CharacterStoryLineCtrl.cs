/*
 * Drives one row of a character story list. Make binds a story's condition master data, lays the
 * row out for Main/Costume or Sub stories, and fills the lock, new and read state through
 * UpdateLine. Sub rows also load the related character's profile image asynchronously and set
 * m_IsLoadComplete when it arrives. Clicks on the row's button go through OnClickCallback to the
 * handler set by SetOnClickCallback, which receives this row. IsLock and IsRead report the state
 * last applied by UpdateLine or SetActiveNewMark.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterStoryLineCtrl : MonoBehaviour
{
    [SerializeField]
    SimpleButtonCtrl m_SimpleButtonCtrl;
    [SerializeField]
    Text m_CharaStoryIdText;
    [SerializeField]
    Image m_NewIcon;
    [SerializeField]
    Image m_LockIcon;
    [SerializeField]
    Image m_ReadIcon;
    [SerializeField]
    GameObject m_WindowBaseOpen;
    [SerializeField]
    GameObject m_WindowBaseClose;
    [SerializeField]
    Image m_CharacterFace;
    [SerializeField]
    Text m_ScenarioNumText;
    [SerializeField]
    Text m_ScenarioName;
    [SerializeField]
    Text m_UnlockTitleText;
    [SerializeField]
    Text m_UnlockText;
    [SerializeField]
    RectTransform scenarioNumberObjects;
    [SerializeField]
    RectTransform scenarioNameObject;

    /// <summary>
    /// Condition master data of the bound story; UpdateLine and GetScenarioID read it, so Make must
    /// run first, and AllDestroyGameObjectAndCtrl clears it.
    /// </summary>
    private chara_story_condition_mast_VO m_chara_story_condition_mast_VO;
    private System.Action<CharacterStoryLineCtrl> m_OnClickCallback;
    private bool m_IsLock = false;
    /// <summary>
    /// True while the story is unread; IsRead returns its negation.
    /// </summary>
    private bool m_NewIconFlg = false;
    
    /// <summary>
    /// Make sets this false at its start; only the Sub path's image callback sets it true.
    /// </summary>
    public bool m_IsLoadComplete { get; private set; }

    public void AllDestroyGameObjectAndCtrl()
    {
        m_chara_story_condition_mast_VO = null;
        if (m_CharacterFace != null)
        {
            // Clears the face sprite along with the bound data.
            m_CharacterFace.sprite = null;
        }
    }

    public void Make(CharaStoryVO storyVo, CharaStoryListVO.STORY_TYPE storyType)
    {
        m_IsLoadComplete = false;
        m_chara_story_condition_mast_VO = storyVo.m_chara_story_condition_mast_VO;

        m_CharaStoryIdText.text = "ID:" + m_chara_story_condition_mast_VO.scenario_id;
        // The button always calls this row's OnClickCallback, which forwards to the handler
        // current at click time, so the handler can be replaced without rebinding the button.
        m_SimpleButtonCtrl.SetOnPointerClickCallback(OnClickCallback);

        // storyType -> Main/Costume = 同じBAR, Sub = 人の顔が載っているBAR
        SetScenarioPosition(storyType);
        // Runs before the face image arrives, so the lock state and texts appear at once.
        UpdateLine(storyVo);

        if (storyType == CharaStoryListVO.STORY_TYPE.SUB)
        {
            // Subの場合
            m_CharacterFace.gameObject.SetActive(true);

            // キャラの顔の取得
            string charId = storyVo.m_chara_story_condition_mast_VO.relation_chara_id;
            // The image arrives in a callback, possibly after the row is destroyed; Unity's
            // overloaded null check on the Image stops the callback in that case.
            ResourceUtil.LoadCharaProfileImage(charId, (Texture2D a_Texture) =>
            {
                if (m_CharacterFace == null)
                {
                    return;
                }

                // The sprite's pivot is on the left edge, halfway up, and the Image takes the
                // texture's pixel size before the face position is applied.
                Sprite sprite = Sprite.Create(a_Texture, new Rect(0.0f, 0.0f, a_Texture.width, a_Texture.height), new Vector2(0.0f, 0.5f));
                m_CharacterFace.sprite = sprite;
                m_CharacterFace.rectTransform.sizeDelta = new Vector2(a_Texture.width, a_Texture.height);

                // 表示の中心位置をキャラのセンターポディショに合わせる
                ResourceUtil.SetCenterFacePosPoseImage(charId, m_CharacterFace);

                m_IsLoadComplete = true;
            }
            );

            

        }
        else
        {
            // MainかCostumeの場合
            m_CharacterFace.gameObject.SetActive(false);

            // Main and Costume rows show the scenario title in the number text; Sub rows leave
            // that text unchanged.
            m_ScenarioNumText.text = m_chara_story_condition_mast_VO.scenario_title;
        }
    }

    // storyType - Main/Costume = 同じBAR, Sub = 人の顔が載っているBAR、 別々なので、見えないObjectの位置もそれに合わせる。
    private void SetScenarioPosition(CharaStoryListVO.STORY_TYPE type)
    {
        // Compared with Main/Costume, Sub rows shift the number objects 150.2 units and the name
        // 133.5 units to the right and also place the face image; the Y values are the same in
        // both layouts.
        switch(type)
        {
            case CharaStoryListVO.STORY_TYPE.MAIN:
            case CharaStoryListVO.STORY_TYPE.COSTUME:
                scenarioNumberObjects.anchoredPosition = mainModeScenarioNumberObjectPosition;
                scenarioNameObject.anchoredPosition = mainModeScenarioNamePosition;
                break;
            case CharaStoryListVO.STORY_TYPE.SUB:
                scenarioNumberObjects.anchoredPosition = subModeScenarioNumberObjectPosition;
                scenarioNameObject.anchoredPosition = subModeScenarioNamePosition;
                m_CharacterFace.rectTransform.anchoredPosition = characterFacePosition;
                break;
        }
    }

    public void UpdateLine(CharaStoryVO storyVo)
    {
        // NewかRead
        bool bNew = !storyVo.read;
        
        // ロック状態
        bool bLock = !storyVo.open;
        m_IsLock = bLock;
        m_NewIconFlg = bNew;

        // ウィンドウ枠
        m_WindowBaseOpen.SetActive(!m_IsLock);
        m_WindowBaseClose.SetActive(m_IsLock);

        // Locked rows build the unlock text from up to three conditions: costume, character level
        // above 0, and trust level above 0. Example: a non-costume story needing level 20 and
        // trust level 3 gets two lines, the level line and then the trust line.
        if (m_IsLock)
        {
            // BOXタイトル文言
            m_UnlockTitleText.text = text_mast_Proxy.Get_string("CHARACTER_STORY_UNLOCK_TITLE_TEXT");
            
            // 解放条件文言
            m_UnlockText.text = string.Empty;

            // コスチュームストーリーの場合
            if(m_chara_story_condition_mast_VO.scenario_type == CharaStoryVO.SCENARIO_TYPE_COSTUME)
            {
                m_UnlockText.text = string.Format(text_mast_Proxy.Get_string("CHARACTER_STORY_OPEN_COSTUME"), storyVo.GetCostumeName());
            }

            // 解放CharaLevel条件
            if(m_chara_story_condition_mast_VO.chara_level > 0)
            {
                // A line break is added only after earlier text, so a single condition has no
                // leading break.
                if(string.IsNullOrEmpty(m_UnlockText.text) == false)
                {
                    m_UnlockText.text += "\n";
                }
                m_UnlockText.text += string.Format(text_mast_Proxy.Get_string("CHARACTER_STORY_OPEN_LEVEL"), m_chara_story_condition_mast_VO.chara_level);
            }

            // 解放CharaTrustLevel条件
            if(m_chara_story_condition_mast_VO.chara_trust_level > 0)
            {
                if (string.IsNullOrEmpty(m_UnlockText.text) == false)
                {
                    m_UnlockText.text += "\n";
                }
                m_UnlockText.text += string.Format(text_mast_Proxy.Get_string("CHARACTER_STORY_OPEN_TRUST_LEVEL"), m_chara_story_condition_mast_VO.chara_trust_level);
            }

            // While locked, the lock icon replaces both the new and read icons.
            m_LockIcon.gameObject.SetActive(true);
            m_NewIcon.gameObject.SetActive(false);
            m_ReadIcon.gameObject.SetActive(false);
        }
        else
        {
            m_LockIcon.gameObject.SetActive(false);

            // The scenario name is set only when unlocked; a locked row keeps whatever name text
            // it had.
            m_ScenarioName.text = m_chara_story_condition_mast_VO.scenario_name;

            m_LockIcon.gameObject.SetActive(false);
            // Exactly one of the new and read icons is shown.
            m_NewIcon.gameObject.SetActive(m_NewIconFlg);
            m_ReadIcon.gameObject.SetActive(!m_NewIconFlg);
        }
    }

    public void SetOnClickCallback(System.Action<CharacterStoryLineCtrl> a_OnClickCallback)
    {
        m_OnClickCallback = a_OnClickCallback;
    }

    public void OnClickCallback()
    {
        // A row without a handler ignores clicks.
        if(m_OnClickCallback == null)
        {
            return;
        }

        m_OnClickCallback(this);
    }

    public string GetScenarioID()
    {
        return m_chara_story_condition_mast_VO.scenario_id;
    }

    public bool IsLock()
    {
        return m_IsLock;
    }

    public bool IsRead()
    {
        return (m_NewIconFlg == false);
    }

    // 最近見た場所で必要
    public void SetActiveNewMark(bool a_Active)
    {
        // Updating the flag too keeps IsRead in step with the shown mark.
        m_NewIcon.gameObject.SetActive(a_Active);
        m_NewIconFlg = a_Active;
    }


    // ベストな状態でのスクリーンの位置 -> サブ用　と　メイン&コスチューム用
    private static readonly Vector2 mainModeScenarioNumberObjectPosition = new Vector2(-176.2f, 25.1f);
    private static readonly Vector2 subModeScenarioNumberObjectPosition = new Vector2(-26f, 25.1f);

    private static readonly Vector2 mainModeScenarioNamePosition = new Vector2(-238f, -60f);
    private static readonly Vector2 subModeScenarioNamePosition = new Vector2(-104.5f, -60);

    // キャラクターのセンターポディションを設定した時の基準値
    private static readonly Vector2 characterFacePosition = new Vector2(-418f, -546f);
}
