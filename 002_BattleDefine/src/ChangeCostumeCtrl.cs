/*
 * Builds and maintains a list of costume rows for the character being viewed, in one of two modes.
 * NORMAL lists the character's own look plus owned costume items that its master data allows.
 * SPECIAL lists one row per character id passed to Make. Rows are ChangeCostumeItem instances
 * created from a prefab under m_Parent and reused across rebuilds: surplus rows are hidden and
 * missing ones are created. A row click goes through SelectListContents, which asks the callback
 * set by SetButtonCallback whether to accept the id before moving the highlight, while the two tab
 * buttons switch mode, restyle themselves and rebuild the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeCostumeCtrl : MonoBehaviour
{
    [SerializeField] GameObject m_ChangeCostumeItemPrefab;
    [SerializeField] GameObject m_StatusObject;
    [SerializeField] Transform m_Parent;
    [SerializeField] ButtonCtrl m_DecisionButtonCtrl;
    [SerializeField] ButtonCtrl m_CancelButtonCtrl;

    [SerializeField] ButtonCtrl m_NomalCostumeButton;
    /// <summary>0…OFF, 1…ON</summary>
    [SerializeField, Header("0…OFF, 1…ON")] Sprite[] m_NormalCostumeButtonSprite = new Sprite[2];
    [SerializeField] ButtonCtrl m_SpecialCostumeButton;
    /// <summary>0…OFF, 1…ON</summary>
    [SerializeField, Header("0…OFF, 1…ON")] Sprite[] m_SpecialCostumeButtonSprite = new Sprite[2];

    public enum CostumeListType
    {
        NORMAL,     //普通の衣装一覧
        SPECIAL,    //特別な衣装一覧
    }
    /// <summary>
    /// Current mode; Awake sets it to NORMAL and afterwards only the two tab click handlers change
    /// it.
    /// </summary>
    public CostumeListType m_CostumeListType { get; private set; }

    /// <summary>
    /// Receives the costume id (NORMAL) or character id (SPECIAL) of a clicked row and returns
    /// whether to accept it. It must be set through SetButtonCallback before any row is clicked,
    /// since it is invoked without a null check.
    /// </summary>
    Func<string, bool> m_ItemClickAction;

    /// <summary>
    /// Owned costume items for m_SelectCharaId; rebuilt only when the viewed character changes.
    /// </summary>
    List<ItemVO> m_ItemVOs = new List<ItemVO>();

    /// <summary>
    /// Pooled rows in display order; the position of a row in this list matches the row index
    /// passed to its Init.
    /// </summary>
    List<ChangeCostumeItem> m_ChangeCostumeItems = new List<ChangeCostumeItem>();
    string m_CostumeKey = string.Empty;
    /// <summary>
    /// Costume ids allowed for the selected character, parsed from its master data.
    /// </summary>
    List<string> m_CostumeIdList = new List<string>();
    /// <summary>
    /// Character whose items fill m_ItemVOs; comparing it with the viewed character decides whether
    /// those items are collected again.
    /// </summary>
    string m_SelectCharaId = string.Empty;
    List<string> m_CharaIdList = new List<string>();

    /// <summary>
    /// for Debug
    /// </summary>
    BaseDebug m_BaseDebug = new BaseDebug();

    /// <summary>
    /// Row count in NORMAL mode: one row for the character's own look plus one per owned costume,
    /// e.g. 3 owned costumes give 4 rows; a null list still yields the single default row.
    /// </summary>
    int NormalCostumeCount
    {
        get { return m_ItemVOs == null ? 1 : m_ItemVOs.Count + 1; }
    }

    public GameObject statusObject { get { return m_StatusObject; } }


    void Awake()
    {
        // Item type value that marks an inventory item as a costume, used to filter SVO.item_list.
        m_CostumeKey = game_const_mast_Proxy.Get_string("ITEM_TYPE_COSTUME");
        m_CostumeListType = CostumeListType.NORMAL;

        m_NomalCostumeButton.SetOnPointerClickCallback(OnClickNormalCostumeButton);
        m_SpecialCostumeButton.SetOnPointerClickCallback(OnClickSpecialCostumeButton);
        m_NomalCostumeButton.SetTitle(text_mast_Proxy.Get_string("CHARACTER_INFO_COSTUME_NORMAL"));
        m_SpecialCostumeButton.SetTitle(text_mast_Proxy.Get_string("CHARACTER_INFO_COSTUME_SPECIAL"));
        // Paints the tabs for the initial NORMAL mode; the list itself is not built until Make is
        // called.
        UpdateButton();

        m_BaseDebug.on = true;
    }

    void OnDestroy()
    {
        // Destroys each pooled row object and empties the pool, then releases the tab sprites.
        for (int i = 0; i < m_ChangeCostumeItems.Count; i++)
        {
            Destroy(m_ChangeCostumeItems[i].gameObject);
            m_ChangeCostumeItems[i] = null;
        }
        m_ChangeCostumeItems.Clear();

        MemUtil.SafeReleaseSprite(m_NormalCostumeButtonSprite);
        MemUtil.SafeReleaseSprite(m_SpecialCostumeButtonSprite);

        m_ChangeCostumeItemPrefab = null;
    }

    public void SetButtonCallback(Action decisionButtonCallback, Action cancelButtonCallback, Func<string, bool> itemClickCallback)
    {
        m_DecisionButtonCtrl.SetOnPointerClickCallback(decisionButtonCallback);
        m_CancelButtonCtrl.SetOnPointerClickCallback(cancelButtonCallback);
        m_ItemClickAction = itemClickCallback;
    }

    /// <summary>
    /// Stores the ids used for SPECIAL rows and builds the list for the current mode. A null or
    /// empty list logs an error and leaves both the list and the previously stored ids untouched.
    /// </summary>
    public void Make(List<string> charaIdList)
    {
        if (charaIdList is null || charaIdList.Count <= 0)
        {
            m_BaseDebug.LogError("衣装変更するキャラが見つかりません!!");
            return;
        }
        m_CharaIdList = charaIdList;

        UpdateList();
    }

    /// <summary>
    /// clickされたときの処理
    /// </summary>
    void SelectListContents(int selectIndex, string costume_id)
    {
        // A rejected click leaves the highlight where it was.
        if (!m_ItemClickAction(costume_id))
        {
            return;
        }
        // Highlights only the clicked row and unhighlights every other pooled row, hidden ones
        // included.
        for (int i = 0; i < m_ChangeCostumeItems.Count; i++)
        {
            bool selected;
            if (selectIndex == i)
                selected = true;
            else
                selected = false;

            m_ChangeCostumeItems[i].ChangeSprite(selected);
        }
    }

    void UpdateList()
    {
        if (m_CostumeListType == CostumeListType.NORMAL)
            SetupNormalCostumeList();
        else
            SetupSpecialCostumeList();
    }

    /// <summary>
    /// Instantiates a row under m_Parent with worldPositionStays false and appends it to the pool,
    /// so its index equals the previous count.
    /// </summary>
    void CreateAddListItem()
    {
        var prefab = Instantiate(m_ChangeCostumeItemPrefab);
        prefab.transform.SetParent(m_Parent, false);

        var changeCostumeItem = prefab.GetComponent<ChangeCostumeItem>();
        m_ChangeCostumeItems.Add(changeCostumeItem);
    }

    void SetupNormalCostumeList()
    {
        // Collects owned costumes again only when the viewed character differs from the cached
        // one; a rebuild for the same character reuses m_ItemVOs.
        if (m_SelectCharaId != SVO.on_view_chara.chara_id)
        {
            m_SelectCharaId = SVO.on_view_chara.chara_id;

            m_ItemVOs.Clear();

            m_CostumeIdList.Clear();
            chara_mast_VO charaMastVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(m_SelectCharaId);
            // costume_id in master data holds a comma-separated list of ids.
            m_CostumeIdList.AddRange(charaMastVO.costume_id.Split(','));
            for (int i = 0; i < SVO.item_list.items.Count; i++)
            {
                if (SVO.item_list.items[i].item_type == m_CostumeKey)
                {
                    if (m_CostumeIdList.Contains(SVO.item_list.items[i].item_id))
                    {
                        m_ItemVOs.Add(SVO.item_list.items[i]);
                    }
                }
            }
        }

        // Reuse path: every pooled row is refreshed; rows at or past NormalCostumeCount are hidden
        // and the rest re-initialised.
        if (m_ChangeCostumeItems.Count != 0)
        {
            // Positive when more rows are needed than exist, e.g. 4 needed and 2 pooled gives 2;
            // zero or negative means the pool already covers the list.
            int subCostumeItemCount = NormalCostumeCount - m_ChangeCostumeItems.Count;
            for (int i = 0; i < m_ChangeCostumeItems.Count; i++)
            {
                //更新
                m_ChangeCostumeItems[i].Refresh();

                if (i >= NormalCostumeCount)
                {
                    m_ChangeCostumeItems[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    m_ChangeCostumeItems[i].gameObject.SetActive(true);
                    InitNormalCostumeItem(i);
                }
            }

            //要素を減らしたので、もう使われていないチップがある
            if (subCostumeItemCount <=0)
            {
                return;
            }

            // Appends only the missing rows, e.g. with 2 pooled and 4 needed it creates rows 2 and
            // 3.
            for (int i = m_ChangeCostumeItems.Count; i < m_ItemVOs.Count + 1; i++)
            {
                CreateNormalCostumeItem(i);
            }
        }
        else
        {
            // First build: creates one row per entry.
            for (int i = 0; i < NormalCostumeCount; i++)
            {
                CreateNormalCostumeItem(i);
            }
        }
    }
    void CreateNormalCostumeItem(int i)
    {
        CreateAddListItem();

        InitNormalCostumeItem(i);
    }
    /// <summary>
    /// Row 0 stands for the character's own look and uses the character id as its costume id; any
    /// row i above 0 shows m_ItemVOs[i - 1].
    /// </summary>
    void InitNormalCostumeItem(int i)
    {
        if (i < 0)
        {
            m_BaseDebug.LogErrorFormat("引数の値がマイナスです i:{0}",i);
            return;
        }

        string costumeId;
        if (i == 0)
        {
            costumeId = SVO.on_view_chara.chara_id;
        }
        else
        {
            costumeId = m_ItemVOs[i - 1].item_id;
        }

        // Builds the viewed character's BGM dictionary on first use and caches it on
        // SVO.on_view_chara; a row shows the sound icon when its id is a key there.
        if (SVO.on_view_chara.bgm_dictionary == null)
        {
            SVO.on_view_chara.bgm_dictionary = SVO.on_view_chara.GetBGMIntoDictionary();
        }
        bool bgmFlag = SVO.on_view_chara.bgm_dictionary.ContainsKey(costumeId);

        m_ChangeCostumeItems[i].Init(i, SVO.on_view_chara.chara_id, costumeId, bgmFlag, SelectListContents);

        // Highlights the row of the costume currently worn.
        if (SVO.on_view_chara.costume_id == costumeId)
            m_ChangeCostumeItems[i].ChangeSprite(true);
        else
            m_ChangeCostumeItems[i].ChangeSprite(false);
    }

    /// <summary>
    /// Same pooling scheme as the NORMAL list, but sized by m_CharaIdList; with an empty id list
    /// every pooled row is hidden.
    /// </summary>
    void SetupSpecialCostumeList()
    {
        if (m_ChangeCostumeItems.Count != 0)
        {
            int specialCostumeItemCount = m_CharaIdList.Count - m_ChangeCostumeItems.Count;
            for (int i = 0; i < m_ChangeCostumeItems.Count; i++)
            {
                //更新
                m_ChangeCostumeItems[i].Refresh();

                if (i >= m_CharaIdList.Count)
                {
                    m_ChangeCostumeItems[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    m_ChangeCostumeItems[i].gameObject.SetActive(true);
                    InitSpecialCostumeItem(i);
                }
            }

            //要素を減らしたので、もう使われていないチップがある
            if (specialCostumeItemCount <= 0)
            {
                return;
            }

            for (int i = m_ChangeCostumeItems.Count; i < m_CharaIdList.Count; i++)
            {
                CreateSpecialCostumeItem(i);
            }
        }
        else
        {
            for (int i = 0; i < m_CharaIdList.Count; i++)
            {
                CreateSpecialCostumeItem(i);
            }
        }
    }
    void CreateSpecialCostumeItem(int i)
    {
        CreateAddListItem();

        InitSpecialCostumeItem(i);
    }
    /// <summary>
    /// Row i shows character m_CharaIdList[i]; its BGM flag is looked up by that character id in
    /// the viewed character's dictionary.
    /// </summary>
    void InitSpecialCostumeItem(int i)
    {
        if (i < 0)
        {
            m_BaseDebug.LogErrorFormat("引数の値がマイナスです i:{0}", i);
            return;
        }

        if (SVO.on_view_chara.bgm_dictionary == null)
        {
            SVO.on_view_chara.bgm_dictionary = SVO.on_view_chara.GetBGMIntoDictionary();
        }
        bool bgmFlag = SVO.on_view_chara.bgm_dictionary.ContainsKey(m_CharaIdList[i]);

        m_ChangeCostumeItems[i].Init(i, m_CharaIdList[i], bgmFlag, SelectListContents);

        // Highlights the row whose character is the one being viewed.
        if (m_ChangeCostumeItems[i].chara_id == SVO.on_view_chara.chara_id)
            m_ChangeCostumeItems[i].ChangeSprite(true);
        else
            m_ChangeCostumeItems[i].ChangeSprite(false);
    }

    /// <summary>
    /// Ignores a click on the already active tab; otherwise plays the OK sound, switches mode and
    /// rebuilds the list in place with the same pool.
    /// </summary>
    void OnClickNormalCostumeButton()
    {
        if (m_CostumeListType == CostumeListType.NORMAL)
        {
            return;
        }
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_CostumeListType = CostumeListType.NORMAL;
        UpdateButton();
        UpdateList();
    }

    void OnClickSpecialCostumeButton()
    {
        if (m_CostumeListType == CostumeListType.SPECIAL)
        {
            return;
        }
        SA.m_SoundManagerCtrl.PlayCommonSE(SoundManagerCtrl.COMMON_SE_OK);
        m_CostumeListType = CostumeListType.SPECIAL;
        UpdateButton();
        UpdateList();
    }
    /// <summary>
    /// The active tab gets sprite index 1 and the red outline colour; the inactive tab gets index 0
    /// and the normal outline colour.
    /// </summary>
    void UpdateButton()
    {
        if (m_CostumeListType == CostumeListType.NORMAL)
        {
            m_NomalCostumeButton.SetImageSprite(m_NormalCostumeButtonSprite[1]);
            m_NomalCostumeButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);

            m_SpecialCostumeButton.SetImageSprite(m_SpecialCostumeButtonSprite[0]);
            m_SpecialCostumeButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);
        }
        else
        {
            m_NomalCostumeButton.SetImageSprite(m_NormalCostumeButtonSprite[0]);
            m_NomalCostumeButton.SetTextOutlineColor(OutGameConst.NormalButtonTitleColor);

            m_SpecialCostumeButton.SetImageSprite(m_SpecialCostumeButtonSprite[1]);
            m_SpecialCostumeButton.SetTextOutlineColor(OutGameConst.RedButtonTitleColor);
        }
    }
}
