/*
 * Drives the mini-character performance shown when a request starts or ends. Init returns any
 * earlier Spine object to MiniCharaManagerCtrl and loads a new mini-character asynchronously. The
 * load callback places it under m_CharaParent and plays the stand pose, and IsLoading reports true
 * until that callback finishes. OpenRq stores the mode, and Update waits for the Animator to rest
 * in CloseLoop before firing the open trigger. While open, Update counts time and after
 * m_NextPoseStartSec plays either the start pose with a delayed walking sound or a clear pose that
 * keeps chaining through Spine's Complete event. Skipping is allowed only from that second pose
 * onward.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class RequestStartEndRenditionCtrl : MonoBehaviour
{
    /// <summary>開始演出モード</summary>
    public const int MODE_START = 0;

    /// <summary>エンド演出モード</summary>
    public const int MODE_END = 1;

    /// <summary>
    /// Used for the X and Y scale of the loaded mini-character, and passed to the vertical offset
    /// lookup so the placement matches that scale.
    /// </summary>
    private const float MINI_CHARA_SIZE = 0.6f;

    /// <summary>キャラの親Transform</summary>
    [SerializeField]
    private Transform m_CharaParent = null;
    /// <summary>スキップボタン</summary>
    [SerializeField]
    private SimpleButtonCtrl m_SkipButton = null;

    /// <summary>次のポーズを開始しているか</summary>
    private bool m_IsNextPoseStarted = false;

    /// <summary>次ポーズを開始するまでの秒数</summary>
    [SerializeField]
    private float m_NextPoseStartSec = 0.8f;

    /// <summary>Imageのリスト</summary>
    [SerializeField]
    private Image[] m_Images = null;

    /// <summary>モード(0: 開始, 1: 終了)</summary>
    private int m_Mode = MODE_START;

    /// <summary>アニメーター</summary>
    private Animator m_Animator = null;

    /// <summary>開くリクエスト</summary>
    private bool m_OpenRq = false;
    
    /// <summary>ミニキャラをロード中か</summary>
    private bool m_IsLoading = false;
    /// <summary>開いているか</summary>
    public bool m_IsOpen { get; private set; }
    
    /// <summary>SE遅延再生時間</summary>
    [SerializeField]
    private float SE_DELAY_TIME = 1.5f;

    /// <summary>スキップ可能状態か</summary>
    public bool m_IsSkippable { get; private set; }

    /// <summary>ミニキャラのスパインゲームオブジェクト</summary>
    private GameObject m_SpineGameObject = null;

    /// <summary>スパインのアニメーター</summary>
    private SkeletonAnimation m_SkeletonAnim = null;

    /// <summary>クリアポーズのアニメーション番号</summary>
    private int m_ClearAnimIndex = 0;

    /// <summary>開いてからの経過時間</summary>
    private float m_AnimationCnt = 0.0f;

    /// <summary>
    /// ミニキャラをロード中かを取得
    /// </summary>
    /// <returns>ロード中なら <c>true</c></returns>
    public bool IsLoading()
    {
        return m_IsLoading;
    }

    /// <summary>
    /// 起動時処理
    /// </summary>
    private void Awake()
    {
        // The Animator on this same GameObject; Open, IsOpen, IsClose and ForceClose all work
        // through its layer 0.
        m_Animator = GetComponent<Animator>();
        m_IsLoading = false;
        m_IsOpen = false;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="a_chara_id">キャラ ID</param>
    /// <param name="a_skipcallback">スキップで呼ばれるコールバック</param>
    public void Init(string a_chara_id, Action a_skipcallback)
    {
        // Raised before the asynchronous load and cleared only at the end of the load callback, so
        // a caller polling IsLoading waits until the stand pose has been set.
        m_IsLoading = true;
        m_AnimationCnt = 0.0f;
        // Reset so that after the next open the second pose is timed from zero again.
        m_IsNextPoseStarted = false;

        // On a repeated Init, FinishAnim is unhooked before the object goes back to the manager,
        // so completions on the returned object no longer call into this controller.
        if (m_SpineGameObject != null)
        {
            if (m_SkeletonAnim != null && m_SkeletonAnim.state != null)
            {
                m_SkeletonAnim.state.Complete -= FinishAnim;
            }
            m_SkeletonAnim = null;
            if (MiniCharaManagerCtrl.Instance != null)
            {
                MiniCharaManagerCtrl.Instance.Return(m_SpineGameObject);
            }
            m_SpineGameObject = null;
        }

        // Skipping stays off until SetStartPose or SetClearPose runs, even though the callback is
        // wired now.
        m_IsSkippable = false;
        m_SkipButton.SetOnPointerClickCallback(a_skipcallback);

        // Until this callback runs, m_SkeletonAnim is null and every pose method returns without
        // doing anything.
        ResourceUtil.LoadMiniChara(a_chara_id, (obj) =>
        {
            Vector3 l_pivot = Vector3.zero;
            l_pivot.y = OutGameUtility.GetMiniCharaOffsetY(a_chara_id, MINI_CHARA_SIZE);

            //リソースロード終了時に呼ばれるコールバック
            m_SpineGameObject = obj;

            // Passing false keeps local values, so the scale and position set next are relative to
            // m_CharaParent.
            m_SpineGameObject.transform.SetParent(m_CharaParent, false);
            m_SpineGameObject.transform.localScale = new Vector3(MINI_CHARA_SIZE, MINI_CHARA_SIZE, 1.0f);
            m_SpineGameObject.transform.localPosition = l_pivot;
            // The UI layer and the FrontUI sorting layer let the Spine mesh draw among the UI
            // elements in the set order.
            m_SpineGameObject.layer = LayerMask.NameToLayer("UI");

            var meshRenderer = m_SpineGameObject.GetComponent<MeshRenderer>();
            meshRenderer.sortingLayerName = "FrontUI";
            meshRenderer.sortingOrder = OutGameConst.RequestStartEndRendition_CharaSortOrder;

            //アニメーターの参照を取得
            m_SkeletonAnim = obj.GetComponent<SkeletonAnimation>();
            m_SkeletonAnim.enabled = true;

            //待機アニメション再生開始
            StandPose();

            // Cleared last, after the stand pose has started.
            m_IsLoading = false;
        });
    }

    /// <summary>
    /// 破棄時処理
    /// </summary>
    private void OnDestroy()
    {
        // Releases the Spine object the same way Init does, unhooking FinishAnim before the object
        // is returned.
        if (m_SpineGameObject != null)
        {
            if (m_SkeletonAnim != null && m_SkeletonAnim.state != null)
            {
                m_SkeletonAnim.state.Complete -= FinishAnim;
            }
            if (MiniCharaManagerCtrl.Instance != null)
            {
                MiniCharaManagerCtrl.Instance.Return(m_SpineGameObject);
            }
            m_SpineGameObject = null;
        }

        // Drops the sprite references held by the serialized images.
        for (int i = 0; i < m_Images.Length; i++)
        {
            if (m_Images[i] != null)
            {
                m_Images[i].sprite = null;
                m_Images[i] = null;
            }
        }
    }

    /// <summary>
    /// 毎更新処理
    /// </summary>
    private void Update()
    {
        // A pending open request waits until the Animator rests in CloseLoop; IsClose also clears
        // m_IsOpen at that point.
        if (m_OpenRq && IsClose())
        {
            Open();
            m_OpenRq = false;
        }

        if (m_IsOpen)
        {
            // With the default 0.8 s, the second pose starts on the first open frame where the
            // counted time reaches 0.8. If the character has not loaded yet, the pose methods
            // return early and leave the flag false, so the check repeats each frame.
            if (m_IsNextPoseStarted == false && m_NextPoseStartSec <= m_AnimationCnt)
            {
                if (m_Mode == MODE_START)
                {
                    SetStartPose();
                }
                else
                {
                    SetClearPose();
                }
            }

            // Time is added after the check, so the first open frame always sees 0.
            m_AnimationCnt += Time.smoothDeltaTime;
        }
    }

    /// <summary>
    /// 開くリクエスト
    /// </summary>
    public void OpenRq(int mode)
    {
        m_OpenRq = true;
        // Any other value leaves the previous mode in place, but the open request is still
        // recorded.
        if (mode == MODE_START || mode == MODE_END)
        {
            m_Mode = mode;
        }
    }

    /// <summary>
    /// 開いているか
    /// </summary>
    public bool IsOpen()
    {
        // True whenever the Animator is not in a transition and not in CloseLoop, so states that
        // are still opening also count as open.
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        if (m_Mode == MODE_START)
        {
            m_Animator.SetTrigger("StartOpen");
        }
        else
        {
            m_Animator.SetTrigger("EndOpen");
        }
        // Set at the same moment as the trigger, before the animation plays; only IsClose sets it
        // back to false.
        m_IsOpen = true;
    }

    /// <summary>
    /// 閉じているか
    /// </summary>
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0) == true)
        {
            return false;
        }
        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("CloseLoop") == true)
        {
            // Checking for the closed state also updates m_IsOpen as a side effect.
            m_IsOpen = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 強制的に閉じる
    /// </summary>
    public void ForceClose()
    {
        // Only fires the trigger; m_IsOpen stays true until IsClose sees CloseLoop.
        m_Animator.SetTrigger("ForceClose");
    }

    /// <summary>
    /// 待機のポーズを取る
    /// </summary>
    private void StandPose()
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }
        m_SkeletonAnim.state.SetAnimation(0, "stand", false);
    }

    /// <summary>
    /// スタート演出のポーズを取る
    /// </summary>
    private void SetStartPose()
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }
        m_SkeletonAnim.state.SetAnimation(0, "skill_magic", false);
        // The walking sound plays SE_DELAY_TIME seconds after the pose starts, in a coroutine
        // owned by this component.
        StartCoroutine(PlayWalkingSE());
        m_IsNextPoseStarted = true;
        m_IsSkippable = true;
    }

    /// <summary>
    /// 歩く音を再生する
    /// </summary>
    private IEnumerator PlayWalkingSE()
    {
        yield return new WaitForSeconds(SE_DELAY_TIME);
        SA.m_SoundManagerCtrl.PlaySE(OutGameConst.requestWalkingSE, 1f, 1f);
    }

    /// <summary>
    /// クリア演出のポーズを取る
    /// </summary>
    private void SetClearPose()
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }
        // GetClearPoseName receives m_ClearAnimIndex by ref, so it can update the stored index.
        var poseName = MiniCharaClearPoseCtrl.GetClearPoseName(m_SkeletonAnim, ref m_ClearAnimIndex);
        m_SkeletonAnim.state.SetAnimation(0, poseName, false);
        // Each completion of the clear pose calls FinishAnim, which picks the next pose; Init and
        // OnDestroy remove this handler.
        m_SkeletonAnim.state.Complete += FinishAnim;
        m_IsNextPoseStarted = true;
        m_IsSkippable = true;
    }

    /// <summary>
    /// 演出のアニメーションが終わったら
    /// </summary>
    private void FinishAnim(Spine.AnimationState state, int trackIndex, int loopcount)
    {
        if (m_SkeletonAnim == null || m_SkeletonAnim.state == null)
        {
            return;
        }
        // The index before and after picking the next pose decides looping. For example, if it
        // stays at 2, the pose loops forever and the chain ends. If it moves from 2 to 0, the new
        // pose plays once, and its completion calls this method again.
        int clearAnimIndex = m_ClearAnimIndex;
        var poseName = MiniCharaClearPoseCtrl.GetClearPoseName(m_SkeletonAnim, ref m_ClearAnimIndex);

        //ランダムで違うポーズを取らない場合
        if (clearAnimIndex == m_ClearAnimIndex)
        {
            //無限ループ
            m_SkeletonAnim.state.SetAnimation(0, poseName, true);
        }
        else
        {
            m_SkeletonAnim.state.SetAnimation(0, poseName, false);
        }
    }
}
