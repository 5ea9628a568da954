/*
 * Drives the character detail board. It fills the board's labels, gauges and icons from the
 * character in SVO.on_view_chara, and switches between the info panel and five sub-panels:
 * background, costume, story, equip and gift. LoadAsyncCtrl loads each sub-panel controller on
 * demand and registers its status object in m_StatusObjects, so ChangeInformation can show one
 * panel at a time. UpdateInfomation fans out to the Set* helpers, which write into the
 * inspector-wired fields. OpenRq and CloseRq only record a request, and Update carries it out once
 * the Animator rests in the opposite loop state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class CharacterInfoBoardCtrl : MonoBehaviour {

	/// <summary>
	/// Each value maps to the m_StatusObjects slot equal to the value minus one, so Info is slot 0
	/// and Gift is slot 5. None maps to -1, so ChangeInformation(None) hides every panel.
	/// </summary>
	public enum StatusType {
		None,
		Info,
		Background,
		Costume,
		Story,
		Equip,
		Gift,
	}

	[SerializeField]
	private GameObject m_StatusObject;
	[SerializeField]
	private GameObject m_CharactorViewButton;
	[SerializeField]
	private GameObject m_CharacterFacialExpressionAndSpeechButton;
	/// <summary>
	/// There is one slot per StatusType other than None. Awake fills slot 0; slots 1 to 5 are
	/// filled only when the matching LoadAsyncCtrl callback runs, and ChangeInformation skips null
	/// slots.
	/// </summary>
	private GameObject[] m_StatusObjects = new GameObject[6];

	private ChangeBackgroundCtrl  m_ChangeBackgroundCtrl;
	private ChangeCostumeCtrl  m_ChangeCostumeCtrl;
	private CharacterStoryListCtrl  m_CharacterStroyListCtrl;
	private CharacterEquipInfoCtrl m_CharacterEquipInfoCtrl;
	private CharacterGiftBoardCtrl m_CharacterGiftBoardCtrl;

    public ChangeBackgroundCtrl changeBackgroundCtrl
    {
        get { return m_ChangeBackgroundCtrl; }
    }

    public ChangeCostumeCtrl changeCostumeCtrl
    {
        get { return m_ChangeCostumeCtrl; }
    }

    public CharacterStoryListCtrl characterStoryListCtrl
    {
        get { return m_CharacterStroyListCtrl; }
        set { m_CharacterStroyListCtrl = value; }
    }

    public CharacterEquipInfoCtrl characterEquipInfoCtrl
    {
        get { return m_CharacterEquipInfoCtrl; }
    }

    public CharacterGiftBoardCtrl characterGiftBoardCtrl
    {
        get { return m_CharacterGiftBoardCtrl; }
    }

	[SerializeField]
	private Image m_Background;

	[SerializeField]
	private Text m_CharaKanaNameText;
	[SerializeField]
	private Text m_CharaKanjiNameText;
	[SerializeField]
	private Image m_RarityIcon;
	[SerializeField]
	private Sprite[] m_RaritySprites;
	[SerializeField]
    private RectTransform m_ElementIconParent;
	[SerializeField]
	private Text m_CharaTypeNameText;
	[SerializeField]
	private Text m_ElementNameText;
	[SerializeField]
	private Text m_LevelText;
	[SerializeField]
	private Text m_ExpText;
	[SerializeField]
	private Image m_EXPGageImage;
	[SerializeField]
	private Text m_TrustLevelText;
	[SerializeField]
	private Text m_TrustExpText;
	[SerializeField]
	private Image m_TrustExpGageImage;
	[SerializeField]
	private Text m_AttackText;
	[SerializeField]
	private Text m_DeffenseText;
	[SerializeField]
	private Text m_HpText;
	[SerializeField]
	private Text m_TechText;
	[SerializeField]
	private Text m_LuckText;
	[SerializeField]
	private Text m_SpeedText;
	[SerializeField]
	private GameObject[] m_RankStars = new GameObject[2];

	[SerializeField]
	private Text m_AbilityBloomCntText;

	[SerializeField]
	private Text m_DefaultSkilNameText;
	[SerializeField]
	private Text m_DefaultSkilDescriptionText;
	[SerializeField]
	private Text m_SpecialSkilNameText;
	[SerializeField]
	private Text m_SpecialSkilDescriptionText;
	[SerializeField]
	private Text m_LeaderSkilNameText;
	[SerializeField]
	private Text m_LeaderSkilDescriptionText;

	[SerializeField]
	private CharaTypeIconCtrl m_CharaTypeIconCtrl;
	[SerializeField]
	private Text[] m_BoardTests;

	/// <summary>
	/// Format string read once in Awake; SetExpLevel and SetTrustLevel pass the points still needed
	/// as its single format argument.
	/// </summary>
	private string m_ReachNextLevelLabel;

    /// <summary>
    /// Set to true at the start of LoadAsyncCtrl and back to false inside the load callback, once
    /// the prefab has been instantiated.
    /// </summary>
    public bool IsLoadCtrl { get; private set; }

    [SerializeField]
    private GameObject m_IPhoneXCharacterInfoBoardBackgroundObject;

    private void Awake()
    {
		m_Background.enabled = true;
        m_IPhoneXCharacterInfoBoardBackgroundObject.SetActive(false);
		// The Animator must sit on this same GameObject, because Update, IsOpen and IsClose all
		// use it.
		m_Animator = GetComponent<Animator>();

		m_baseDebug.on = true;

		// The info panel is the serialized object, so it is the only panel available before any
		// LoadAsyncCtrl call.
		m_StatusObjects[0] = m_StatusObject;

		m_ReachNextLevelLabel = text_mast_Proxy.Get_string("CHARACTER_INFO_BOARD_NEXT_LEVEL_LABEL");
		// m_BoardTests must hold at least twelve Text elements, and they receive their labels in
		// this fixed order.
		m_BoardTests[0].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_LEVEL");
		m_BoardTests[1].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_TRUST_LEVEL");
		m_BoardTests[2].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_REVISE");
		m_BoardTests[3].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_HP");
		m_BoardTests[4].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_ATTACK");
		m_BoardTests[5].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_DEFENSE");
		m_BoardTests[6].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_TECH");
		m_BoardTests[7].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_LUCK");
		m_BoardTests[8].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_SPEED");
		m_BoardTests[9].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_SKILL");
		m_BoardTests[10].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_OGI");
		m_BoardTests[11].text = text_mast_Proxy.Get_string("CHARACTER_INFOBOARD_LEADER_EFFECT");
	}

	/// <summary>
	/// Destroys each loaded sub-panel and the element icon, and nulls every field so later code
	/// treats them as absent.
	/// </summary>
	void AllDestroyGameObjectAndCtrl()
	{	
		if (m_ChangeBackgroundCtrl != null)
		{
			Destroy(m_ChangeBackgroundCtrl.gameObject);
			m_ChangeBackgroundCtrl = null;
		}

		if (m_ChangeCostumeCtrl != null)
		{
			Destroy (m_ChangeCostumeCtrl.gameObject);
			m_ChangeCostumeCtrl = null;
		}

		if (m_CharacterStroyListCtrl != null)
		{
			Destroy (m_CharacterStroyListCtrl.gameObject);
			m_CharacterStroyListCtrl = null;
		}

		if (m_CharacterEquipInfoCtrl != null)
		{
			Destroy(m_CharacterEquipInfoCtrl.gameObject);
			m_CharacterEquipInfoCtrl = null;
		}

		if (m_CharacterGiftBoardCtrl != null)
		{
			Destroy(m_CharacterGiftBoardCtrl.gameObject);
			m_CharacterGiftBoardCtrl = null;
		}

		if (m_ElementIconCtrl != null)
		{
			// Destroy takes effect only at the end of the frame, so detaching first removes the
			// icon from m_ElementIconParent immediately.
			m_ElementIconCtrl.transform.SetParent( null, false );

			Destroy(m_ElementIconCtrl.gameObject);
			m_ElementIconCtrl = null;
		}
	}

	private void OnDestroy()
	{
		AllDestroyGameObjectAndCtrl ();
	}

	private bool m_OpenRq;//アニメーション後に開かれて欲しいとき
	private bool m_CloseRq;//アニメーション後に閉じて欲しいとき
	private Animator m_Animator;
	private BaseDebug m_baseDebug = new BaseDebug();

	/// <summary>
	/// Each request waits until the animator settles in the opposite loop state before firing its
	/// trigger. A request made during a transition is therefore carried out on a later frame, not
	/// dropped.
	/// </summary>
	void Update()
	{
		if (m_OpenRq)
		{
			if (IsClose())
			{
				Open();
				m_OpenRq = false;
			}
		}

		if (m_CloseRq)
		{
			if (IsOpen())
			{
				Close();
				m_CloseRq = false;
			}
		}
	}

	/// <summary>
	/// Activates only the panel whose slot equals type minus one; for example, Costume (3)
	/// activates slot 2. The view and facial-expression buttons appear only on Info, and the full
	/// background image only on Info, Background and Costume.
	/// </summary>
	public void ChangeInformation(StatusType type)
	{
		m_CharactorViewButton.SetActive(StatusType.Info == type);
		m_CharacterFacialExpressionAndSpeechButton.SetActive(StatusType.Info == type);

		for (int i=0; i<m_StatusObjects.Length; ++i)
		{
			if (m_StatusObjects[i] != null)
			{
				m_StatusObjects[i].SetActive((int)type-1 == i);
			}
		}
		if (type == StatusType.Info ||
		    type == StatusType.Background ||
		    type == StatusType.Costume)
		{
			m_Background.enabled = true;
		}else{
			m_Background.enabled = false;
		}
	}

	/// <summary>
	/// Starts an asynchronous prefab load for the given sub-panel. The controller property and its
	/// m_StatusObjects slot stay unset until the callback runs, while IsLoadCtrl stays true. Info
	/// and None load nothing.
	/// </summary>
	public void LoadAsyncCtrl(StatusType type)
	{
        IsLoadCtrl = true;
		switch (type)
		{
		case StatusType.Background:
            {

				ResourceUtil.LoadUIPrefab("CharacterInfo/Ctrl/ChangeBackgroundPrefab",
					(GameObject obj) => {
						
						m_ChangeBackgroundCtrl = PrefabHolder.InstantiatePrefabTo<ChangeBackgroundCtrl>(obj, transform);
						m_ChangeBackgroundCtrl.gameObject.transform.SetParent(gameObject.transform);
                        IsLoadCtrl = false;
						
						// Registering the status object here is what lets
						// ChangeInformation(Background) toggle this panel.
						m_StatusObjects[1] = m_ChangeBackgroundCtrl.statusObject;
					});
 
                break;
            }

		case StatusType.Costume:
            {

				ResourceUtil.LoadUIPrefab("CharacterInfo/Ctrl/ChangeCostumePrefab",
					(GameObject obj) => {

						m_ChangeCostumeCtrl = PrefabHolder.InstantiatePrefabTo<ChangeCostumeCtrl>(obj, transform);
						m_ChangeCostumeCtrl.gameObject.transform.SetParent(gameObject.transform);
                        IsLoadCtrl = false;

						
						m_StatusObjects[2] = m_ChangeCostumeCtrl.statusObject;
					});

                break;
            }

		case StatusType.Story:
            {

				ResourceUtil.LoadUIPrefab("CharacterInfo/Ctrl/CharacterStoryListPrefab",
					(GameObject obj) => {

						m_CharacterStroyListCtrl = PrefabHolder.InstantiatePrefabTo<CharacterStoryListCtrl>(obj, transform);
						m_CharacterStroyListCtrl.gameObject.transform.SetParent(gameObject.transform);
                        IsLoadCtrl = false;

						
						m_StatusObjects[3] = m_CharacterStroyListCtrl.statusObject;
					});
 
                break;
            }

		case StatusType.Equip:
            {

				ResourceUtil.LoadUIPrefab("CharacterInfo/Ctrl/CharacterEquipInfoPrefab",
					(GameObject obj) => {

						m_CharacterEquipInfoCtrl = PrefabHolder.InstantiatePrefabTo<CharacterEquipInfoCtrl>(obj, transform);
						m_CharacterEquipInfoCtrl.gameObject.transform.SetParent(gameObject.transform);
                        IsLoadCtrl = false;

						m_StatusObjects[4] = m_CharacterEquipInfoCtrl.statusObject;
					});
 
                break;
            }

		case StatusType.Gift:
            {

				ResourceUtil.LoadUIPrefab("CharacterInfo/Ctrl/CharacterGiftBoardPrefab",
					(GameObject obj) => {

						m_CharacterGiftBoardCtrl = PrefabHolder.InstantiatePrefabTo<CharacterGiftBoardCtrl>(obj, transform);
						m_CharacterGiftBoardCtrl.gameObject.transform.SetParent(gameObject.transform);
                        IsLoadCtrl = false;

						m_StatusObjects[5] = m_CharacterGiftBoardCtrl.statusObject;
					});
            
                break;
            }
		}
	}

	public void UpdateInfomationMinimum()
	{
	}


	/// <summary>
	/// Rebuilds the whole board from SVO.on_view_chara. If no character is set, it logs an error
	/// and leaves every field showing its previous value.
	/// </summary>
	public void UpdateInfomation()
	{
		CharaVO vo = SVO.on_view_chara;
		if (vo == null)
		{
			m_baseDebug.LogError("on_view_chara is not found.");
			return;
		}

		m_CharaKanaNameText.text = vo.m_chara_mast_VO.chara_kana;
        m_CharaKanaNameText.gameObject.SetActive(OutGameUtility.IsDisplayCharaInfo(m_CharaKanaNameText.text));

		m_CharaKanjiNameText.text = vo.m_chara_mast_VO.chara_name;
		// Names shorter than 11 characters use font size 38, longer ones use 30; for example, a
		// 12-character name drops to 30.
		if (m_CharaKanjiNameText.text.Length < 11)
		{
			m_CharaKanjiNameText.fontSize = 38;
		}else{
			m_CharaKanjiNameText.fontSize = 30;
		}

		m_CharaTypeIconCtrl.Init(vo.m_CharacterType);
		m_CharaTypeNameText.text = vo.m_CharacterTypeString;

		// Shows rank minus one stars, capped by the array length. Rank 1 shows none, rank 2 shows
		// the first star, and rank 3 or higher shows both stars.
		for (int i=0; i<m_RankStars.Length; i++)
		{
			if (i < vo.chara_rank-1)
			{
				m_RankStars[i].SetActive(true);
			}
			else 
			{
				m_RankStars[i].SetActive(false);
			}
		}

		// A rarity other than N, R, SR or UR leaves the previous sprite in place.
		switch ((RarityType)SVO.on_view_chara.m_chara_mast_VO.rarity)
		{
		case RarityType.N:
			m_RarityIcon.sprite =  m_RaritySprites[0];
			break;
		case RarityType.R:
			m_RarityIcon.sprite =  m_RaritySprites[1];
			break;
		case RarityType.SR:
			m_RarityIcon.sprite =  m_RaritySprites[2];
			break;
		case RarityType.UR:
			m_RarityIcon.sprite =  m_RaritySprites[3];
			break;
		}

		SetElemenet( vo );
		SetExpLevel( vo );
		SetTrustLevel( vo );
		SetParametor( vo );
		SetReviseInfo( vo );
		SetSkills( vo );
	}

	/// <summary>
	/// Measures progress within the current level from the first two table entries. For example,
	/// with table [100, 250] and exp 160, the remaining amount is 250-100-(160-100)=90 and the
	/// gauge is 60/150=0.4. With fewer than two entries, the remaining text is hidden and the gauge
	/// shows full.
	/// </summary>
	private void SetExpLevel(CharaVO vo)
	{
		//レベル
		m_LevelText.text = vo.level.ToString() + "<size=20>/" + vo.max_level + "</size>";
		if (vo.exp_table.Count > 1)
		{
			m_ExpText.gameObject.SetActive (true);
			m_ExpText.text = string.Format (m_ReachNextLevelLabel, vo.exp_table [1] - vo.exp_table [0] - (vo.exp - vo.exp_table [0]));
			m_EXPGageImage.fillAmount = (float)(vo.exp - vo.exp_table [0]) / (float)(vo.exp_table [1] - vo.exp_table [0]);
		} else {
			m_ExpText.gameObject.SetActive(false);
			m_EXPGageImage.fillAmount = 1.0f;
		}
	}
	
	/// <summary>
	/// Uses the last two entries of trust_exp_table as the current level's bounds. For example,
	/// with table [0, 50, 120] and trust_exp 80, the current progress is 80-50=30 and the span is
	/// 120-50=70, leaving 40 and a gauge of about 0.43.
	/// </summary>
	private void SetTrustLevel(CharaVO vo)
	{
		//信頼値
		m_TrustLevelText.text = vo.trust_level.ToString () + "<size=20>/" + vo.max_trust_level + "</size>";
		if (vo.trust_exp_table.Count > 1) {
			m_TrustExpText.gameObject.SetActive (true);
			m_TrustExpText.text = string.Format (m_ReachNextLevelLabel, GetNextLevelupExp (vo.trust_exp_table) - GetCurrentExp (vo.trust_exp, vo.trust_exp_table));
			m_TrustExpGageImage.fillAmount = (float)GetCurrentExp (vo.trust_exp, vo.trust_exp_table) / (float)GetNextLevelupExp (vo.trust_exp_table);
		} else {
			m_TrustExpText.gameObject.SetActive (false);
			m_TrustExpGageImage.fillAmount = 1.0f;
		}
		
		// At the maximum trust level, the gauge is forced full and the remaining text hidden,
		// whatever the table holds.
		if (vo.trust_level == vo.max_trust_level )
		{
			m_TrustExpText.gameObject.SetActive (false);
			m_TrustExpGageImage.fillAmount = 1.0f;
		}
	}

	private ElementIconCtrl m_ElementIconCtrl;

	/// <summary>
	/// The icon prefab is loaded only once; later calls reuse the existing icon and re-init it with
	/// the new element.
	/// </summary>
	private void SetElemenet( CharaVO vo )
	{
		//属性
		if (m_ElementIconCtrl == null)
		{
			ResourceUtil.LoadUIPrefab("CommonUI/ElementIconPrefab", 
			(GameObject obj) =>{

				m_ElementIconCtrl = GameObject.Instantiate(obj).GetComponent<ElementIconCtrl>();
				m_ElementIconCtrl.transform.SetParent (m_ElementIconParent, false);
				// The callback captures vo, so the icon shows the element of the character that
				// was passed in when the load started.
				m_ElementIconCtrl.Init( vo.element );
				m_ElementIconCtrl.SetSize( OutGameConst.infoBoardElementIconSize );
			});
		}else
		{
			m_ElementIconCtrl.Init( vo.element );
		}


		// Any element other than the six listed leaves the name text empty.
		switch( vo.element )
		{
		case Element.CHI:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_CHI");
			break;
		case Element.JIN:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_JIN");
			break;
		case Element.GI:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_GI");
			break;
		case Element.REI:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_REI");
			break;
		case Element.SHIN:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_SHIN");
			break;
		case Element.MU:
			m_ElementNameText.text = game_const_mast_Proxy.Get_string("ELEMENT_ATTRIBUTE_MU");
			break;
		default:
			m_ElementNameText.text = string.Empty;
			break;
		}
	}
	
	/// <summary>
	/// Adds up the soul ids of every open sheet by splitting its comma-separated soul_id, so
	/// "a,b,c" adds 3 to the total. The number shown before the slash is vo.release_soul_id.Count.
	/// </summary>
	private void SetReviseInfo(CharaVO vo)
	{
		int all_content_cnt = 0;
		int all_open_content_cnt = 0;
		for (int i = 0; i < vo.soulSheet.Count; i++)
		{
			// A closed sheet adds nothing to the total.
			if (!vo.soulSheet[i].open)
			{
				continue;
			}
			string[] all_resouce_id_array = vo.soulSheet[i].m_chara_soul_sheet_mast_VO.soul_id.Split(new char[]{ ',' });
			all_content_cnt += all_resouce_id_array.Length;
			
			for (int j = 0; j < vo.soulSheet[i].soul_release.Count; j++)
			{
				if (vo.soulSheet[i].soul_release[j].release)
				{
					all_open_content_cnt++;
				}
			}
		}
		m_AbilityBloomCntText.text = vo.release_soul_id.Count.ToString() + "<size=20>/" + all_content_cnt.ToString() + "</size>";
	}

	private void SetParametor(CharaVO vo)
	{
		//ステータス
		m_AttackText.text	= vo.current_attack.ToString();
		m_DeffenseText.text	= vo.current_defense.ToString();
		m_HpText.text		= vo.current_hp.ToString();
		m_TechText.text		= vo.current_tech.ToStringCharTech(false, true);
		m_LuckText.text		= vo.current_luck.ToStringLuck(false, true);
		m_SpeedText.text	= vo.current_speed.ToString();
	}

	private void SetSkills(CharaVO vo)
	{
		m_DefaultSkilNameText.text          = vo.m_chara_default_skill_mast_VO.accessory_name;
		// The master text stores each line break as a backslash followed by n; this call turns
		// them into real newlines.
		m_DefaultSkilDescriptionText.text   = vo.m_chara_default_skill_mast_VO.accessory_desc.Replace("\\n", "\n");
		
		
		var a_SpecialSkill = vo.m_chara_special_skill_level_mast_VO;
		// If the special or leader skill is null, its name and description keep their previous
		// text.
		if (a_SpecialSkill != null)
		{
			m_SpecialSkilNameText.text		    = a_SpecialSkill.special_skill_name;
			m_SpecialSkilDescriptionText.text   = a_SpecialSkill.special_skill_desc;
		}
		
		var a_LeaderSkill = vo.GetLeaderSkillByCharacterRank();
		if (a_LeaderSkill != null)
		{
			m_LeaderSkilNameText.text          = a_LeaderSkill.leader_skill_name;
			m_LeaderSkilDescriptionText.text   = a_LeaderSkill.leader_skill_desc;
		}
	}

	/// <summary>
	/// Subtracts the second-to-last table entry, which is the start of the current level. A
	/// one-entry table falls back to index 0.
	/// </summary>
	private long GetCurrentExp(long currentExp, List<long> exp_table)
	{
		int table_index = exp_table.Count - 2;
		if (table_index < 0)
		{
			table_index = 0;
		}
		return currentExp - exp_table[table_index];
	}

	/// <summary>
	/// Returns the span of the current level, the last entry minus the second-to-last. It needs at
	/// least two entries, and SetTrustLevel calls it only when Count is above 1.
	/// </summary>
	private long GetNextLevelupExp(List<long> exp_table)
	{
		long maxSum = 0;
		long minSum = 0;
		int max_index = exp_table.Count - 1;
		int min_index = exp_table.Count - 2;
		maxSum = exp_table[max_index];
		minSum += exp_table[min_index];
		return maxSum - minSum;
	}

	//アニメーション再生
	public void OpenRq()
	{
		// Clearing m_CloseRq keeps only the most recent request.
		m_OpenRq = true;
		m_CloseRq = false;
	}
	
	/// <summary>
	/// True only when layer 0 is not in a transition and is in the OpenLoop state.
	/// </summary>
	public bool IsOpen()
	{
		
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
	
	public void Open()
	{
		m_Animator.SetTrigger("Open");
	}
	
	public void CloseRq()
	{
		m_OpenRq = false;
		m_CloseRq = true;
	}
	
	
	/// <summary>
	/// True only when layer 0 is not in a transition and is in the CloseLoop state.
	/// </summary>
	public bool IsClose()
	{
		
		if (m_Animator.IsInTransition(0))
		{
			return false;
		}
		
		if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop"))
		{
			return true;
		}
		return false;
	}
	
	
	public void Close()
	{
		m_Animator.SetTrigger("Close");
	}

}
