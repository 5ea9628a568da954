/*
 * Builds a row of request slot UI entries from SVO.request_slots, advancing one phase per frame in
 * Update. MakeRq clears the old content and sets START. Update then loads a mini character spine
 * for each occupied slot, waits for those loads and the type images, instantiates one slot prefab
 * per slot, and waits for each slot to report loaded before reaching END. OpenRq and CloseRq only
 * set flags: Update plays the Animator trigger once the panel rests in the opposite loop state,
 * and starts the slide contents at the same moment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestSlotListCtrl : MonoBehaviour {
    /// <summary>
    /// ミニキャラ表示のベースレイヤー名
    /// 末尾にカメラIDの総数を加えた値までを許容する
    /// </summary>
    private static readonly string SPINE_BASE_LAYER_NAME = "SPCamera00";
    /// <summary>フェード秒</summary>
    private const float FADE_PER_SEC = 2.0f;
    /// <summary>
    /// Used for the spine's x and y scale, and passed to the vertical offset lookup so the offset
    /// matches that scale.
    /// </summary>
    private const float MINI_CHARA_SIZE = 0.6f;
    /// <summary>コンテンツ生成状態</summary>
    private enum ContentMakeState {
        NONE,
        START,
        CHARA_MAKING,
        CONTENT_MAKING,
        END,
    }
    /// <summary>
    /// Moved forward only by MakeRq and the Update chain; Clear sets it back to NONE.
    /// </summary>
    private ContentMakeState m_State = ContentMakeState.NONE;
    [SerializeField]
    private RectTransform m_ContentRoot = null;
    [SerializeField]
    private GameObject m_RequestSlotObject = null;
    /// <summary>タイプ画像のロード中かどうか</summary>
    public bool m_IsLoadingTypeImages { get; private set; }
    /// <summary>依頼枠生成に必要なキャラのスパインのキャラ依頼枠出現スパインクラス</summary>
    private class RequestSlotCharacter {
        private GameObject m_SpineObject = null;
        public SkeletonAnimation SpineAnim { get { return m_SpineAnim; } }
        private SkeletonAnimation m_SpineAnim = null;
        /// <summary>
        /// -1 means no slot is assigned; LoadSpine does nothing while the index is negative.
        /// </summary>
        private int m_CameraIndex = -1;
        public string CharaId { get; private set; }
        /// <summary>
        /// Starts true so a slot that never loads a spine does not hold the CHARA_MAKING wait in
        /// Update.
        /// </summary>
        private bool m_IsCompletedLoad = true;
        public RequestSlotCharacter() { }
        /// <summary>
        /// If the spine is already loaded, it moves to the new slot's layer at once; otherwise the
        /// load callback applies the layer.
        /// </summary>
        public void SetCameraIndex(int cameraId) {
            m_CameraIndex = cameraId;
            if(m_SpineObject != null) {
                m_SpineObject.layer = LayerMask.NameToLayer(SPINE_BASE_LAYER_NAME) + m_CameraIndex;
            }
        }
        public bool IsCompletedLoad() { return m_IsCompletedLoad; }
        /// <summary>
        /// Loads asynchronously: the flag stays false until the callback has placed the object and
        /// found its SkeletonAnimation.
        /// </summary>
        public void LoadSpine(string charaId) {
            if(m_CameraIndex < 0) {
                return;
            }
            
            m_IsCompletedLoad = false;
            CharaId = charaId;
            ResourceUtil.LoadMiniChara(CharaId, (obj) => {
                Vector3 offsetPos = Vector3.zero;
                offsetPos.y = OutGameUtility.GetMiniCharaOffsetY(charaId, MINI_CHARA_SIZE);
                m_SpineObject = obj;
                m_SpineObject.layer = LayerMask.NameToLayer(SPINE_BASE_LAYER_NAME) + m_CameraIndex;
                // Detaches the spine to the scene root, so the local position set below is its
                // world position.
                m_SpineObject.transform.SetParent(null, false);
                m_SpineObject.transform.localScale = new Vector3(MINI_CHARA_SIZE, MINI_CHARA_SIZE, 1.0f);
                m_SpineObject.transform.localPosition = offsetPos;
                m_SpineAnim = m_SpineObject.GetComponent<SkeletonAnimation>();
                m_IsCompletedLoad = true;
            });
        }
        /// <summary>
        /// Resets the camera index, so a later LoadSpine is ignored until SetCameraIndex runs
        /// again. The spine object is handed back to MiniCharaManagerCtrl only when that instance
        /// exists.
        /// </summary>
        public void Clear() {
            m_CameraIndex = -1;
            CharaId = string.Empty;
            if(MiniCharaManagerCtrl.Instance != null) {
                MiniCharaManagerCtrl.Instance.Return(m_SpineObject);
            }
            m_SpineObject = null;
            m_SpineAnim = null;
        }
    }
    /// <summary>
    /// Both lists are filled in SVO.request_slots order, so index i in each refers to slot i.
    /// </summary>
    private List<RequestSlotCtrl> m_RequestSlotCtrls = new List<RequestSlotCtrl>();
    private List<RequestSlotCharacter> m_SlotCharacters = new List<RequestSlotCharacter>();
    /// <summary>キーをテクスチャのname、値テクスチャの辞書</summary>
    private Dictionary<string, Texture2D> m_TypeImages = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Only slots that have a slideCtrl are added, so a position here need not equal the slot
    /// index.
    /// </summary>
    private List<SlideContentCtrl> m_SlideContents = new List<SlideContentCtrl>(); 
    /// <summary>スライドコンテンツ達がすべて完了しているかチェック</summary>
    public bool m_IsCompleteSlide {
        // Returns true when the list is empty.
        get {
            foreach(var slide in m_SlideContents) {
                if(slide.IsFInish() == false) {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>スロットで選択した際のコールバック，位置Indexを渡す</summary>
    private Action<int> m_ContentClickCallback;
    /// <summary>依頼中スロットの中断ボタンで選択した際のコールバック，対象のジョブidを渡す</summary>
    private Action<long> m_AbortButtonClickCallback;
    /// <summary>依頼中スロットの救援ボタンで選択した際のコールバック，対象のジョブidを渡す</summary>
    private Action<long> m_TimeReductionButtonClickCallback;

    private Animator m_Animator = null;
    private bool m_OpenRq = false;
    private bool m_CloseRq = false;

    private void Awake() {
        m_Animator = GetComponent<Animator>();
    }
    void AllDestroyGameObjectAndCtrl() {
        Clear();
        m_TypeImages.Clear();
        m_RequestSlotObject = null;
    }
    private void OnDestroy() {
        AllDestroyGameObjectAndCtrl();
    }
    public void SetSlotClickCallback(Action<int> callback) { m_ContentClickCallback = callback; }
    public void SetAbortButtonClickCallback(Action<long> callback) { m_AbortButtonClickCallback = callback; }
    public void SetTimeRedctionButtonClickCallback(Action<long> callback) { m_TimeReductionButtonClickCallback = callback; }

    /// <summary>
    /// Destroys the slot GameObjects, releases each character's spine and returns the state to
    /// NONE. Type images are kept, so a rebuild does not load them again.
    /// </summary>
    private void Clear() {
        for (int i = 0; i < m_SlideContents.Count; i++) {
            m_SlideContents[i] = null;
        }
        m_SlideContents.Clear();
        for(int i = 0; i < m_RequestSlotCtrls.Count; i++) {
            Destroy(m_RequestSlotCtrls[i].gameObject);
            m_RequestSlotCtrls[i] = null;
        }
        m_RequestSlotCtrls.Clear();
        for(int i = 0; i < m_SlotCharacters.Count; i++) {
            m_SlotCharacters[i].Clear();
            m_SlotCharacters[i] = null;
        }
        m_SlotCharacters.Clear();
        m_State = ContentMakeState.NONE;
    }
    /// <summary>
    /// Starts one load per request type. The flag is cleared only in the callback, once as many
    /// textures have arrived as there are types.
    /// </summary>
    public void LoadTypeImage() {
        m_IsLoadingTypeImages = true;
        for(int i = 0; i < request_type_mast_Proxy.m_request_type_mast_VOs.elements.Count; ++i) {
            ResourceUtil.LoadRequestTypeImageInSlot(request_type_mast_Proxy.m_request_type_mast_VOs.elements[i].request_type_id, LoadCompleteCallback);
        }
    }
    /// <summary>
    /// Completion is measured by the dictionary size. Later lookups use request_type_id as the key,
    /// so each texture's name must match its type id.
    /// </summary>
    private void LoadCompleteCallback(Texture2D tex) {
        m_TypeImages.Add(tex.name, tex);
        if(m_TypeImages.Count == request_type_mast_Proxy.m_request_type_mast_VOs.elements.Count) {
            m_IsLoadingTypeImages = false;
        }
    }

    /// <summary>
    /// The early return after START puts the character step and the content step on different
    /// frames.
    /// </summary>
    private void Update() {
        if(m_OpenRq && IsClose()) {
            Open();
            m_OpenRq = false;
        }

        if(m_CloseRq && IsOpen()) {
            Close();
            m_CloseRq = false;
        }

        if(m_State == ContentMakeState.START) {
            LoadRequestCharacter();
            return;
        } else if(m_State == ContentMakeState.CHARA_MAKING) {
            // A single unfinished spine load keeps the whole build in CHARA_MAKING.
            for(int i = 0; i < m_SlotCharacters.Count; i++) {
                if(m_SlotCharacters[i].IsCompletedLoad() == false) {
                    return;
                }
            }
            // Busy slots look up their type image during the build, so building waits until the
            // type images are loaded.
            if(m_IsLoadingTypeImages == false) {
                LoadContentResource();
            }
        } else if(m_State == ContentMakeState.CONTENT_MAKING) {
            for(int i = 0; i < m_RequestSlotCtrls.Count; ++i) {
                if(m_RequestSlotCtrls[i].IsLoadCompleted() == false) {
                    return;
                }
            }
            m_State = ContentMakeState.END;
        }
    }
    /// <summary>
    /// Only marks the request; the work happens over the following Update calls.
    /// </summary>
    public void MakeRq() {
        Clear();
        m_State = ContentMakeState.START;
    }
    public bool IsMakingContent() {
        return m_State == ContentMakeState.START || m_State == ContentMakeState.CHARA_MAKING ||
            m_State == ContentMakeState.CONTENT_MAKING;
    }
    public bool IsCompletedMakingContent() {
        return m_State == ContentMakeState.END;
    }
    
    private void LoadRequestCharacter() {
        // Guards against a second character build once it has started or finished.
        if(m_State == ContentMakeState.CHARA_MAKING || m_State == ContentMakeState.END) {
            return;
        }
        MakeRequestCharacter();
    }
    private void MakeRequestCharacter() {
        // Creates a character for every slot, including empty and unreleased ones. This keeps
        // m_SlotCharacters[i] aligned with slot i and gives it camera index i.
        for(int i = 0; i < SVO.request_slots.Count; i++) {
            var slotChara = new RequestSlotCharacter();
            slotChara.SetCameraIndex(i);
            if(SVO.request_slots[i].status != RequestSlotVO.STATUS_UNRELEASED && SVO.request_slots[i].status != RequestSlotVO.STATUS_EMPTY) {
                slotChara.LoadSpine(SVO.request_slots[i].chara_id);
            }
            m_SlotCharacters.Add(slotChara);
        }
        m_State = ContentMakeState.CHARA_MAKING;
    }

    private void LoadContentResource() {
        if(m_State == ContentMakeState.CONTENT_MAKING || m_State == ContentMakeState.END) {
            return;
        }
        // Without a prefab, no slots are made and the build ends at once.
        if(m_RequestSlotObject == null) {
            m_State = ContentMakeState.END;
            return;
        }
        MakeSlotCtrls();
    }
    
    private void MakeSlotCtrls() {
        for(int i = 0; i < SVO.request_slots.Count; i++) {
            var slotObj = Instantiate(m_RequestSlotObject);
            slotObj.transform.SetParent(m_ContentRoot, false);
            var slotCtrl = slotObj.GetComponent<RequestSlotCtrl>();
            // Unreleased and empty slots get no image or spine. Only empty slots get the click
            // callback, so unreleased ones stay unselectable here.
            if(SVO.request_slots[i].status == RequestSlotVO.STATUS_UNRELEASED || SVO.request_slots[i].status == RequestSlotVO.STATUS_EMPTY) {
                slotCtrl.Init(i, SVO.request_slots[i], null, null);
                if(SVO.request_slots[i].status == RequestSlotVO.STATUS_EMPTY) {
                    slotCtrl.SetFreeSlotClickCallback(m_ContentClickCallback);
                }
            } else {
                // Busy slot: receives its type texture, the spine loaded for the same index, and
                // the click, abort and time reduction callbacks.
                slotCtrl.Init(i, SVO.request_slots[i], m_TypeImages[SVO.request_slots[i].request_type_id], m_SlotCharacters[i].SpineAnim);
                slotCtrl.SetBusySlotClickCallback(m_ContentClickCallback);
                slotCtrl.SetAbortButtonClickCallback(m_AbortButtonClickCallback);
                slotCtrl.SetTimeRedctionButtonClickCallback(m_TimeReductionButtonClickCallback);
            }
            
            m_RequestSlotCtrls.Add(slotCtrl);
            // Reads from the list just added to, which equals slotCtrl because the list grows by
            // one per slot.
            var slide = m_RequestSlotCtrls[i].slideCtrl;
            if(slide != null) {
                m_SlideContents.Add(slide);
            }
        }
        m_State = ContentMakeState.CONTENT_MAKING;
    }
    /// <summary>
    /// Refreshes existing slots against the current SVO without rebuilding, and assumes the slot
    /// count has not changed since MakeSlotCtrls.
    /// </summary>
    public void UpdateView() {
        for(int i = 0; i < m_RequestSlotCtrls.Count; ++i) {
            if(SVO.request_slots[i].status == RequestSlotVO.STATUS_UNRELEASED || SVO.request_slots[i].status == RequestSlotVO.STATUS_EMPTY) {
                // The character is kept when it now sits in another busy slot, because the busy
                // branch below can reuse it there.
                if(IsCharaInBusySlot(m_SlotCharacters[i].CharaId) == false) {
                    m_SlotCharacters[i].Clear();
                }
                m_RequestSlotCtrls[i].UpdateView(SVO.request_slots[i], null, null);
            } else {
                RequestSlotCharacter slotChara = new RequestSlotCharacter();
                // Takes the last character whose id matches. If none matches, a fresh character
                // with no spine is used, and that slot shows no animation.
                for(int j = 0; j < m_SlotCharacters.Count; j++) {
                    if(m_SlotCharacters[j].CharaId == SVO.request_slots[i].chara_id) {
                        slotChara = m_SlotCharacters[j];
                    }
                }
                // Moves a reused spine onto slot i's camera layer, for example when a character
                // moves from slot 0 to slot 3.
                slotChara.SetCameraIndex(i);
                m_RequestSlotCtrls[i].UpdateView(SVO.request_slots[i], m_TypeImages[SVO.request_slots[i].request_type_id], slotChara.SpineAnim);
            }
        }
    }

    /// <summary>
    /// Checks only the first m_RequestSlotCtrls.Count slots, the ones that have UI.
    /// </summary>
    private bool IsCharaInBusySlot(string charaId) {
        for(int k = 0; k < m_RequestSlotCtrls.Count; ++k) {
            var slot = SVO.request_slots[k];
            if(slot.status != RequestSlotVO.STATUS_UNRELEASED && slot.status != RequestSlotVO.STATUS_EMPTY && slot.chara_id == charaId) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cancels any pending close. Slide contents are set up now, before Update triggers the open
    /// animation.
    /// </summary>
    public void OpenRq() {
        m_OpenRq = true;
        m_CloseRq = false;
        SlideInSetUp();
    }

    /// <summary>
    /// Returns false during any transition on layer 0, so a request waits until the animation has
    /// settled.
    /// </summary>
    public bool IsOpen() {
        if(m_Animator.IsInTransition(0)) {
            return false;
        }

        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameInLoop")) {
            return true;

        }

        return false;
    }

    /// <summary>
    /// Triggers the animation and the slides together so both start on the same frame.
    /// </summary>
    public void Open() {
        m_Animator.SetTrigger("FrameIn");
        StartSlide();
    }

    /// <summary>
    /// Mirror of OpenRq: cancels a pending open and prepares the slide-out.
    /// </summary>
    public void CloseRq() {
        m_OpenRq = false;
        m_CloseRq = true;
        SlideOutSetUp();
    }

    /// <summary>
    /// Like IsOpen, but looks for the FrameOutLoop state.
    /// </summary>
    public bool IsClose() {
        if(m_Animator.IsInTransition(0)) {
            return false;
        }

        if(m_Animator.GetCurrentAnimatorStateInfo(0).IsName("FrameOutLoop")) {
            return true;

        }

        return false;
    }

    public void Close() {
        m_Animator.SetTrigger("FrameOut");
        StartSlide();
    }

    /// <summary>
    /// Called by both Open and Close; the direction comes from whichever SetUp ran last.
    /// </summary>
    public void StartSlide() {
        for(int i = 0; i < m_SlideContents.Count; i++) {
            m_SlideContents[i].OnStartSlide();
        }
    }

    /// <summary>
    /// Passes the same time to every slide content.
    /// </summary>
    public void SetSlideTime(float a_Time) {
        for(int i = 0; i < m_SlideContents.Count; i++) {
            m_SlideContents[i].SetTime(a_Time);
        }
    }

    /// <summary>
    /// 非アクティブ->アクティブ設定。
    /// RectTransformの値を無理やり取らないので先に動かさない事。
    /// </summary>
    private void SlideInSetUp() {
        // Passes the position in m_SlideContents, not the slot index.
        for(int i = 0; i < m_SlideContents.Count; i++) {
            m_SlideContents[i].SlideInSetUp(i);
        }
    }

    /// <summary>
    /// アクティブ->非アクティブ設定。
    /// RectTransformの値を無理やり取らないので先に動かさない事。
    /// </summary>
    private void SlideOutSetUp() {
        // Uses the same list positions as the slide-in setup.
        for(int i = 0; i < m_SlideContents.Count; i++) {
            m_SlideContents[i].SlideOutSetUp(i);
        }
    }
}
