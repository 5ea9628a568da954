/*
 * Builds and animates a list of request type items. LoadTypeImage starts one image load per master
 * entry, MakeRq queues a build that Update performs only after every image has arrived, and Make
 * instantiates one item per request type under the content root. Each item's clicks come back
 * through this class to the callback set by SetTypeClickCallback. Open and close requests are
 * likewise queued, prepare the slide children at once, and fire their trigger in Update only when
 * the Animator rests in the opposite loop state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RequestTypeListCtrl : MonoBehaviour
{
    [SerializeField]
    public RectTransform m_ContentRoot;

    [SerializeField]
    public GameObject m_RequestTypeObject;

    // エリアのコントロールクラスをまとめて管理
    private List<RequestTypeCtrl> m_RequestTypeCtrls = new List<RequestTypeCtrl>();

    // インスタントしたコンテンツにいるスライドコントロール
    private List<SlideContentCtrl> m_SlideContents = new List<SlideContentCtrl>();

    // エリアの画像リスト　areaIdをキーに、Texture2Dを返す
    private Dictionary<string, Texture2D> m_TypeImages = new Dictionary<string, Texture2D>();
    public bool m_IsCompleteSlide
    {
        get
        {
            // True only when every collected slide has finished, and also true when none are
            // collected.
            foreach (SlideContentCtrl content in m_SlideContents)
            {
                if (content.IsFInish() == false)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public bool m_IsLoadingTypeImages { get; private set; }
    Animator m_Animator;

    private bool m_OpenRq;
    private bool m_CloseRq;
    private bool m_MakeContentRq;
    private bool m_IsMakingContents;
    private string m_SelectedRequestTypeId;
    private System.Action<string> m_OnTypeClickCallback;


    void Awake()
    {
        m_Animator = GetComponent<Animator>();
    }

    // 全消し
    private void AllDestroyGameObjectAndCtrl()
    {
        Clear();
        m_TypeImages.Clear();
        m_RequestTypeObject = null;
    }
    void OnDestroy()
    {
        AllDestroyGameObjectAndCtrl();
    }
    /// <summary>
    /// Uiをタップした時のコールバックをセットする
    /// </summary>
    /// <param name="typeClickCallback">coollbackする内容</param>
    public void SetTypeClickCallback(System.Action<string> typeClickCallback)
    {
        m_OnTypeClickCallback = typeClickCallback;
    }

    // 保存しているUIクラスを削除
    public void Clear()
    {
        int count = m_RequestTypeCtrls.Count;

        for (int i = 0; i < count; i++)
        {
            Destroy(m_RequestTypeCtrls[i].gameObject);
            m_RequestTypeCtrls[i] = null;
        }

        m_RequestTypeCtrls.Clear();
        m_SlideContents.Clear();
    }
    // コンテンツの画像読み込み
    public void LoadTypeImage()
    {
        m_IsLoadingTypeImages = true;

        for (int i = 0; i < request_type_mast_Proxy.m_request_type_mast_VOs.elements.Count; i++)
        {
            ResourceUtil.LoadRequestTypeImageInList(request_type_mast_Proxy.m_request_type_mast_VOs.elements[i].request_type_id, LoadCompleteCallback);
        }
    }
    private void LoadCompleteCallback(Texture2D tex)
    {
        // Images are keyed by texture name, so a second texture with the same name makes Add throw
        // ArgumentException.
        m_TypeImages.Add(tex.name, tex);

        // Loading ends when the number of stored images equals the number of master entries. With
        // no entries no callback ever runs and the loading flag stays true.
        if (m_TypeImages.Count == request_type_mast_Proxy.m_request_type_mast_VOs.elements.Count)
        {
            m_IsLoadingTypeImages = false;
        }
    }

    private void Update()
    {
        if (m_OpenRq)
        {
            // The FrameIn trigger waits until the Animator sits in FrameOutLoop with no
            // transition, so a request made mid-animation is held over frames instead of being
            // lost.
            if (IsClose())
            {
                Open();
                m_OpenRq = false;
            }
        }

        if (m_CloseRq)
        {
            if (IsOpen())
            {
                Close();
                m_CloseRq = false;
            }
        }

        if (m_MakeContentRq)
        {
            // The build waits for all type images because Make looks each one up by
            // request_type_id.
            if (m_IsLoadingTypeImages == false)
            {
                LoadContentResource();
                m_MakeContentRq = false;
            }
        }
    }

    public void MakeRq(string areaId)
    {
        m_SelectedRequestTypeId = areaId;
        m_MakeContentRq = true;
    }

    // コンテンツを作成中かどうか
    public bool IsMakingContent()
    {
        // Reports the pending request, which is true from MakeRq until Update runs the build, not
        // whether any items exist.
        return m_MakeContentRq;
    }

    // UIの作成
    private void LoadContentResource()
    {
        // Once Make has run, m_IsMakingContents stays true in this class, so later requests
        // through Update do not rebuild; calling Make directly still does.
        if (m_IsMakingContents)
        {
            return;
        }

        if (m_RequestTypeObject == null)
        {
            return;
        }

        Make();
    }

    public void Make()
    {
        // Earlier items are destroyed first, so repeated calls do not stack duplicates.
        Clear();

        int count;

        count = SVO.request_types.Count;
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(m_RequestTypeObject);
            obj.transform.SetParent(m_ContentRoot, false);

            RequestTypeCtrl ctrl = obj.GetComponent<RequestTypeCtrl>();
            // Items are numbered from 1, and the image lookup throws KeyNotFoundException if a
            // type has no loaded image.
            ctrl.Make(i + 1, SVO.request_types[i].request_type_id, m_TypeImages[SVO.request_types[i].request_type_id]);
            ctrl.SetOnTypeClickCallback(OnTypeClickCallback);
            m_RequestTypeCtrls.Add(ctrl);

            // Items without a slide controller are still listed but take no part in slide timing
            // or m_IsCompleteSlide.
            SlideContentCtrl slide = m_RequestTypeCtrls[i].m_SlideCtrl;
            if (slide != null)
            {
                m_SlideContents.Add(slide);
            }
        }

        m_IsMakingContents = true;
    }
    public void OnTypeClickCallback(string type_id)
    {
        m_SelectedRequestTypeId = type_id;

        // The outer callback must be set with SetTypeClickCallback before any click, or invoking
        // it throws.
        m_OnTypeClickCallback(m_SelectedRequestTypeId);
    }
    public void OpenRq()
    {
        m_OpenRq = true;
        m_CloseRq = false;

        // Slide positions are prepared when the request is made, but the slides start only when
        // Update fires the trigger.
        SlideInSetUp();
    }
    public bool IsOpen()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop"))
        {
            return true;
        }

        return false;
    }
    public void Open()
    {
        m_Animator.SetTrigger("FrameIn");

        StartSlide();
    }
    public void CloseRq()
    {
        m_OpenRq = false;
        m_CloseRq = true;

        SlideOutSetUp();
    }
    public bool IsClose()
    {
        if (m_Animator.IsInTransition(0))
        {
            return false;
        }

        if (m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop"))
        {
            return true;
        }

        return false;
    }
    public void Close()
    {
        m_Animator.SetTrigger("FrameOut");

        StartSlide();
    }

    public void StartSlide()
    {
        for (int i = 0; i < m_SlideContents.Count; i++)
        {
            m_SlideContents[i].OnStartSlide();
        }
    }
    /// <summary>
    /// スライドさせるスピードを変える
    /// </summary>
    /// <param name="a_Time">１より小さく、大きいほど遅い</param>
    public void SetSlideTime(float a_Time)
    {
        for (int i = 0; i < m_SlideContents.Count; i++)
        {
            m_SlideContents[i].SetTime(a_Time);
        }
    }

    private void SlideInSetUp()
    {
        for (int i = 0; i < m_SlideContents.Count; i++)
        {
            // Each slide receives its position in the list.
            m_SlideContents[i].SlideInSetUp(i);
        }
    }
    private void SlideOutSetUp()
    {
        for (int i = 0; i < m_SlideContents.Count; i++)
        {
            m_SlideContents[i].SlideOutSetUp(i);
        }
    }
}
