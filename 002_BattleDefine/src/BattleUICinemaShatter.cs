/*
 * Runs a top and a bottom letterbox bar over the battle UI by driving the TweenMove components on
 * each bar. The enum values double as tween group ids, so a mode only works if matching GroupId
 * values are set on those components. Awake rewrites the OPEN group (id 20) in place so its
 * targets sit at the canvas edges: the top bar goes to +half the canvas height and the bottom bar
 * to -half. ChangeCinemaShatter plays the tween group whose id equals the mode. FAST_CLOSE is the
 * exception: it copies the CLOSE group's (id 30) stored positions straight onto the bars, so there
 * is no animation.
 */
using UnityEngine;

/// <summary>
/// <ingroup ui_battle_be>
/// バトルカメラシャッターウィジェット
/// </summary>
public class BattleUICinemaShatter : MonoBehaviour
{
    // シネマシャッターの上側のパーツ
    [SerializeField]
    public GameObject m_TweenTop;

    // シネマシャッターの下側のパーツ
    [SerializeField]
    public GameObject m_TweenBottom;

    /// <summary>
    /// シネマシャッターモード
    /// </summary>
    public enum CINEMA_SHATTER_MODE
    {
        /// <summary>
        /// シネマ
        /// </summary>
        CINEMA = 10,

        /// <summary>
        /// シネマ(大)
        /// </summary>
        CINEMA_DEEP = 11,

        /// <summary>
        /// オープン
        /// </summary>
        OPEN = 20,
        
        /// <summary>
        /// クローズ
        /// </summary>
        CLOSE = 30,

        /// <summary>
        /// クローズ(早い)
        /// </summary>
        FAST_CLOSE = 130,
    }

    // 初期化時処理
    void Awake()
    {
        // 各パーツからTweenMoveの配列を取得しておく.
        TweenMove[] top    = m_TweenTop.GetComponents<TweenMove>();
        TweenMove[] bottom = m_TweenBottom.GetComponents<TweenMove>();

        // カメラ演出アニメーションに必要な情報を取得
        if (null == SQ_BattleCtrl.Instance.UIParent)
        {
            // Without the UI parent the canvas height is unknown, so Awake stops here and the OPEN
            // group keeps its authored positions.
            BaseDebug dbgutil = new BaseDebug();

            // エラーメッセージ出力
            dbgutil.LogError("BattleUICinemaShatter: m_MainCanvasCtrlがまだない");

            return;
        }// if

        // The canvas RectTransform's sizeDelta.y is used as the full canvas height, e.g. 1080
        // gives OPEN targets at y = 540 and y = -540.
        RectTransform canvasRect = SQ_BattleCtrl.Instance.UIParent.GetComponent<RectTransform>();
        float         canvasH    = canvasRect.sizeDelta.y;

        // 上側の処理
        for (int i = 0; i < top.Length; i++ )
        {
            // CinemaOpenCloseGroupまで移動
            if ((int)CINEMA_SHATTER_MODE.OPEN == top[i].GroupId)
            {
                // Dataは独立して使用していない前提のため、直接参照で変更
                for (int j = 0; j < top[i].Datas.Length; j++)
                {
                    // Only y is replaced and each entry's x is kept. Because the data is changed
                    // in place, every later play of the OPEN group uses these edge positions.
                    top[i].Datas[j].pos = new Vector3(top[i].Datas[j].pos.x, canvasH / 2.0f);
                }// for
            }// if
        }// for

        // 下側の処理
        for (int i = 0; i < bottom.Length; i++)
        {
            // CinemaOpenCloseGroupまで移動
            if ((int)CINEMA_SHATTER_MODE.OPEN == bottom[i].GroupId)
            {
                // Dataは独立して使用していない前提のため、直接参照で変更
                for (int j = 0; j < bottom[i].Datas.Length; j++)
                {
                    // This mirrors the top bar below the canvas centre, so a height of 1080 puts
                    // the bottom bar's OPEN targets at y = -540.
                    bottom[i].Datas[j].pos = new Vector3(bottom[i].Datas[j].pos.x, -canvasH / 2.0f);
                }// for
            }// if
        }// for
    }// method

    /// <summary>
    /// シネマシャッターを切り替える
    /// </summary>
    public void ChangeCinemaShatter(CINEMA_SHATTER_MODE mode)
    {
        // 瞬間切り替え
        if (CINEMA_SHATTER_MODE.FAST_CLOSE == mode)
        {
            // 各パーツからTweenMoveの配列を取得しておく.
            TweenMove[] top = m_TweenTop.GetComponents<TweenMove>();
            TweenMove[] bottom = m_TweenBottom.GetComponents<TweenMove>();

            // 上側の処理
            for (int i = 0; i < top.Length; i++)
            {
                // CinemaOpenCloseGroupまで移動
                if ((int)CINEMA_SHATTER_MODE.CLOSE == top[i].GroupId)
                {
                    // Dataは独立して使用していない前提のため、直接参照で変更
                    for (int j = 0; j < top[i].Datas.Length; j++)
                    {
                        // Each data entry overwrites the position in turn. The bar ends at the
                        // last entry of the last CLOSE-group tween found, and nothing animates.
                        m_TweenTop.transform.localPosition = top[i].Datas[j].pos;

                    }// for
                }// if
            }// for

            // 下側の処理
            for (int i = 0; i < bottom.Length; i++)
            {
                // CinemaOpenCloseGroupまで移動
                if ((int)CINEMA_SHATTER_MODE.CLOSE == bottom[i].GroupId)
                {
                    // Dataは独立して使用していない前提のため、直接参照で変更
                    for (int j = 0; j < bottom[i].Datas.Length; j++)
                    {
                        // The bottom bar snaps the same way, so after FAST_CLOSE both bars rest at
                        // their CLOSE end points at once.
                        m_TweenBottom.transform.localPosition = bottom[i].Datas[j].pos;
                    }// for
                }// if
            }// for
        }
        // それ以外は通常の再生
        else
        {
            // トゥイーン再生
            TweenInterface.PlayGroup(gameObject, (int)mode);
        }
    }// method
}// class
