/*
 * Builds and maintains the background picker list. Make keeps the entries of SVO.item_list whose
 * item_type is "bg", instantiates one prefab item per entry under m_Parent, and marks the entry
 * equal to the viewed character's background_id as selected. A click on an item comes back through
 * SelectListContents, which moves the selected frame across the whole array and then passes the
 * background id to the callback stored by SetButtonCallback. m_ChangeBackgroundItemArray and
 * itemVos are filled in the same order, so index i refers to the same background in both. A second
 * call to Make reuses the existing items and only refreshes their state.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 背景変更ダイアログです.
/// </summary>
public class ChangeBackgroundCtrl : MonoBehaviour {
    /// <summary>
    /// セットプレハブ
    /// </summary>
    [SerializeField]
    private GameObject m_changeBackgroundItemPrefab = null;

    /// <summary>
    /// 読み込み中表示をしているステータスオブジェクト
    /// </summary>
    [SerializeField]
    private GameObject m_StatusObject = null;

    /// <summary>
    /// 読み込み中表示をしているステータスオブジェクトの取得 
    /// </summary>
    public GameObject statusObject {
        get {
            return m_StatusObject;
        }
    }

    /// <summary>
    /// 生成されたアイテムの親オブジェクト
    /// </summary>
    [SerializeField]
    private Transform m_Parent = null;

    /// <summary>
    /// 決定ボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_DecisionButtonCtrl = null;

    /// <summary>
    /// キャンセルボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_CancelButtonCtrl = null;

    /// <summary>
    /// アイテム押下時のアクション
    /// </summary>
    private Action<string> m_itemClickAction = null;

    /// <summary>
    /// 生成した壁紙の配列
    /// </summary>
    private ChangeBackgroundItem[] m_ChangeBackgroundItemArray;

    /// <summary>
    /// アイテム情報
    /// </summary>
    private List<ItemVO> itemVos = new List<ItemVO>();
    private BaseDebug m_baseDebug=new BaseDebug();

    /// <summary>
    /// Destroys the item GameObjects that Make instantiated. m_ChangeBackgroundItemArray is
    /// assigned only by Make.
    /// </summary>
    private void OnDestroy() {
        m_changeBackgroundItemPrefab = null;
        for (var i = 0; i < m_ChangeBackgroundItemArray.Length; i++) {
            Destroy(m_ChangeBackgroundItemArray[i].gameObject);
        }
    }

    void Awake() {
        m_baseDebug.on=true;
    }
    /// <summary>
    /// ボタンのコールバックを設定します
    /// </summary>
    /// <param name="decisionButtonCallback"></param>
    /// <param name="cancelButtonCallback"></param>
    /// <param name="itemClickCallback"></param>
    public void SetButtonCallback(Action decisionButtonCallback, Action cancelButtonCallback, Action<string> itemClickCallback) {
        m_DecisionButtonCtrl.SetOnPointerClickCallback(decisionButtonCallback);
        m_CancelButtonCtrl.SetOnPointerClickCallback(cancelButtonCallback);
        // The item callback is only stored here. SelectListContents invokes it after the frames
        // are updated, so it should be set before any item can be clicked.
        m_itemClickAction = itemClickCallback;
    }

    /// <summary>
    /// 作成する
    /// </summary>
    public void Make() {

        // すでに生成している場合は選択されているかの状態を再度更新し、return
        // 初期表示時は必ずここにははいらない
        // 再表示時だけここに入る
        if (itemVos.Count != 0) {
            // Refresh makes each item re-read its initial-background flag against the current
            // background_id. Index i is valid in both arrays because they were built together.
            for (var i = 0; i < m_ChangeBackgroundItemArray.Length; i++) {
                m_ChangeBackgroundItemArray[i].Refresh();
                // 選択中の背景
                if (SVO.on_view_chara.background_id == itemVos[i].item_id) {
                    m_ChangeBackgroundItemArray[i].ChangeSprite(true);
                } else {
                    m_ChangeBackgroundItemArray[i].ChangeSprite(false);
                }
            }
            // Returning here keeps a reopened dialog from instantiating a second set of items.
            return;
        }

        // アイテムリストから背景を取得し、itemVosに格納する
        for (var i = 0; i < SVO.item_list.items.Count; i++) {
            // 壁紙
            if (SVO.item_list.items[i].item_type == "bg") {
                // The order of the item list is kept, and it becomes the index later passed to
                // each item's Init.
                itemVos.Add(SVO.item_list.items[i]);
            }
        }

        // 生成した壁紙用の配列を生成
        m_ChangeBackgroundItemArray = new ChangeBackgroundItem[itemVos.Count];

        // When there are no "bg" items, itemVos stays empty. The next Make therefore rescans the
        // item list instead of taking the refresh path.
        if (m_ChangeBackgroundItemArray.Length == 0) {
            return;
        }

        // The character's default background is used only to decide which item is shown first.
        string defaultBg = SVO.on_view_chara.m_chara_mast_VO.default_bg;

        // 登録している壁紙分を実装する
        for (int i = 0; i < m_ChangeBackgroundItemArray.Length; i++) {
            // prefabをインスタンス化
            GameObject obj = Instantiate(m_changeBackgroundItemPrefab) as GameObject;
            // Passing false as worldPositionStays keeps the prefab's local layout under the new
            // parent.
            obj.transform.SetParent(m_Parent, false);

            // 壁紙はLv順ではなくデフォルト順なので、初期背景を最初に表示させる
            if( defaultBg == itemVos[i].item_id) {
                // This changes only the on-screen order. For example, if the default background is
                // at i = 3, it is drawn first, but clicking it still reports index 3.
                obj.transform.SetAsFirstSibling();
            }

            // インスタンス化したオブジェクトからコンポーネント取得
            var changeBackgroundItem = obj.GetComponent<ChangeBackgroundItem>();
            m_ChangeBackgroundItemArray[i] = changeBackgroundItem;
            // 初期化
            m_ChangeBackgroundItemArray[i].Init(
                i,
                itemVos[i].item_id,
                SelectListContents);

            // 選択中の背景
            if (SVO.on_view_chara.background_id == itemVos[i].item_id) {
                m_ChangeBackgroundItemArray[i].ChangeSprite(true);
            } else {
                m_ChangeBackgroundItemArray[i].ChangeSprite(false);
            }
        }
    }

    /// <summary>
    /// 現在表示中の初期背景の取得
    /// </summary>
    /// <returns></returns>
    public Sprite GetInitialSprite() {
        // Returns the sprite of the first item flagged isInitialBackground, or null if no item is
        // flagged. An item's sprite stays null until its thumbnail load delivers a non-null
        // sprite.
        for (int i = 0; i < m_ChangeBackgroundItemArray.Length; i++) {
            // 初期壁紙
            if (m_ChangeBackgroundItemArray[i].isInitialBackground) {
                return m_ChangeBackgroundItemArray[i].sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// 初期背景の設定
    /// </summary>
    /// <param name="bg_id"></param>
    public void SetInitialBackground(string bg_id) {
        // Each item compares its own background id with bg_id and sets its flag only when they
        // match.
        for (int i = 0; i < m_ChangeBackgroundItemArray.Length; i++) {
            m_ChangeBackgroundItemArray[i].SetInitialBackground(bg_id);
        }
    }

    /// <summary>
    /// 壁紙が選択されたら
    /// </summary>
    /// <param name="selectIndex">選択された壁紙</param>
    void SelectListContents(int selectIndex, string bg_id) {
        // 壁紙情報
        for (int i = 0; i < m_ChangeBackgroundItemArray.Length; ++i) {
            // 現在選択されている対象者だったら
            if (selectIndex == i) {
                // ChangeSprite(true) also makes the button non-interactive, so the selected item
                // cannot be clicked again.
                m_ChangeBackgroundItemArray[i].ChangeSprite(true);
            } else {
                m_ChangeBackgroundItemArray[i].ChangeSprite(false);
            }
        }
        m_itemClickAction.Invoke(bg_id);
    }
}
