/// <summary>
/// Drives a tutorial navigator character overlay through a per-frame mode machine in Update. On its
/// first frames it configures both canvases, points the shared on-view character at the navigator,
/// starts loading the background and, asynchronously, the emote prefab, then polls until all of
/// them report loaded, sets IsSetupComplete and idles in UI_CLOSE. Callers then request opening,
/// poll IsUIOpenRq until the shadow and emote finish, queue lines with MessageSetup and show them
/// one by one with IsExistNextMessage and NextMessage. Touches reach the registered callback only
/// after an open finishes, and UICloseRq reverses the whole display.
/// </summary>
public class SQ_TutorialNavigatorCtrl : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Awake assigns the newest instance, and OnDestroy clears it only while it still points at
	/// this object.
	/// </summary>
	public static SQ_TutorialNavigatorCtrl Instance { get; private set; }
	public bool IsSetupComplete { get; private set; }

	private const string CANVAS_LAYER = "FrontUI";

	//StartキャンバスのCanvasコンポーネント.
	[UnityEngine.SerializeField] private UnityEngine.Canvas m_Canvas;
	//背景キャンバスのCanvasコンポーネント.
	[UnityEngine.SerializeField] private UnityEngine.Canvas m_BgCanvas;
	//背景コントローラー.
	[UnityEngine.SerializeField] private CommonSelectBGCtrl m_BgCtrl;
	//背景Image.
	[UnityEngine.SerializeField] private UnityEngine.UI.Image m_BgImage;
	//影.
	[UnityEngine.SerializeField] private CanvasGroupTweenAlpha m_ShadowAlpha;
	//タッチ画面化ボタン.
	[UnityEngine.SerializeField] private ButtonCtrl m_TouchScreen;
	//ナビキャラを描画するキャンバスのルート.
	[UnityEngine.SerializeField] private UnityEngine.GameObject m_EmoteRoot;
	//メッセージウィンドウコントローラー.
	[UnityEngine.SerializeField] private CharacterViewMessageCtrl m_MessageCtrl;
	public enum MESSAGE_TYPE : int
	{
		INTRODUCTION = 0,	//【#TUTORIAL_CHARA_WORD_1】
		BATTLE_BEFORE,		//【#TUTORIAL_CHARA_WORD_2】
		BATTLE_AFTER,		//【#TUTORIAL_CHARA_WORD_3】
		GACHA_BEFORE,		//【#TUTORIAL_CHARA_WORD_4】
		GACHA_AFTER,		//【#TUTORIAL_CHARA_WORD_5】
	}
	private enum MODE : int
	{
		NONE = 0,
		START,
		SETUP_INIT,
		SETUP_LOOP,
		UI_OPEN_LOOP,
		UI_CLOSE_LOOP,
		UI_CLOSE,
		INPUT_WAIT_INIT,
		INPUT_WAIT,
	};


	private MODE m_Mode;
	private EmoteRenderImageCtrl m_EmoteRenderImageCtrl;
	private EmoteCtrl m_EmoteCtrl;
	private System.Action m_OnTouchScreenCallback;


	private readonly string NAVI_CHARA_ID = "c00570";
	private readonly string BG_IMAGE = "bg010500";

	/// <summary>
	/// True from Awake and during every open or close request; only the INPUT_WAIT_INIT step clears
	/// it, so touches are ignored until the open animation has finished.
	/// </summary>
	private bool m_ClickLock = true;



	private void OnDestroy()
	{
		Release();
		if (Instance == this) Instance = null;
	}
	private void Release()
	{
		MemUtil.SafeDestroy(ref m_EmoteRenderImageCtrl);
	}

	private void Awake()
	{
		Instance = this;
		IsSetupComplete = false;

		// The button callback is registered once here; whether a touch is forwarded is decided
		// later by the click lock.
		m_TouchScreen.SetOnPointerClickCallback(OnTouchScreenCallback, null);

		SetBGActive(false);
		SetUIActive(false);

		m_ClickLock = true;
	}
	private void Start()
	{
		ModeChange(MODE.START);
	}
	private void ModeChange(MODE _mode)
	{
		m_Mode = _mode;
	}
	private void SetUIActive(bool _isActive)
	{
		m_ShadowAlpha.gameObject.SetActive(_isActive);
		m_MessageCtrl.gameObject.SetActive(_isActive);
		m_TouchScreen.gameObject.SetActive(_isActive);
	}
	private void OnLoadCompleteEmotePrefab(UnityEngine.GameObject emote)
	{
		// Runs when the asynchronous prefab load from SetupInit completes; parenting with
		// worldPositionStays false keeps the prefab's local layout under the emote root.
		m_EmoteRenderImageCtrl = UnityEngine.GameObject.Instantiate(emote).GetComponent<EmoteRenderImageCtrl>();
		m_EmoteRenderImageCtrl.transform.SetParent(m_EmoteRoot.transform, false);
		m_EmoteRenderImageCtrl.Init();
		m_EmoteRenderImageCtrl.SetPositionRaw(EmoteRenderImageCtrl.AT_LEFT_POSITION);

		// The emote controller is assigned only here, and SetupLoop waits on it and its file load
		// before setup can complete.
		m_EmoteCtrl = m_EmoteRenderImageCtrl.m_EmoteCtrl;
		m_EmoteCtrl.Init(true);
		m_EmoteCtrl.LoadPSB(null);
	}
	private void OnTouchScreenCallback()
	{
		if (m_ClickLock) return;

		if (m_OnTouchScreenCallback != null)
		{
			m_OnTouchScreenCallback();
		}
	}

	//背景表示切り替え.
	public void SetBGActive(bool _isActive)
	{
		m_BgImage.gameObject.SetActive(_isActive);
	}

	//背景レイヤー設定.
	public void SetBGLayer(string _layer, int _order)
	{
		m_BgCanvas.sortingLayerName = _layer;
		m_BgCanvas.sortingOrder = _order;
	}
	
	//タッチされた時のコールバックを設定.
	public void SetOnTouchScreenCallback(System.Action _callback)
	{
		m_OnTouchScreenCallback = _callback;
	}

	//UI表示開始リクエスト.
	public void UIOpenRq()
	{
		m_ClickLock = true;

		SetUIActive(true);
		m_ShadowAlpha.OpenRq();
		// Needs the emote created during setup, so this is only usable once IsSetupComplete is
		// true.
		m_EmoteRenderImageCtrl.OpenRq();
		ModeChange(MODE.UI_OPEN_LOOP);
	}
	public bool IsUIOpenRq()
	{
		return m_Mode == MODE.UI_OPEN_LOOP;
	}
	//UI非表示開始リクエスト.
	public void UICloseRq()
	{
		m_ClickLock = true;

		m_ShadowAlpha.CloseRq();
		m_EmoteRenderImageCtrl.CloseRq();
		// The message window is closed here but never opened by UIOpenRq; NextMessage activates
		// and opens it per line.
		m_MessageCtrl.CloseRq();
		ModeChange(MODE.UI_CLOSE_LOOP);
	}
	public bool IsUICloseRq()
	{
		return m_Mode == MODE.UI_CLOSE_LOOP;
	}

	//メッセージ出してる途中か.
	public bool IsMessageOpen()
	{
		return m_MessageCtrl.IsOpen();
	}
	//メッセージ追加.
	public void MessageSetup(MESSAGE_TYPE _type)
	{
		// Every message type uses the same default position; only the motion id and text key
		// change, and the line is queued in the tutorial manager rather than shown.
		UnityEngine.Vector3 pos = TutorialManager.MYPAGE_MESSAGE_DEFAULT_POS;
		switch (_type)
		{
			case MESSAGE_TYPE.INTRODUCTION: SA.m_TutorialManager.AddMessageWithMyPage(TutorialManager.EMOTE_MOTION_ID_FAINT_HAPPY1, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_1"), pos); break;
			case MESSAGE_TYPE.BATTLE_BEFORE: SA.m_TutorialManager.AddMessageWithMyPage(TutorialManager.EMOTE_MOTION_ID_SERIOUS, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_2"), pos); break;
			case MESSAGE_TYPE.BATTLE_AFTER: SA.m_TutorialManager.AddMessageWithMyPage(TutorialManager.EMOTE_MOTION_ID_SMILE, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_3"), pos); break;
			case MESSAGE_TYPE.GACHA_BEFORE: SA.m_TutorialManager.AddMessageWithMyPage(TutorialManager.EMOTE_MOTION_ID_FAINT_CONSENT, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_4"), pos); break;
			case MESSAGE_TYPE.GACHA_AFTER: SA.m_TutorialManager.AddMessageWithMyPage(TutorialManager.EMOTE_MOTION_ID_SMILE, text_mast_Proxy.Get_string("TUTORIAL_CHARA_WORD_5"), pos); break;
		}
	}
	public bool IsExistNextMessage()
	{
		// Without a tutorial manager this reports no more messages, which ends any caller loop
		// that pages through lines.
		if (SA.m_TutorialManager == null) return false;

		return SA.m_TutorialManager.IsExistNextMessageWithMyPage();
	}
	public void NextMessage()
	{
		if (SA.m_TutorialManager == null) return;

		// Assumes IsExistNextMessage returned true first, since the message data is used directly
		// below.
		TutorialManager.MessageData msgData = SA.m_TutorialManager.GetNextMessageWithMyPage();
		
		m_EmoteCtrl.PlayAnimationByMotionId(msgData.MotionId);

		m_MessageCtrl.gameObject.SetActive(true);
		m_MessageCtrl.SetMessageText(msgData.Message);
		m_MessageCtrl.AdjustMessage(1);
		m_MessageCtrl.FallOpenRq();
		m_MessageCtrl.SetWindowPosition(msgData.Position);
	}


	private void Update()
	{
		// NONE, UI_CLOSE and INPUT_WAIT have no case, so they are idle states that only a public
		// request moves on from.
		switch (m_Mode)
		{
			case MODE.START: ModeChange(MODE.SETUP_INIT); break;
			case MODE.SETUP_INIT: SetupInit(); break;
			case MODE.SETUP_LOOP: SetupLoop(); break;
			case MODE.UI_OPEN_LOOP: UIOpenLoop(); break;
			case MODE.UI_CLOSE_LOOP: UICloseLoop(); break;

			case MODE.INPUT_WAIT_INIT: 
				// Unlocking one frame after the open completes, then parking in INPUT_WAIT, keeps
				// this from repeating each frame.
				m_ClickLock = false;
				ModeChange(MODE.INPUT_WAIT);
			break;
		}
	}
	private void SetupInit()
	{
		m_Canvas.worldCamera = UnityEngine.Camera.main;
		m_Canvas.sortingLayerName = CANVAS_LAYER;
		m_BgCanvas.sortingLayerName = CANVAS_LAYER;
		m_BgCanvas.sortingOrder = -11;

		// Replaces the shared on-view character with the navigator, using its id as both character
		// and costume id.
		SVO.on_view_chara = new CharaVO();
		SVO.on_view_chara.chara_id = NAVI_CHARA_ID;
		SVO.on_view_chara.costume_id = NAVI_CHARA_ID;
		SVO.on_view_chara.GetClientMaster();

		m_BgCtrl.Init(BG_IMAGE);

		ResourceUtil.LoadUIPrefab("Emote/EmoteImagePrefab", OnLoadCompleteEmotePrefab);

		ModeChange(MODE.SETUP_LOOP);
	}
	private void SetupLoop()
	{
		// Polled every frame; each check returns early until the background, emote object, emote
		// controller and its file are all ready.
		if (!m_BgCtrl.m_IsLoadCompleted) return;
		if (m_EmoteRenderImageCtrl == null) return;
		if (m_EmoteCtrl == null) return;
		if (!m_EmoteCtrl.IsLoadedFile()) return;

		IsSetupComplete = true;
		// Setup ends in the hidden idle state, because the UI objects stay inactive from Awake
		// until UIOpenRq.
		ModeChange(MODE.UI_CLOSE);
	}
	private void UIOpenLoop()
	{
		if (!m_EmoteRenderImageCtrl.IsOpen()) return;
		// A shadow whose open request is still pending means its fade is running, so input stays
		// locked.
		if (m_ShadowAlpha.IsOpenRq()) return;

		ModeChange(MODE.INPUT_WAIT_INIT);
	}
	private void UICloseLoop()
	{
		if (!m_EmoteRenderImageCtrl.IsClose()) return;
		if (!m_MessageCtrl.IsClose()) return;
		if (m_ShadowAlpha.IsCloseRq()) return;

		// The objects are deactivated only after emote, message window and shadow have all
		// finished closing, so no animation is cut short.
		SetUIActive(false);
		ModeChange(MODE.UI_CLOSE);
	}
}
