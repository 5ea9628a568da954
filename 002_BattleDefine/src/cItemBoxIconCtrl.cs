/*
 * Controls one item box cell that shows either an item or an accessory through an icon borrowed
 * from the shared item icon pool. Make records the value object, requests an icon if none is held,
 * wires the tap and long-press handlers, sets the NEW badge and resets isInitializeIcon. SetIcon
 * then fills the pooled icon from master data once. Taps first pass a guard that checks the item
 * box menu's click lock, then play a sound, hide the badge and invoke the caller's callback. The
 * icon returns to the pool through AllDestroyGameObjectAndCtrl, which OnDestroy also reaches.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class cItemBoxIconCtrl : MonoBehaviour
{
    [SerializeField]
    private LongPressButtonCtrl m_ButtonCtrl;

    // NEWアイコン
    [SerializeField]
    [Header("NEWアイコン")]
    private Image m_NewIcon;

    [SerializeField]
    private Transform m_PoolIconParentTransform;
    /// <summary>
    /// The pooled icon is kept across Make calls. It is null before the first Make and after it has
    /// been returned.
    /// </summary>
    private cItemIconController m_PoolIconCtrl;

    private SQ_ItemBoxCtrl m_SQ_ItemBoxCtrl;

    /// <summary>
    /// Each Make sets only the callback that matches what it shows, either an item or an accessory.
    /// </summary>
    private System.Action<ItemVO> m_OnClickItemIconCallBack;
    private System.Action<AccessoryVO> m_OnClickAccessoryIconCallBack;

    public ItemVO ItemVO { get; private set; }

    public string ItemID { get; private set; }

    /// <summary>
    /// The count is stored on the item value object itself, so ItemVO must be set before this is
    /// read or written.
    /// </summary>
    public int ItemCount {
        get { return this.ItemVO.cnt; }
        private set { this.ItemVO.cnt = value; }
    }

    public AccessoryVO DisplayedAccessoryVO { get; private set; }

    public string DisplayedAccessoryID { get; private set; }
    
    /// <summary>
    /// Becomes true once SetIcon has filled the icon for the current Make. Each Make resets it to
    /// false.
    /// </summary>
    public bool isInitializeIcon { get; private set; }


    // アイコンをプールに返却する処理
    public void AllDestroyGameObjectAndCtrl()
    {
        // Clearing both value objects leaves SetIcon with nothing to draw until the next Make.
        this.ItemVO = null;
        this.DisplayedAccessoryVO = null;
        // The icon field is cleared after being returned, so a later Make requests a new one.
        if (m_PoolIconCtrl != null && SA.m_ItemIconPoolCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
            m_PoolIconCtrl = null;
        }
    }

    /// <summary>
    /// 作成
    /// </summary>
    public void Make(SQ_ItemBoxCtrl sq_ItemBoxCtrl, ItemVO itemVO, List<string> newItemIds = null, System.Action<ItemVO> callBack = null)
    {
        m_SQ_ItemBoxCtrl = sq_ItemBoxCtrl;
        this.ItemVO = itemVO;
        this.ItemID = itemVO.item_id;
        // Clearing the accessory makes SetIcon and _setNewIcon take their item branch.
        DisplayedAccessoryVO = null;

        if (m_PoolIconCtrl == null)
        {
            // Reuses the icon from an earlier Make when it is still held.
            m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
        }

        this._setOnClickItemIconCallback(callBack);
        // Must run after ItemVO is assigned, because _setNewIcon reads the id from ItemVO.
        this._setNewIcon(newItemIds);

        // Forces the next SetIcon to redraw with the new data.
        isInitializeIcon = false;
    }

    /// <summary>
    /// 作成
    /// </summary>
    public void Make(SQ_ItemBoxCtrl sq_ItemBoxCtrl, AccessoryVO accessoryVO, List<string> newAccessoryIds = null, System.Action<AccessoryVO> callBack = null)
    {
        m_SQ_ItemBoxCtrl = sq_ItemBoxCtrl;
        DisplayedAccessoryVO = accessoryVO;
        DisplayedAccessoryID = accessoryVO.accessory_id;
        // ItemVO is checked before the accessory in SetIcon and _setNewIcon, so an item left over
        // here would take precedence.
        ItemVO = null;

        if (m_PoolIconCtrl == null)
        {
            m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
        }

        _setOnClickAccessoryIconCallback(callBack);
        _setNewIcon(newAccessoryIds);

        isInitializeIcon = false;
    }

    public void SetIcon()
    {
        // Repeated calls do nothing until Make resets the flag. With neither value object set, the
        // method returns without marking the icon as initialized.
        if (isInitializeIcon) return;

        if (ItemVO != null)
        {
            SetItemIcon();
        }
        else if (DisplayedAccessoryVO != null)
        {
            SetAccessoryIcon();
        }
        else
        {
            return;
        }

        isInitializeIcon = true;
    }

    private void SetItemIcon()
    {
        int itemType = 0;

        item_mast_VO item_Mast_VO = item_mast_Proxy.GetItemMasterFromID(ItemID);

        // Maps the master icon_type code to the icon controller's type constant. An unknown code
        // keeps type 0.
        switch (item_Mast_VO.icon_type)
        {
            case "gft":
                itemType = cItemIconController.TYPE_ITEM_GIFT;
                break;
            case "oth":
                itemType = cItemIconController.TYPE_ITEM_OTHER;
                break;
            case "bg":
                itemType = cItemIconController.TYPE_ITEM_BG;
                break;
            case "cos":
                itemType = cItemIconController.TYPE_ITEM_COSTUME;
                break;
            case "con":
                itemType = cItemIconController.TYPE_ITEM_CONSUME;
                break;
            default:
                break;
        }

        m_PoolIconCtrl.Initialize(
            itemType,
            ItemID,
            null,
            (RarityType)item_Mast_VO.rarity,
            (Element)item_Mast_VO.element_type,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            false);

        // A zero count skips SetCount, so the count label is not updated for it.
        if (this.ItemVO.cnt != 0)
        {
            SetCount(this.ItemVO.cnt);
        }
    }

    private void SetAccessoryIcon()
    {
        int itemType = 0;

        accessory_mast_VO accessory_mast_VO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(DisplayedAccessoryID);

        // Accessory type "skl" gives icon type 1. Every other accessory type gives 2.
        if (accessory_mast_VO.accessory_type == "skl") itemType = 1;
        else itemType = 2;

        m_PoolIconCtrl.Initialize(
            itemType,
            DisplayedAccessoryID,
            null,
            (RarityType)accessory_mast_VO.rarity,
            (Element)accessory_mast_VO.element_type,
            CharacterType.UNDEFINED,
            CharacterStatusType.None,
            string.Empty,
            "normal",
            false);
    }

    /// <summary>
    /// Memoryリソースの解放.
    /// </summary>
    public void AllSpriteRelease()
    {
        // Returns the pooled icon first and then releases the NEW badge sprite.
        AllDestroyGameObjectAndCtrl();

        // NEWアイコン
        MemUtil.SafeReleaseSprite(m_NewIcon);
    }

    void OnDestroy()
    {
        // Runs the same release on destruction so the borrowed icon goes back to the pool.
        AllSpriteRelease();
    }

    /// <summary>
    /// Shared guard for both click handlers. It returns false while the item box menu holds its
    /// click lock, so neither the callback nor the log runs.
    /// </summary>
    private bool TryOnClickIconCallBack()
    {
        // ボタン連打防止
        if (m_SQ_ItemBoxCtrl.m_ClickLock) return false;
        
        // Plays common sound 5 and hides the NEW badge once the item has been opened from this
        // cell.
        SA.m_SoundManagerCtrl.PlayCommonSE(5);

        this.m_NewIcon.gameObject.SetActive(false);
        
        return true;
    }

    /// <summary>
    /// アイテムのアイコンクリック時の処理.
    /// </summary>
    /// <param name="_itemVO">選択されたアイテムのVO.</param>
    public void OnClickIconCallBack(ItemVO _itemVO)
    {
        if (!TryOnClickIconCallBack()) return;

        // The stored callback is set only when Make received a non-null one, and that is also the
        // only case in which the button is enabled.
        m_OnClickItemIconCallBack(_itemVO);

        // Hadoopログ設定
        SA.m_HadoopLogManager.Add("ITEM_BOX_CLICK_ITEM_DETAIL", "item_id", _itemVO.item_id);
    }

    /// <summary>
    /// 装飾品のアイコンクリック時の処理.
    /// </summary>
    /// <param name="_accessoryVO">選択された装飾品のVO.</param>
    public void OnClickIconCallBack(AccessoryVO _accessoryVO)
    {
        if (!TryOnClickIconCallBack()) return;

        // Same flow as the item version, with the accessory id written to the log.
        m_OnClickAccessoryIconCallBack(_accessoryVO);

        // Hadoopログ設定
        SA.m_HadoopLogManager.Add("ITEM_BOX_CLICK_ITEM_DETAIL", "accessory_id", _accessoryVO.accessory_id);
    }

    /// <summary>
    /// クリックした時のアクション設定.
    /// </summary>
    /// <param name="_callBack"></param>
    private void _setOnClickItemIconCallback(System.Action<ItemVO> _callBack)
    {
        // A null callback disables the button component and leaves any previously stored callback
        // untouched.
        if (_callBack == null)
        {
            m_ButtonCtrl.enabled = false;
            return;
        }

        m_ButtonCtrl.enabled = true;

        if (_callBack != null)
        {
            this.m_OnClickItemIconCallBack = _callBack;
        }

        // ボタンを押したときのアクション
        this.m_ButtonCtrl.SetOnPointerClickCallback(() =>
        {
            if (this.m_OnClickItemIconCallBack != null)
            {
                // Reads the ItemVO property at click time instead of a captured value, so the
                // click follows the latest Make.
                OnClickIconCallBack(ItemVO);
            }
        });

        // 長押ししたときのアクション
        this.m_ButtonCtrl.SetOnPointerLongPressCallback(() =>
        {
            if (this.m_OnClickItemIconCallBack != null)
            {
                // A long press behaves the same as a tap and opens the detail through the same
                // callback.
                OnClickIconCallBack(ItemVO);
            }
        });
    }

    /// <summary>
    /// Mirror of the item version, storing and invoking the accessory callback instead.
    /// </summary>
    private void _setOnClickAccessoryIconCallback(System.Action<AccessoryVO> _callBack = null)
    {
        if (_callBack == null)
        {
            m_ButtonCtrl.enabled = false;
            return;
        }

        m_ButtonCtrl.enabled = true;

        if (_callBack != null)
        {
            this.m_OnClickAccessoryIconCallBack = _callBack;
        }

        // ボタンを押したときのアクション
        this.m_ButtonCtrl.SetOnPointerClickCallback(() =>
        {
            if (this.m_OnClickAccessoryIconCallBack != null)
            {
                // Passes DisplayedAccessoryVO as it stands at the moment of the click.
                OnClickIconCallBack(DisplayedAccessoryVO);
            }
        });

        // 長押ししたときのアクション
        this.m_ButtonCtrl.SetOnPointerLongPressCallback(() =>
        {
            if (this.m_OnClickAccessoryIconCallBack != null)
            {
                OnClickIconCallBack(DisplayedAccessoryVO);
            }
        });
    }

    /// <summary>
    /// アイコンの下部に表示する個数のセット.
    /// </summary>
    /// <param name="_cnt">設定する個数.</param>
    public void SetCount(int _cnt)
    {
        // Writes through to ItemVO.cnt, then updates the pooled icon's count label if an icon is
        // held.
        this.ItemCount = _cnt;

        if (m_PoolIconCtrl != null)
        {
            m_PoolIconCtrl.SetItemCount(_cnt, false);
        }
    }

    /// <summary>
    /// NEWアイコンの表示.
    /// </summary>
    private void _setNewIcon(List<string> _newIconIds)
    {
        // The badge is hidden by default and shown only when the id is missing from the list.
        m_NewIcon.gameObject.SetActive(false);

        string initializedId = string.Empty;
        if (ItemVO != null)
        {
            initializedId = ItemVO.item_id;
        }
        else if (DisplayedAccessoryVO != null)
        {
            initializedId = DisplayedAccessoryVO.accessory_id;
        }

        // Without an id there is nothing to compare, so the badge stays hidden.
        if (string.IsNullOrEmpty(initializedId)) return;

        // 一覧に含まれていないIDならNEWアイコンを表示する
        if (_newIconIds != null && !_newIconIds.Contains(initializedId))
        {
            // Example: with the list ["a","b"], an item "c" shows NEW while "a" does not. A null
            // list never shows the badge.
            m_NewIcon.gameObject.gameObject.SetActive(true);
        }
    }
}
