/*
 * Scrollable debug list of battle chapters from the chapter master data. The first Init builds the
 * InfiniteScroll with one row per chapter entry, and later calls refresh it through UpdateList.
 * The scroll then calls OnUpdateItem for each visible row, which fills a
 * BattleChapterContentDebugCtrl with its chapter and the callback stored by the latest Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleChapterListDebugCtrl : MonoBehaviour, IInfiniteScrollSetup
{
    [SerializeField]
    private InfiniteScroll m_InfiniteScroll;
    [SerializeField]
    private ScrollRect m_ScrollRect;

    private System.Action<string> m_CallbackContent;

    /// <summary>
    /// Created by Init, so the logging in UpdateList depends on Init having run first.
    /// </summary>
    private BaseDebug m_BaseDebug;

    private bool m_IsCreatedList;


    /// <summary>
    /// チャプター選択肢を初期化する
    /// </summary>
    public void Init(System.Action<string> callbackContent)
    {
        //ベースデバッグ準備
        m_BaseDebug = new BaseDebug();

        //シートデータ読み込めているかチェック
        if (battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs == null)
        {
            m_BaseDebug.LogError("battle_chapter_mast_VOsの読み込みに失敗しました。");
        }

        //コールバック記録
        m_CallbackContent = callbackContent;

        //初回のみリスト生成
        if( !m_IsCreatedList )
        {
            // The row count is taken from the entry count when the list is first built; later
            // changes go through UpdateList.
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect, battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements.Count);
            m_IsCreatedList = true;
        }
        //リスト生成ずみ
        else
        {
            // Later Init calls only replace the stored callback and refresh; rows pick up the new
            // callback when OnUpdateItem runs for them again.
            UpdateList();
        }
    }

    /// <summary>
    /// リストを更新する
    /// </summary>
    public void UpdateList()
    {
        if (battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs == null)
        {
            m_BaseDebug.LogError("battle_chapter_mast_VOsの読み込みに失敗しました。");
        }
        m_InfiniteScroll.UpdateList(this, m_ScrollRect.content, battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements.Count, true);
    }

    //*************************************************************
    //IInfiniteScrollSetup実装
    //*************************************************************

    /// <summary>
    /// アイテムセットアップ後
    /// </summary>
    public void OnPostSetupItems()
    {
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    /// <summary>
    /// アイテム更新時の処理
    /// </summary>
    /// <param name="itemIndex"></param>
    /// <param name="obj"></param>
    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // Indices outside the chapter range hide the recycled row object.
        if (itemIndex < 0 || itemIndex >= battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements.Count)
        {
            obj.SetActive(false);
            return;
        }

        obj.SetActive(true);


        BattleChapterContentDebugCtrl content = obj.GetComponent<BattleChapterContentDebugCtrl>();

        // Every row gets the same callback and is identified only by the chapter id it passes
        // back.
        content.Init( battle_chapter_mast_Proxy.m_battle_chapter_mast_VOs.elements[itemIndex], m_CallbackContent);
    }

    /// <summary>
    /// スクロール有効フラグセット
    /// </summary>
    /// <param name="isActive"></param>
    public void SetActiveScroll(bool isActive)
    {
        // Shows or hides the scroll view's own object, not this component's object.
        m_ScrollRect.gameObject.SetActive(isActive);
    }
}
