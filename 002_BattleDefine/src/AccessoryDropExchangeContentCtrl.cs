/*
 * Renders one row of the exchange list: a pooled icon and name for the item received, one pooled
 * icon per material slot, and the exchange deadline, all taken from an ExchangerVO. The list
 * controller calls Init for each row it binds. Init borrows icons from SA.m_ItemIconPoolCtrl and
 * stores the VO and callback. SetInformation then parses the VO's consume string into material ids
 * and counts and drives SetItem, SetLimitTimeInfo, SetIcon and SetMaterialIcon. A click passes
 * this controller and its VO back through the callback given to Init, and OnDestroy returns the
 * borrowed icons to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/**
 * 交換アイテムのリストコンテンツコントローラー
 */
public class AccessoryDropExchangeContentCtrl : MonoBehaviour
{
    [SerializeField]
    private SlideContentCtrl m_SlideContentCtrl = null;

    [SerializeField]
    private Transform m_ExchangeItemIconParent;                 // 交換アイテムアイコン親
    /// <summary>
    /// Borrowed from the pool on the first Init, or by SetIcon if still empty, and handed back in
    /// OnDestroy; later Init calls on the same row reuse it.
    /// </summary>
    private cItemIconController m_ExchangeItemIcon = null;      // 交換アイテムアイコンプレハブ

    [SerializeField]
    private Transform[] m_MaterialIconsParent = null;             // 交換素材アイコン親

    [SerializeField]
    private GameObject[] m_MaterialEmptyBg = null;

    [SerializeField]
    private Text m_ExchangeItemNameText = null;                 // 交換アイテム名

    [SerializeField]
    private Text m_ExchangeLimitPrefixText = null;              // 交換期間テキスト

    [SerializeField]
    private Text m_ExchangeLimitTimeText = null;                // 交換期間時間テキスト

    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;                     // コンテンツボタン

    private List<cItemIconController> m_MaterialIcons = new List<cItemIconController>();    // 交換素材アイコンプレハブリスト
    private ExchangerVO m_ExchangerVO = null;                        // VO
    private string[] m_ConsumeItemArray = null;                 // 消費アイテムリスト

    /// <summary>
    /// Filled by SetInformation from consume_item_info; index i of this list and of
    /// m_MaterialItemIds describe the same material entry.
    /// </summary>
    private List<ExchangerMaterialItemData> m_MaterialItems = new List<ExchangerMaterialItemData>();        // 素材アイテム個数リスト
    private List<string> m_MaterialItemIds = new List<string>();            // 素材アイテムidリスト
    private string[] m_MaterialItemSplits = null;

    private Action<AccessoryDropExchangeContentCtrl, ExchangerVO> m_CallbackIntent = null;  // 交換コンテンツ選択決定イベント

