/*
 * Displays one helper player as a row in the quest helper list. Make fills the name, rank,
 * last-login text, follow icon and award from a HelperVO, and wires the row and info buttons to
 * the stored callbacks. SetFavoriteChara then shows one of that helper's favorite characters, so
 * Make must run first because SetFavoriteChara reads the HelperVO and QuestVO that Make stores.
 * The face image loads asynchronously. A serial number makes sure only the newest load writes to
 * the image, and IsLoaded reports whether that load has finished.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestHelperCtrl : MonoBehaviour
{
    [SerializeField]
	private Text m_PlayerName;
    [SerializeField]
	private Text m_LevelText;
    [SerializeField]
	private Text m_CharaName;
    [SerializeField]
	private Text m_LeaderSkillName;
    [SerializeField]
	private Text m_LeaderSkillEffect;
    [SerializeField]
	private Text m_LeaderSkillDescription;
    [SerializeField]
	private Image m_FollowStateIconImage;
    [SerializeField]
	private Sprite[] m_FollowIconSpritArry;
    [SerializeField]
	private Text m_PlayerRank;
    [SerializeField]
	private Text m_LastLoginText;
    [SerializeField]
	private Image m_CharaFaceImage;

    /// <summary>
    /// False from the start of each face load until the newest load's callback runs, whatever that
    /// callback gets.
    /// </summary>
    private bool m_IsLoaded;

    /// <summary>
    /// Incremented once per face load. A callback compares the value it captured against this
    /// field. For example, if load 3 is still pending when load 4 starts, load 3's callback sees 3
    /// != 4 and returns without touching the image.
    /// </summary>
    private int m_FaceLoadSerial;

	[SerializeField]
	private ButtonCtrl m_ButtonCtrl;

	[SerializeField]
	private ButtonCtrl m_InfoButton;

	[SerializeField]
	private Transform m_PlayerLvTransform;

	[SerializeField]
	private Transform m_SkillDescriptionTransform;

	[SerializeField]
	private SlideContentCtrl m_SlideCtrl;

	[SerializeField]
	private GameObject m_ElementIconPrefab;

	[SerializeField]
	private Transform m_ElementIconEmitter;

	[SerializeField]
	private Vector2 m_ElementIconSize;

    [SerializeField]
    private Text m_TextTotlaPowerParam;
    [SerializeField]
    private Text m_TextTotlaPowerValue;

	[SerializeField]
	private AwardDisplayCtrl m_AwardDisplayCtrl;

	private Action<HelperVO> m_OnHelperClickCallback;

	private Action<HelperVO> m_OnHelperDetailClickCallback;

	private HelperVO m_HelperVO;

	private QuestVO m_QuestVO;

	private ElementIconCtrl m_ElementIconCtrl;

    public bool IsLoaded()
    {
        return m_IsLoaded;
    }

	private void OnDestroy()
	{
		m_FollowStateIconImage.sprite = null;
		m_CharaFaceImage.sprite = null;
		for (int i = 0; i < m_FollowIconSpritArry.Length; i++)
		{
			m_FollowIconSpritArry[i] = null;
		}
		m_ElementIconPrefab = null;
		m_ElementIconCtrl = null;
	}

    /// <summary>
	/// フレンドボタンを押したときのコールバック関数登録
	/// </summary>
	/// <param name="a_OnHelperClickCallback"></param>
	public void SetOnHelperClickCallback(Action<HelperVO> a_OnHelperClickCallback)
	{
        m_OnHelperClickCallback = a_OnHelperClickCallback;
	}

	/// <summary>
	/// The detail callback is only reached through the info button, and the click sound plays only
	/// when a callback has been registered.
	/// </summary>
	public void SetOnClickHelperDetaolCallback(Action<HelperVO> a_OnHelperClickCallback)
	{
		m_OnHelperDetailClickCallback = a_OnHelperClickCallback;
	}

	public SlideContentCtrl GetSlideContent()
	{
		return this.m_SlideCtrl;
	}

	public void SetActiveInfoButton(bool active)
	{
		m_InfoButton.gameObject.SetActive(active);
	}

	public void SetButtonInteractiveNoChangeColor(bool enable)
	{
		m_ButtonCtrl.SetInteractiveNoChangeColor(enable);
	}

    /// <summary>
    /// a_HelperVO.relation is used directly as an index into m_FollowIconSpritArry, so it must lie
    /// within that array's bounds.
    /// </summary>
    public void Make(HelperVO a_HelperVO, QuestVO a_QuestVO)
    {
        m_HelperVO = a_HelperVO;
        m_QuestVO = a_QuestVO;
        m_PlayerName.text = m_HelperVO.user_name;
        m_LeaderSkillEffect.text = text_mast_Proxy.Get_string("LEADER_SKILL_EFFECT_TEXT");
        if (m_FollowStateIconImage != null)
        {
            m_FollowStateIconImage.sprite = m_FollowIconSpritArry[a_HelperVO.relation];
        }
        m_PlayerRank.text = string.Empty + a_HelperVO.rank;
		
		// LastLoginは日付単位で処理する
		if(a_HelperVO.m_LastLoginDay != 0)
		{
			m_LastLoginText.text = a_HelperVO.m_LastLoginDay.ToString() + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_DAY");
		}
		else if(a_HelperVO.m_LastLoginHours > 1)
		{
			m_LastLoginText.text = a_HelperVO.m_LastLoginHours.ToString() + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_HOUR");
		}
		else
		{
			m_LastLoginText.text = a_HelperVO.m_LastLoginMinutes.ToString() + text_mast_Proxy.Get_string("HELPER_LAST_LOGIN_TIME_MINUTES");
		}

		if (m_ButtonCtrl != null)
		{
			// Both the callback field and m_HelperVO are read at click time. A callback registered
			// after Make still fires, and a row refilled by a later Make reports its new helper.
			m_ButtonCtrl.SetOnPointerClickCallback(delegate
			{
				if (m_OnHelperClickCallback != null)
				{
					m_OnHelperClickCallback(m_HelperVO);
				}
			});
		}

		if (m_InfoButton != null)
		{
			m_InfoButton.SetOnPointerClickCallback(delegate
			{
                if (m_OnHelperDetailClickCallback != null)
				{
					SA.m_SoundManagerCtrl.PlayCommonSE(0);
					m_OnHelperDetailClickCallback(m_HelperVO);
				}
			});
		}
		
		// The award display is hidden for a null or empty award id, and Init runs only when an id
		// is present.
		bool bAwardID = !m_HelperVO.award_id.IsNullOrNullStringOrEmpty();
		m_AwardDisplayCtrl.SetActive(bAwardID);
		if (bAwardID)
		{
			m_AwardDisplayCtrl.Init(m_HelperVO.award_id);
		}
	}

	/// <summary>
	/// The second argument is true only for SUB_DEFAULT. The returned CharaVO is used without a
	/// null check. QuestHelperListCtrl.UpdateList only keeps helpers whose GetCharaVO for the same
	/// index is non-null.
	/// </summary>
	public void SetFavoriteChara(FavoriteCharaIndex a_FavoriteCharaIndex)
	{
		CharaVO charaVO = m_HelperVO.favorite.GetCharaVO(a_FavoriteCharaIndex, a_FavoriteCharaIndex == FavoriteCharaIndex.SUB_DEFAULT);
		charaVO.GetClientMasterWithQuest();
		m_LevelText.text = charaVO.level.ToString();
		m_CharaName.text = charaVO.m_chara_mast_VO.chara_name;
		m_LeaderSkillName.text = charaVO.GetLeaderSkillByCharacterRank().leader_skill_name;
		m_LeaderSkillDescription.text = charaVO.GetLeaderSkillByCharacterRank().leader_skill_desc;
        m_TextTotlaPowerParam.text = text_mast_Proxy.Get_string("HELPER_TOTAL_POWER_TEXT");
        m_TextTotlaPowerValue.text = charaVO.total_power.ToString();
		// The element icon is instantiated once per row and reused by later calls, so a recycled
		// row does not stack icons.
		if (m_ElementIconCtrl == null)
		{
			m_ElementIconCtrl = PrefabHolder.InstantiatePrefabTo<ElementIconCtrl>(m_ElementIconPrefab, m_ElementIconEmitter);
		}
		m_ElementIconCtrl.gameObject.SetActive(true);
		m_ElementIconCtrl.GetComponent<RectTransform>().sizeDelta = m_ElementIconSize;
		m_ElementIconCtrl.Init(charaVO.element);
		// The face stays hidden until a load for this call delivers a texture. It remains hidden
		// if the texture is null or the load is superseded.
		m_CharaFaceImage.gameObject.SetActive(false);

        string chara_id = charaVO.chara_id;
		string img_id = charaVO.chara_id;

		// The quest may swap in a different character id. The costume is used for the image only
		// when the id was not swapped. For example, chara "A" with costume "C" loads ("A", "C")
		// when nothing changes. If the quest maps "A" to "B", it loads ("B", "A"), because img_id
		// keeps the original chara id.
		if (m_QuestVO != null)
		{
			chara_id = battle_quest_chara_set_mast_Proxy.GetChangeCharaId(m_QuestVO.chapter_id, m_QuestVO.quest_id, chara_id);
		}

		if(chara_id == charaVO.chara_id)
		{
			if (!charaVO.costume_id.IsNullOrNullStringOrEmpty())
			{
				img_id = charaVO.costume_id;
			}
		}

        // Cleared before the async load; the callback of the latest load sets it back in every
        // path, including a destroyed image or a null texture.
        m_IsLoaded = false;
        int loadSerial = ++m_FaceLoadSerial;
        ResourceUtil.LoadCharaFaceImage(chara_id, img_id, delegate (Texture2D tex)
        {
            // A superseded load returns without setting m_IsLoaded, leaving that to the newest
            // load's callback.
            if (loadSerial != m_FaceLoadSerial)
            {
                return;
            }
            if (m_CharaFaceImage == null)
            {
                m_IsLoaded = true;
                return;
            }
            if (tex == null)
            {
                m_IsLoaded = true;
                return;
            }

            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            m_CharaFaceImage.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), Vector2.zero);
            m_CharaFaceImage.gameObject.SetActive(true);
            m_IsLoaded = true;
            return;
        });
    }
}
