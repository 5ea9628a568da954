/*
 * Holds Inspector-editable settings for a debug battle run: stage selection, run flags, party and
 * friend characters with accessory slots, filter and award strings, and a table of accessory ID
 * sets. The nested CharacterParam turns its fields into a CharaVO by copying them, adding one
 * CharaSlotVO per slot and the soul IDs, and then calling GetClientMaster before reading the group
 * ID. Its Clone property and AccessoryParam.Clone make deep copies, so editing a copy leaves the
 * serialized original unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDebugParam : MonoBehaviour
{
    [SerializeField] public string m_ChapterId;
    [SerializeField] public string m_QuestId;
    [SerializeField] public int m_StageNo;
    [SerializeField] public int m_MapNo;
    [SerializeField] public int m_ClearCnt;
    [SerializeField] public bool m_UseNavMesh;
    [SerializeField] public bool m_IsAdvSkip;
    [SerializeField] public bool m_IsChecker;
    [SerializeField] public bool m_UseNpcSuperSkill;
    /// <summary>
    /// Defaults to 1, as does m_Rarity, so a newly added component starts from 1 rather than 0.
    /// </summary>
    [SerializeField] public int m_Dificality = 1;
    [SerializeField] public int m_Rarity = 1;

    [SerializeField] public CharacterParam m_LeaderChara;
    [SerializeField] public CharacterParam m_Sub1Chara;
    [SerializeField] public CharacterParam m_Sub2Chara;

    [SerializeField] public CharacterParam m_FriendChara;

    [SerializeField] public bool m_IsDebugRun;
    [SerializeField] public int m_DebugGoldCoin;
    [SerializeField] public int m_DebugSilverCoin;
    [SerializeField] public string m_FriendUserName = "助っ人";
    /// <summary>
    /// This and the other -1 fields below start at -1; what -1 selects is up to the code that reads
    /// them.
    /// </summary>
    [SerializeField] public int m_DebugFieldNo = -1;
    /// <summary>
    /// Private but serialized, so it can still be set in the Inspector even though its enum type is
    /// private to this class.
    /// </summary>
    [SerializeField] private DEBUG_MENU_INIT m_DebugMode;
    [SerializeField] public int m_DebugGoldDrop = 3;
    [SerializeField] public int m_DebugNomalDrop = 4;
	[SerializeField] public int m_DebugContinue = -1;
    [SerializeField] public int m_DebugFriendAppearMap = -1;

	//刀装セット
	[SerializeField] public ACCESSORY_SET m_AccessorySet;

   	/// <summary>
   	/// Tags how an ID set is laid out: the ATTACK_ELEMENT set below has eleven entries, one per
   	/// tagged element, while each ACCESSORY_ELEMENT set has six.
   	/// </summary>
   	enum ACCESSORY_MATCH_TYPE
	{
        NON,
		ACCESSORY_ELEMENT,
        ATTACK_ELEMENT,
    };

    //刀装
    private class AccessorySetData
    {
        public ACCESSORY_MATCH_TYPE m_MatchType;
        /// <summary>
        /// Keeps the array reference it is given; the constructor does not copy it.
        /// </summary>
        public string[] m_IDs;

        public AccessorySetData(ACCESSORY_MATCH_TYPE matchType, string[] ids)
        {
            m_MatchType = matchType;
            m_IDs = ids;
        }
    }

    //刀装
    private readonly Dictionary<string, AccessorySetData> ACCESSORY_GROUP = new Dictionary<string, AccessorySetData>()
    {
        {"(R手袋)", new AccessorySetData( ACCESSORY_MATCH_TYPE.ACCESSORY_ELEMENT, new string[]
        {
            "r10100202",//土
            "r10210136",//火
            "r10220139",//水
            "r10230137",//風
            "r10240140",//光
            "r10250138",//闇
        } )},

        {"(R櫛)", new AccessorySetData( ACCESSORY_MATCH_TYPE.ACCESSORY_ELEMENT, new string[]
        {
            "r10210142",//火
            "r10210142",//火
            "r10220145",//水
            "r10230143",//風
            "r10240146",//光
            "r10250144",//闇
        } )},

        {"(ガチャ手甲)", new AccessorySetData( ACCESSORY_MATCH_TYPE.ACCESSORY_ELEMENT, new string[]
        {
            "r10460201",//白銀
            "r10410234",//火
            "r10420224",//水
            "r10430101",//風
            "r10440221",//光
            "r10450229",//闇
        } )},

        {"(ガチャ指輪)", new AccessorySetData( ACCESSORY_MATCH_TYPE.ACCESSORY_ELEMENT, new string[]
        {
            "r10460206",//白銀
            "r10410108",//火
            "r10420310",//水
            "r10410266",//風
            "r10440258",//光
            "r10450274",//闇
        } )},

        {"(デバッグ共鳴刀装)", new AccessorySetData( ACCESSORY_MATCH_TYPE.ATTACK_ELEMENT, new string[]
        {
            "r10469013",//白銀
            "r10469010",//火
            "r10469011",//水
            "r10469012",//風
            "r10469013",//光
            "r10469014",//闇
            "r10469015",//土
            "r10469016",//雷
            "r10469017",//木
            "r10469018",//氷
            "r10469019",//金
        } )},
    };

    //刀装
    public enum ACCESSORY_SET
    {
        /// <summary>
        /// NON is the first member, so a new component with nothing chosen has m_AccessorySet equal
        /// to NON.
        /// </summary>
        NON,
        LL,
        LIGHT,
        MIDDLE,
        MIDDLE_PLUS,
        HIGH,
        SUPER,
        SUPER_CRITICAL,
        SUPER2,
        SUPER2_CRITICAL,
    };

    enum DEBUG_MENU_INIT
    {
        NON,
        ALL_INVALIT,
        SKILL_MAKE,
        AI_MAKE, 
        COLLISION_MAKE,
        SUPER,
        SKILL_MAKE_DEBUG_VIEW,
        ENEMY_NUM_TEST
    };

    /// <summary>
    /// These public strings carry no SerializeField attribute, but Unity serializes public string
    /// fields anyway.
    /// </summary>
    public string m_CharacterFilter;
    public string m_CharacterTypeFilter;
    public string m_AccessoryFilter;

    public string m_ChapterFilter;
    public string m_QuestFilter;

    public string m_PlayerAward;
    public string m_HelperAward;

    /// <summary>
    /// Serializable so the arrays of slots inside CharacterParam can be edited in the Inspector.
    /// </summary>
    [System.Serializable]
    public class AccessoryParam
    {
        public string m_AccessoryId;
        public int m_Lv;
        public int m_Rank;

        /// <summary>
        /// Returns a new instance on every get, and all three fields are strings or ints, so the
        /// copy shares nothing mutable with the source.
        /// </summary>
        public AccessoryParam Clone
        {
            get{ return new AccessoryParam(){ m_AccessoryId = m_AccessoryId, m_Lv=m_Lv, m_Rank=m_Rank}; }
        }
    }

    [System.Serializable]
    public class CharacterParam
    {
        public string m_CharaId;
        public int m_Lv = 1;
        public int m_Rank = 1;

        /// <summary>
        /// Both the CharaVO and Clone getters read m_Slots.Length, so this must be assigned before
        /// either is used; an empty array gives a VO with no slots.
        /// </summary>
        public AccessoryParam[] m_Slots;

        /// <summary>
        /// The CharaVO getter skips this list when it is null, while Clone copies it with the List
        /// constructor, which throws on null.
        /// </summary>
        public List<string> m_soul_ids = new List<string>();

        /// <summary>
        /// Builds a fresh CharaVO on each access; nothing is cached, so repeated reads repeat the
        /// GetClientMaster calls.
        /// </summary>
        public CharaVO CharaVO
        {
            get
            {
                var vo = new CharaVO();
                vo.chara_id = m_CharaId;
                vo.level = m_Lv;
                // The costume ID is filled with the character ID itself.
                vo.costume_id = m_CharaId;
                vo.chara_rank = m_Rank;
                for(int i = 0; i < m_Slots.Length; ++i)
                {
                    var accParam = m_Slots[i];

                    var slotVO = new CharaSlotVO();
                    // Every slot gets the same accessory_uqid of 1.
                    slotVO.accessory_uqid = 1;
                    slotVO.accessory_id = accParam.m_AccessoryId;
                    slotVO.level = accParam.m_Lv;
                    // The accessory's m_Rank is stored as limit_over.
                    slotVO.limit_over = accParam.m_Rank;
                    slotVO.GetClientMaster();
                    vo.slot.Add(slotVO);
                }
                // The null check is part of the loop condition, so a null list simply gives zero
                // iterations.
                for (int i = 0; m_soul_ids != null && i < m_soul_ids.Count; ++i)
                {
                    string id = m_soul_ids[i];
                    vo.release_soul_id.Add(id);
                }
                vo.GetClientMaster();

                // Copied from m_chara_mast_VO, which is read only after GetClientMaster has run on
                // the VO.
                vo.chara_group_id = vo.m_chara_mast_VO.chara_group_id;

                return vo;
            }
        }

        /// <summary>
        /// Makes a deep copy: a new slot array with each AccessoryParam cloned and a new soul list.
        /// For example, raising the clone's m_Slots[0].m_Lv leaves the original's level as it was.
        /// </summary>
        public CharacterParam Clone
        {
            get
            {
                var paramClone = new CharacterParam();
                paramClone.m_CharaId = m_CharaId;
                paramClone.m_Lv = m_Lv;
                paramClone.m_Rank = m_Rank;
                paramClone.m_Slots = new AccessoryParam[m_Slots.Length];
                for(int i = 0; i < m_Slots.Length; ++i)
                {
                    paramClone.m_Slots[i] = m_Slots[i].Clone;
                }
                paramClone.m_soul_ids = new List<string>(m_soul_ids);
                return paramClone;
            }
        }
    }
}
