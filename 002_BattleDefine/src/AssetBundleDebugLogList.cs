/*
 * Debug viewer for asset fetch logs. Other code passes AssetBundleDebugLogData entries to
 * AddLogData, which numbers each entry by its position and refreshes an InfiniteScroll list. Each
 * visible row is an AssetBundleDebugLogContent that hands its index back when pressed, and the
 * list then fills a detail pane with that entry's URL, file name and hashes. Static zip and
 * asset-queue counters are shared across the process and are redrawn every frame, together with
 * the file list names held in SVO.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//*************************************************************
//アセット取得ログページ用をコンテンツ部分
//*************************************************************
public class AssetBundleDebugLogContent : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    /// <summary>
    /// Position in the owning list's m_LogList; passed back unchanged when the row is pressed.
    /// </summary>
    private int m_Index;
    private Action<int> m_CallbackContent;

    //============= パブリック関数(Unityライフサイクル) =============
    /// <summary>
    /// 開始時
    /// </summary>
    public void Init(int index, string name, Action<int> callbackContent)
    {
        m_Index = index;
        m_Text.text = name;
        m_CallbackContent = callbackContent;
    }

    //============= パブリック関数(UIイベント) =============
    /// <summary>
    /// コンテンツボタン押下時
    /// </summary>
    public void OnClickContent()
    {
        // The callback is not null-checked, so Init must have run before the button can be
        // pressed.
        m_CallbackContent(m_Index);
    }
}

//*************************************************************
//アセット取得ログ用データ構造体
//*************************************************************
public class AssetBundleDebugLogData
{
    /// <summary>
    /// Overwritten by AddLogData with the entry's list position, so any value the caller sets is
    /// lost.
    /// </summary>
    public int Index;
    public string Url;
    public string FileName;
    public string PrevHash;
    public string CurHash;
    public long Size = 0;
    public string Log;
}

//*************************************************************
//アセット取得ログ用テストクラス
//*************************************************************
public class AssetBundleDebugLogList : MonoBehaviour, IInfiniteScrollSetup
{
    //============= Class =============
    
    //============= const定義 =============

    //============= staticフィールド =============
    public static int CurAssetQueueCount=0, MaxAssetQueueCount=0; //Queueのカウント数を保存
    
    public static int MaxZipDownLoadCount=0;//ダウンロードの合計数
    public static int CurZipDownLoadCount=0;//ダウンロード中のカウント

    //============= privateフィールド =============
    [SerializeField]
    private InfiniteScroll m_InfiniteScroll;
    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private GameObject m_ListParent;

    [SerializeField]
    private GameObject m_DetailParent;

    [SerializeField]
    private Text m_DetailText ,m_ZipDownLoadInfo ,m_AssetDownLoadInfo ,m_PrevAPI ,m_CurAPI;

    /// <summary>
    /// Set once InitForLimited has built the scroll; after that each refresh only passes the new
    /// count to UpdateListTest.
    /// </summary>
    private bool m_IsCreateList;

    private StringBuilder m_StringBuilder = new StringBuilder();

    private List<AssetBundleDebugLogData> m_LogList = new List<AssetBundleDebugLogData>();

    //============= Unity組み込み関数 =============

    void Awake()
    {
        SA.m_AssetBundleDebugLog = this;
        this.gameObject.SetActive(false);
        m_ListParent.gameObject.SetActive(false);
        m_DetailParent.gameObject.SetActive(false);
    }

    //============= パブリック関数(UIイベント) =============

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        this.gameObject.SetActive(true);
        m_ListParent.gameObject.SetActive(true);
        m_DetailParent.gameObject.SetActive(false);
        m_DetailText.text = string.Empty;
        // Setting Length to 0 empties the builder and keeps its buffer for reuse.
        m_StringBuilder.Length = 0;

        Init();
    }

    public void Init()
    {
        //非アクティブの場合、処理を行わない
        if (this.gameObject.activeSelf == false)
        {
            // While the panel is hidden, nothing is refreshed; entries added in that time appear
            // when Open calls Init again.
            return;
        }

        //リスト生成済み
        if (m_IsCreateList)
        {
            // The scroll is already built, so only the item count is updated.
            m_InfiniteScroll.UpdateListTest(this, m_LogList.Count);
        }
        //リスト未生成
        else
        {
            m_InfiniteScroll.InitForLimited(this, m_ScrollRect, m_LogList.Count);
            m_IsCreateList = true;
        }



        m_ZipDownLoadInfo.text = string.Format("Zip {0}/{1}", CurZipDownLoadCount, MaxZipDownLoadCount);
        m_AssetDownLoadInfo.text = string.Format("Asset {0}/{1}", CurAssetQueueCount, MaxAssetQueueCount);
        m_PrevAPI.text = string.Format("PrevApiHash : \n{0}", SVO.localFileListName);
        m_CurAPI.text = string.Format("CurApiHash : \n{0}", SVO.fileListName);
    }


    /// <summary>
    /// ログデータ更新
    /// </summary>
    public void AddLogData(AssetBundleDebugLogData data)
    {
        // The index is the entry's position: the first entry gets 0 and the third gets 2. Rows
        // pass this value back to the detail callback.
        data.Index = m_LogList.Count;
        m_LogList.Add(data);
        Init();
    }


    private void Update()
    {
        // Redraws the same four labels as Init on every frame while the panel is active, so they
        // follow the static counters live.
        m_ZipDownLoadInfo.text = string.Format("Zip {0}/{1}", CurZipDownLoadCount, MaxZipDownLoadCount);
        m_AssetDownLoadInfo.text = string.Format("Asset {0}/{1}", CurAssetQueueCount, MaxAssetQueueCount);
        m_PrevAPI.text = string.Format("PrevApiHash : \n{0}", SVO.localFileListName);
        m_CurAPI.text = string.Format("CurApiHash : \n{0}", SVO.fileListName);
    }

    //*************************************************************
    //IInfiniteScrollSetup実装
    //*************************************************************

    public void OnPostSetupItems()
    {
        // Runs after the scroll has set up its items, so that OnUpdateItem receives every later
        // row update.
        m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
    }

    public void OnUpdateItem(int itemIndex, GameObject obj)
    {
        // Recycled row objects outside the data range are hidden, not destroyed.
        if (itemIndex < 0 || itemIndex >= m_LogList.Count)
        {
            obj.SetActive(false);
            return;
        }
        obj.SetActive(true);

        AssetBundleDebugLogContent content = obj.GetComponent<AssetBundleDebugLogContent>();

        // The callback looks up the entry by the index it receives when the row is pressed. The
        // two Api hash lines show the current SVO values, not values stored with the entry.
        content.Init(itemIndex,m_LogList[itemIndex].FileName,
            (index) => {
                {
                    //アセットログが押されたとき
                    m_StringBuilder.Length = 0;
                    m_StringBuilder.AppendFormat("URL : {0}\n", m_LogList[index].Url);
                    m_StringBuilder.AppendFormat("FileName : {0}\n", m_LogList[index].FileName);
                    m_StringBuilder.AppendFormat("PrevHash : {0}\n", m_LogList[index].PrevHash);
                    m_StringBuilder.AppendFormat("CurHash : {0}\n", m_LogList[index].CurHash);
                    m_StringBuilder.AppendFormat("ApiPrevHash : {0}\n", SVO.localFileListName);
                    m_StringBuilder.AppendFormat("ApiCurHash : {0}\n", SVO.fileListName);
                    m_DetailText.text = m_StringBuilder.ToString();
                    m_DetailParent.gameObject.SetActive(true);
                }
            }
            );
    }


    //============= パブリック関数(UIイベント) =============

    public void OnClickListCloseButton()
    {
        this.gameObject.SetActive(false);
    }

    public void OnClickListDetailButton()
    {
        m_DetailParent.gameObject.SetActive(false);
    }

    public void OnClickClearButton()
    {
        // Only the labels are reset here. The static counters keep their values, and Update
        // redraws the labels from them on every frame.
        m_ZipDownLoadInfo.text = string.Format("Zip {0}/{1}", 0, 0);
        m_AssetDownLoadInfo.text = string.Format("Asset {0}/{1}", 0, 0);
        m_PrevAPI.text       = "PrevApiHash : ";
        m_CurAPI.text            = "CurApiHash : ";
        // Emptying the list and calling Init refreshes the scroll with a count of zero.
        m_LogList.Clear();
        Init();
    }

}
