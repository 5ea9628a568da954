/*
 * Debug list of loading tips built on InfiniteScroll and sized by the number of tips master
 * entries. Init refuses to run in the GAME_START and DATA_LOAD scenes, builds the list on its
 * first call and only refreshes it afterwards, then shows the parent. OnUpdateItem fills each row,
 * and a row click hides the scroll view and opens that tip. The close button first returns from an
 * open tip to the list; a second press hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TipsListDebugMenuCtrl : MonoBehaviour , IInfiniteScrollSetup {
  [SerializeField]
  private InfiniteScroll m_InfiniteScroll;

  [SerializeField]
  private ScrollRect m_ScrollRect;

  [SerializeField]
  private GameObject m_Parent;

  private bool m_IsCreatedList = false;		//リストを作成していなければfalse

  void Awake () {
    // Starts hidden; Init is what opens it.
    Close ();
    return;
  }//Awake ()

  //情報を設定して表示
  public void Init()
  {
    // 無効化
    SQManager.SQ[] sqs = {
      SQManager.SQ.GAME_START,
      SQManager.SQ.DATA_LOAD,
    };
    // 意図しない画面中に処理を行うことを防ぐ
    if (SA.m_SQManager.IsSameScene(sqs)) {
      // エラー表示
      SA.m_CommonDialogCtrl.OpenRq(
        1
        , "エラー"
        , "マイページ画面以降に進んだら操作ができるようになります"
        , false
        , string.Empty
        , null
        , true
        , "閉じる"
        , () => {
          SA.m_CommonDialogCtrl.CloseRq();
          return;
        }
      );
      return;
    }

    // 未生成なら生成
    if (!m_IsCreatedList)
    {
      // Runs InitForLimited only on the first successful Init; the flag sends later calls to
      // UpdateList instead.
      m_InfiniteScroll.InitForLimited(this, m_ScrollRect,
        internal_loading_tips_Proxy.Get_loading_tips_mast_VOs().elements.Count);
      m_IsCreatedList = true;
    }
    // 表示更新のみ
    else
    {
      UpdateList();
    }

    Open();

  }//Init
  //--------------------------------------------------.

  private void Open()
  {
    m_Parent.gameObject.SetActive(true);
  }

  private void Close()
  {
    m_Parent.gameObject.SetActive(false);
  }

  public void UpdateList()
  {
    m_InfiniteScroll.UpdateList(this, m_ScrollRect.content,
       internal_loading_tips_Proxy.Get_loading_tips_mast_VOs().elements.Count,
      true
      );
  }

  //　リスト詰め込み完了時のイベント
  public void OnPostSetupItems(){

    //　追加辞書の、インオブジェクト1つを設定するイベント
    m_InfiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
  }

  //　扱うnindex,GameObject を渡す
  public void OnUpdateItem(int itemIndex, GameObject obj){

    //　警告避け
    if(     itemIndex < 0
      || itemIndex >= internal_loading_tips_Proxy.Get_loading_tips_mast_VOs().elements.Count
      )
    {
      // Indices outside 0 to count-1 hide the row. With 20 tips, index 20 and above are hidden, so
      // recycled rows past the end show nothing.
      obj.SetActive(false);
      return;
    }
    else
    {
      obj.SetActive(true);
    }

    TipsContentDebugCtrl component = obj.GetComponent<TipsContentDebugCtrl>();
    // Rebinds the recycled row to the tip at this index and routes its clicks to CallbackContent.
    component.Init(internal_loading_tips_Proxy.Get_loading_tips_mast_VOs().elements[ itemIndex ].tips_id, CallbackContent );

  }

  // コンテンツの押下時に呼び出すコールバック
  private void CallbackContent( uint tipsId )
  {
    // どちらかの部品だけを押下するとスクロールが止まってしまうので、
    // スクロールを押下した時はスクロール自体を非表示する
    m_ScrollRect.gameObject.SetActive( false );
    loading_tips_mast_VO vo = internal_loading_tips_Proxy.GetByTipsId(tipsId);
    SA.m_TipLoadingCtrl.OpenRq( vo , true ); 

    return;
  }//CallbackContent

  /// <summary>
  /// 閉じるボタン押下時に呼び出す
  /// </summary>
  public void OnClickCloseButton()
  {
    // Tips表示中ならTipsを閉じてリストを再表示する
    if( SA.m_TipLoadingCtrl.IsOpen() )
    {
      // Reshows the scroll view that CallbackContent hid, then closes the tip.
      m_ScrollRect.gameObject.SetActive( true );
      SA.m_TipLoadingCtrl.CloseRq();
      return;
    }

    Close();
    return;
  }//OnClickCloseButton
}//TipsListDebugMenuCtrl
