using System;
using UnityEngine;
using UnityEngine.UI;

public class ChangeBackgroundItem : MonoBehaviour {
    /// <summary>
    /// ボタン
    /// </summary>
    [SerializeField]
    private ButtonCtrl m_ButtonCtrl = null;

    /// <summary>
    /// 壁紙画像
    /// </summary>
    public Sprite sprite { get; private set; }

    /// <summary>
    /// 背景フレーム
    /// </summary>
    [SerializeField]
    private Image m_BackgroundFrame = null;

    /// <summary>
    /// 初期壁紙か
    /// </summary>
    public bool isInitialBackground { get; private set; }

    /// <summary>
    /// 選択中の背景フレーム画像
    /// </summary>
    [SerializeField]
    private Sprite m_SelectSprite = null;

    /// <summary>
    /// 選択していない背景フレーム画像
    /// </summary>
    [SerializeField]
    private Sprite m_DisSelectSprite = null;

    /// <summary>
    /// サムネイル
    /// </summary>
    [SerializeField]
    private Image m_Thumbnail = null;

    /// <summary>
    /// 壁紙のId
    /// </summary>
    private int m_Id;

    /// <summary>
    /// 背景のId
    /// </summary>
    private string m_BgId;

    /// <summary>
    /// クリック時のアクション
    /// </summary>
    private Action<int, string> m_ButtonClickAction;

    private void OnDestroy() {
        m_Thumbnail.sprite = null;
        m_Thumbnail = null;
        sprite = null;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(
        int id,
        string bg_id,
        Action<int, string> action) {
        // Starts out unselected; the caller sets the real selection through ChangeSprite.
        m_BackgroundFrame.sprite = m_DisSelectSprite;

        m_ButtonClickAction = action;

        m_ButtonCtrl.SetOnPointerClickCallback(OnClick);

        // 表示順
        m_Id = id;

        // 初期壁紙か
        isInitialBackground = (bg_id == SVO.on_view_chara.background_id) ? true : false;

        m_BgId = bg_id;

        // 壁紙をセットする
        ResourceUtil.LoadBackgroundThumbnailSprite(m_BgId, (sp) => {
            // The thumbnail loads through a callback, so sprite stays null until loading finishes,
            // and a null result keeps the previous image.
            if (sp != null) {
                m_Thumbnail.sprite = sp;
                sprite = m_Thumbnail.sprite;
            }
        }
        );
    }

    /// <summary>
    /// 画面が見えた時に再度更新をする
    /// </summary>
    public void Refresh() {
        isInitialBackground = (m_BgId == SVO.on_view_chara.background_id) ? true : false;
    }

    /// <summary>
    /// 初期背景の設定を行う
    /// </summary>
    /// <param name="bg_id"></param>
    public void SetInitialBackground(string bg_id) {
        // 初期壁紙か
        isInitialBackground = (m_BgId == bg_id) ? true : false;
    }

    /// <summary>
    /// 選択スプライトの状態
    /// </summary>
    /// <param name="isSelect">選択か？</param>
    public void ChangeSprite(bool isSelect) {
        // 画像の切り替え
        m_BackgroundFrame.sprite = isSelect ? m_SelectSprite : m_DisSelectSprite;
        // サイズの再取得
        m_BackgroundFrame.SetNativeSize();
        // 選択都市はボタンは押せないように
        m_ButtonCtrl.SetInteractiveNoChangeColor(!isSelect);
    }

    /// <summary>
    /// クリック時
    /// </summary>
    public void OnClick() {
        // Sends the list index given at Init, not the sibling position, together with the
        // background id.
        m_ButtonClickAction(m_Id, m_BgId);
    }
}