    /// <summary>
    /// 破棄した際の処理
    /// </summary>
    void OnDestroy()
    {
        // Icons are returned only while SA.m_ItemIconPoolCtrl still exists; otherwise they are
        // left as they are.
        if (m_ExchangeItemIcon != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_ExchangeItemIcon);
            this.m_ExchangeItemIcon = null;
        }
        if((m_MaterialIcons != null) && (SA.m_ItemIconPoolCtrl != null))
        {
            for (int i = 0; i < m_MaterialIcons.Count; i++)
            {
                SA.m_ItemIconPoolCtrl.Return(m_MaterialIcons[i]);
                // Entries are set to null rather than removed, so the list keeps one slot per
                // material parent.
                m_MaterialIcons[i] = null;
            }
        }
    }


    /// <summary>
    /// 指定したVOで初期表示する
    /// </summary>
    public void Init(ExchangerVO exchangerVO, Action<AccessoryDropExchangeContentCtrl, ExchangerVO> callbackIntent)
    {
        this.m_ExchangerVO = exchangerVO;
        this.m_CallbackIntent = callbackIntent;

        // A row that the scroll view binds again keeps its icon, so only the first Init requests
        // one.
        if (m_ExchangeItemIcon == null)
        {
            m_ExchangeItemIcon = SA.m_ItemIconPoolCtrl.Request(m_ExchangeItemIconParent);
        }

        for (int i = 0; i < m_MaterialIconsParent.Length; i++)
        {
            if (m_MaterialIcons != null)
            {
                // The count check comes first, so m_MaterialIcons[i] is read only once the list
                // already holds slot i. On the first Init the list is shorter and each parent gets
                // a new icon; on later Inits the count already matches the parents, so the
                // existing icons are reused.
                if (m_MaterialIconsParent.Length > m_MaterialIcons.Count || m_MaterialIcons[i] == null)
                {
                    cItemIconController materialIcon = SA.m_ItemIconPoolCtrl.Request(m_MaterialIconsParent[i]);
                    m_MaterialIcons.Add(materialIcon);
                }
            }
        }

        // 情報をセットする
        SetInformation(m_ExchangerVO);

        // Every Init rebinds the click to OnClickContent, which reads the VO and callback stored
        // at the top of this method.
        m_ButtonCtrl.SetOnPointerClickCallback(OnClickContent);
    }


    /// <summary>
    /// Exchanger情報をセットする
    /// </summary>
    private void SetInformation(ExchangerVO exchangerVO, bool enabledButton = true, bool isIconUpdate = false)
    {
        // Both lists are cleared first; otherwise a row bound to another VO would keep the
        // previous VO's materials.
        m_MaterialItemIds.Clear();
        m_MaterialItems.Clear();
        // consume_item_info holds ';'-separated entries of ':'-separated fields, with field 1 the
        // material item id and field 2 the needed count. For example, "a:100:3;a:200:5" yields ids
        // 100 and 200 with counts 3 and 5. An entry with fewer than three fields throws, and a
        // non-numeric count makes int.Parse throw.
        m_ConsumeItemArray = exchangerVO.consume_item_info.Split(';');
        for (int i = 0; i < m_ConsumeItemArray.Length; i++)
        {
            m_MaterialItemSplits = m_ConsumeItemArray[i].Split(':');
            m_MaterialItemIds.Add(m_MaterialItemSplits[1]);
            int neededNum = int.Parse(m_MaterialItemSplits[2]);
            ExchangerMaterialItemData exchangeMaterialItem = new ExchangerMaterialItemData(m_MaterialItemSplits[1], neededNum);
            m_MaterialItems.Add(exchangeMaterialItem);
        }

        // Only the ButtonCtrl component's enabled flag is set; the row itself stays visible.
        m_ButtonCtrl.enabled = enabledButton;

        SetItem(exchangerVO.exchange_id);
        SetLimitTimeInfo();
        // With isIconUpdate true the texts are refreshed but the icons keep what they showed. Init
        // uses the default false, so icons are set on every Init.
        if (!isIconUpdate)
        {
            SetIcon(exchangerVO.exchange_id, exchangerVO.goods_info, exchangerVO.goods_type_string);
            // Slots beyond the VO's material count are hidden and show their empty background
            // instead; with two materials and three slots, slot 2 shows only the empty background.
            for (int i = 0; i < m_MaterialIcons.Count; i++)
            {
                if (i < m_MaterialItemIds.Count)
                {
                    m_MaterialIcons[i].gameObject.SetActive(true);
                    m_MaterialEmptyBg[i].SetActive(false);
                    SetMaterialIcon(i, m_MaterialItemIds[i]);
                }
                else
                {
                    m_MaterialIcons[i].gameObject.SetActive(false);
                    m_MaterialEmptyBg[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// 交換アイテムをセットする
    /// </summary>
    private void SetItem(string exchange_id)
    {
        // Looks up the exchange master row by exchange_id. Its name is the text shown, and SetIcon
        // uses its icon field as the id for the icon lookup.
        var exchangeMayItem = ExchangerProxy.Get_exchange_mast_VO(exchange_id);
        m_ExchangeItemNameText.text = exchangeMayItem.name;
    }

    /// <summary>
    /// アイコン表示の設定
    /// </summary>
    private void SetIcon(string exchange_id, string goods_info, string goods_type)
    {
        // These defaults reach Initialize unchanged when goods_type matches none of the cases
        // below.
        int iconType = 0;
        uint rarity = 10;
        uint element_type = 0;

        var exchangeMayItem = ExchangerProxy.Get_exchange_mast_VO(exchange_id);

        if (m_ExchangeItemIcon == null)
        {
            m_ExchangeItemIcon = SA.m_ItemIconPoolCtrl.Request(m_ExchangeItemIconParent);
        }

        // Each case reads rarity and element from the master table matching the goods type, keyed
        // by the exchange master's icon field, and picks the icon type number passed to
        // Initialize. For 'oth' that number comes from the item's own icon_type through
        // SetOthItemIconType.
        switch (goods_type)
        {
            // キャラ. goods_infoに、キャラ素材の”chara_add_mast.chara_add_id”が入る.
            case "cha":
                chara_mast_VO charaMasterVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(exchangeMayItem.icon);
                rarity = charaMasterVO.rarity;
                element_type = charaMasterVO.element_type;
                iconType = 0;
                break;
            // スキル（ドロップアクセサリー）. goods_infoに、ドロップアクセサリー素材の”drop_accessory_mast.drop_accessory_id”が入る.
            case "skl":
                accessory_mast_VO accessoryMasterVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchangeMayItem.icon);

                rarity = accessoryMasterVO.rarity;
                element_type = accessoryMasterVO.element_type;
                iconType = 1;
                break;
            // ドロップアクセサリー. goods_infoに、ドロップアクセサリー素材の”drop_accessory_mast.drop_accessory_id”が入る.
            case "acc":
                accessory_mast_VO dropAccessoryMasterVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(exchangeMayItem.icon);
                rarity = dropAccessoryMasterVO.rarity;
                element_type = dropAccessoryMasterVO.element_type;
                iconType = 2;
                break;
            // フレンドポイント. goods_infoに、フレンドポイント素材の”item_mast.item_id”が入る.
            case "gft":
                var giftItemGoodsVO = item_mast_Proxy.GetItemMasterFromID(exchangeMayItem.icon);
                rarity = giftItemGoodsVO.rarity;
                element_type = giftItemGoodsVO.element_type;
                iconType = 4;
                break;
            // 背景. goods_infoに、背景素材の”item_mast.item_id”が入る.
            case "bg":
                item_mast_VO backgroundItemGoodsVO = item_mast_Proxy.GetItemMasterFromID(exchangeMayItem.icon);
                rarity = backgroundItemGoodsVO.rarity;
                element_type = backgroundItemGoodsVO.element_type;
                iconType = 6;
                break;
            // 汎用アイテム. goods_infoに、""汎用アイテム素材の”item_mast.item_id”が入る.
            case "oth":
                var otherItemGoodsVO = item_mast_Proxy.GetItemMasterFromID(exchangeMayItem.icon);
                rarity = otherItemGoodsVO.rarity;
                element_type = otherItemGoodsVO.element_type;
                iconType = SetOthItemIconType(otherItemGoodsVO.icon_type);
                break;
            //　魂
            case "sol":
                var soulItemGoodsVO = item_mast_Proxy.GetItemMasterFromID(exchangeMayItem.icon);
                rarity = soulItemGoodsVO.rarity;
                element_type = soulItemGoodsVO.element_type;
                iconType = 7;
                break;
        }

        // Only the icon type, id, rarity and element vary here; the remaining arguments are the
        // same fixed values SetMaterialIcon passes.
        m_ExchangeItemIcon.Initialize(
            iconType,
            exchangeMayItem.icon,
            null,
            (RarityType)rarity,
            (Element)element_type,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            false);
    }

    /// <summary>
    /// その他アイテムの対応するアイテムタイプを取得する
    /// </summary>
    private int SetOthItemIconType(string iconType)
    {
        // Maps an item master icon_type to the icon type number that Initialize takes, checked in
        // this order; any value not listed falls back to 3.
        if (iconType == OutGameConst.item_icon_costume)
        {
            return 5;
        }
        else
        if (iconType == OutGameConst.item_icon_bg)
        {
            return 6;
        }
        else
        if (iconType == OutGameConst.item_icon_gift)
        {
            return 4;
        }
        else
        if (iconType == OutGameConst.item_icon_consume)
        {
            return 7;
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// 素材アイコンの更新
    /// </summary>
    private void SetMaterialIcon(int materialIconIndex, string material_id)
    {
        int iconType = 0;

        // Materials are always looked up in the item master, so their icon type comes from the
        // item's icon_type string; a string not listed leaves iconType at 0.
        var materialItemVO = item_mast_Proxy.GetItemMasterFromID(material_id);
        switch (materialItemVO.icon_type)
        {
            case "gft":
                iconType = 4;
                break;
            case "oth":
                iconType = 3;
                break;
            case "bg":
                iconType = 6;
                break;
            case "cos":
                iconType = 5;
                break;
            case "con":
                iconType = 7;
                break;
        }

        m_MaterialIcons[materialIconIndex].Initialize(
            iconType,
            materialItemVO.item_id,
            null,
            (RarityType)materialItemVO.rarity,
            (Element)materialItemVO.element_type,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            false);
    }

    /// <summary>
    /// 交換期間を表示する
    /// </summary>
    private void SetLimitTimeInfo()
    {
        m_ExchangeLimitPrefixText.text = text_mast_Proxy.Get_string("EXCHANGE_CHANGE_TIME_TITLE");

        // A deadline of 0 is shown as no time limit.
        if (m_ExchangerVO.validation_to_time == 0)
        {
            m_ExchangeLimitTimeText.text = text_mast_Proxy.Get_string("EXCHANGE_ITEM_NO_LIMIT_TIME");
        }
        else
        {
            // The Unix time is converted to local time, and each part is zero-padded with "D2", so
            // a minute of 5 becomes "05".
            var setTime = TimeUtil.ConvertUnixtimeToLocalDateTime(m_ExchangerVO.validation_to_time);

            string month = setTime.Month.ToString("D2");
            string day = setTime.Day.ToString("D2");
            string hour = setTime.Hour.ToString("D2");
            string min = setTime.Minute.ToString("D2");

            // The hour and minute are formatted first, and that result fills the third slot of the
            // deadline text after month and day.
            string timeStr = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_TIME_FORMAT"), hour, min);
            m_ExchangeLimitTimeText.text = string.Format(text_mast_Proxy.Get_string("EXCHANGE_ITEM_TERM_RESET_TIME"), month, day, timeStr);
        }
    }


    /// <summary>
    /// コンテンツボタンがクリックされた時に処理
    /// </summary>
    private void OnClickContent()
    {
        // A click is ignored when Init was given no callback.
        if (this.m_CallbackIntent == null)
        {
            return;
        }

        this.m_CallbackIntent(this, m_ExchangerVO);
    }

    /// <summary>
    /// SlideContentCtrlを取得する
    /// </summary>
    public SlideContentCtrl GetSlideContent()
    {
        return m_SlideContentCtrl;
    }

    /// <summary>
    /// 素材アイテムは全て集まっているか調べる
    /// </summary>
    private bool IsEnoughMaterialItem()
    {
        // True when no material reports IsFullMaterial as false, which also holds for an empty
        // material list.
        return !m_MaterialItems.Exists(x => !x.IsFullMaterial());
    }
}
