/*
 * Drives one row of a present-box list. Init fills the title, explanation, date texts, background
 * and a pooled item icon from one reward, and wires the receive button to a callback that gets the
 * present id. Slide-in and slide-out run through Animator triggers and are polled by state name on
 * layer 0; Update starts queued slide requests once the animator has settled in the opposite
 * state. ReceiveAnimation fades the row's CanvasGroup to zero and, for a single receive, then
 * collapses its height. The flags m_IsFadeIn, m_IsPress and m_IsNeedUpdate are shared by these
 * coroutines and read through IsActive and IsNeedUpdate.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PresentContentCtrl : MonoBehaviour
{
	[SerializeField]
	private CanvasGroup m_Canvas;
	public CanvasGroup canvas
	{
		get { return m_Canvas; }
		set { m_Canvas = value; }
	}
	
	[SerializeField]private Transform m_PoolIconParentTransform;
	/// <summary>
	/// Icon taken from the shared item icon pool. Init or SwitchItemIconActive requests it when
	/// none is held, and CoPressContent returns it to the pool and clears this field.
	/// </summary>
	private cItemIconController m_PoolIconCtrl;

	[SerializeField] private Text m_TitleText;
	[SerializeField] private Text m_ExplainText;
	[SerializeField] private Text m_DueDate;
	[SerializeField] private Text m_DueDateText;
	[SerializeField] private Text m_ReceiptDate;
	[SerializeField] private Text m_ReceiptDateText;
	[SerializeField] private ButtonCtrl m_ReceiveButton;

	[SerializeField][Header("背景")] private Image m_BackgroundImage;
	[SerializeField] private Sprite m_NormalBackgroundSprite;
	[SerializeField] private Sprite m_SellBackgroundSprite;
	[SerializeField][Header("textの背景")] private Image m_TextBackground;
	[SerializeField][Header("未受取一覧の受取時間")] private GameObject m_ReceiveTextObject;
	[SerializeField][Header("受取履歴時間")] private GameObject m_ReceivedTextObject;

	public Animator animator
	{
		get { return m_Animator; }
		set { m_Animator = value; }
	}
	[SerializeField]
	private Animator m_Animator;
	
	/// <summary>
	/// Number of frames a fade or height collapse takes, because each frame subtracts the starting
	/// value divided by this. For example, alpha 1.0 drops by 0.125 per frame and reaches 0 after 8
	/// frames.
	/// </summary>
	private float m_AnimSpeed = 8.0f;

	/// <summary>
	/// Called with presentId when the receive button is clicked. Clear replaces it with a handler
	/// that opens an error dialog.
	/// </summary>
	private System.Action<long> m_callback;

	[SerializeField]
	private LayoutElement m_LayoutElement;

	private long m_PresentId;
	public long presentId
	{
		get { return m_PresentId; }
		set { m_PresentId = value; }
	}
	
	/// <summary>
	/// Compared with PresentBoxUICtrl.VIEWTYPE_GETHISTORY to choose between the history layout and
	/// the receivable layout.
	/// </summary>
	private int m_Mode;

	/// <summary>
	/// Requests that Update consumes: it starts the slide only when the animator is in the opposite
	/// state, then clears the flag.
	/// </summary>
	private bool m_SlideInRq;
	private bool m_SlideOutRq;
	/// <summary>
	/// Cleared when a fade starts and set again only by the wrapped finish callback in
	/// ReceiveAnimation. IsActive returns false while it is false.
	/// </summary>
	private bool m_IsFadeIn;
	/// <summary>
	/// Set by CoPressContent while the row collapses, and cleared by the same wrapped finish
	/// callback.
	/// </summary>
	private bool m_IsPress;

	/// <summary>
	/// Row height read from the LayoutElement in Clear and Init. CoPressContent uses it to size the
	/// temporary clone and restores it after collapsing.
	/// </summary>
	private float m_DefaultHeight;

	/// <summary>
	/// Starts true. It is cleared when the icon finishes loading and set again by SlideOut and
	/// ReceiveAnimation.
	/// </summary>
	private bool m_IsNeedUpdate = true;
	public bool isNeedUpdate {	set { m_IsNeedUpdate = value; }}

	/// <summary>
	/// Filled in Awake. The date entries are used as format strings taking month, day, hour and
	/// minute in that order.
	/// </summary>
	private string m_ReceiptDateString = string.Empty;
	private string m_ReceiptDateTextString = string.Empty;
	private string m_SelloutDateString = string.Empty;
	private string m_DueDateString = string.Empty;
	private string m_DueDateTextString = string.Empty;
	private string m_NoDueDateString = string.Empty;

	readonly Color NORMAL_TEXT_BACKGROUND_COLOR = new Color32(52, 83, 93, 255);
	readonly Color SELL_TEXT_BACKGROUND_COLOR = new Color32(111, 32, 22, 255);

	/// <summary>
	/// Loads all label and format texts once, so Init only formats them.
	/// </summary>
	private void Awake()
	{
		m_ReceiptDateString = text_mast_Proxy.Get_string("PRESENT_BOX_RECEIPT_DATE");
		m_ReceiptDateTextString = text_mast_Proxy.Get_string("PRESENT_BOX_RECEIPT_DATE_TEXT");
		m_SelloutDateString = text_mast_Proxy.Get_string("PRESENTBOX_SELLOUT_DATE_TEXT");
		m_DueDateString = text_mast_Proxy.Get_string("PRESENT_BOX_DUE_DATE");
		m_DueDateTextString = text_mast_Proxy.Get_string("PRESENT_BOX_DUE_DATE_TEXT");
		m_NoDueDateString = text_mast_Proxy.Get_string("PRESENT_BOX_NO_DUE_DATE");
	}

	void OnDestroy()
	{
		MemUtil.SafeReleaseSprite(m_BackgroundImage);
		MemUtil.SafeReleaseSprite(ref m_NormalBackgroundSprite);
		MemUtil.SafeReleaseSprite(ref m_SellBackgroundSprite);
	}

	/// <summary>
	/// A slide-in request waits until the row counts as slid out, and a slide-out request waits
	/// until it counts as slid in. This way Update never sets a trigger during a transition.
	/// </summary>
	void Update()
	{
		if (m_SlideInRq && IsSlideOut())
		{
			StartCoroutine(SlideIn());
			m_SlideInRq = false;
		}

		if (m_SlideOutRq && IsSlideIn())
		{
			StartCoroutine(SlideOut());
			m_SlideOutRq = false;
		}
	}

	/// <summary>
	/// Turns the row into an empty placeholder with presentId -1. A click then opens an error
	/// dialog whose close button fades the 2D canvas and closes the loading indicator and the
	/// dialog.
	/// </summary>
	public void Clear()
	{
        SwitchItemIconActive(false);
		gameObject.name = string.Empty;
		presentId = -1;
		m_TitleText.text = string.Empty;
		m_ExplainText.text = string.Empty;
		m_callback = (a) =>
		{
			SA.m_CommonDialogCtrl.OpenRq(
				1,
				text_mast_Proxy.Get_string("TEXT_ERROR"),
				text_mast_Proxy.Get_string("PRESENT_BOX_CAN_NOT_RECEIVE"),
				false,
				string.Empty,
				() =>
				{

				},
				true,
				text_mast_Proxy.Get_string("TEXT_CLOSE"),
				() =>
				{
					SA.m_CommonCanvasCtrl.Fade2DOut();
					SA.m_APILoadingCtrl.CloseRq();
					SA.m_CommonDialogCtrl.CloseRq();
				},
				false,
				string.Empty,
				()=>{},
				false,
				true, UnityEngine.AnimatorUpdateMode.Normal
			);
		};
		// Reads the current minHeight, so any later collapse restores to this height.
		m_DefaultHeight = m_LayoutElement.minHeight;
	}

	/// <summary>
	/// Fills the row for one present. time is a Unix time that is converted to local time. In
	/// history mode it shows as the receipt date; otherwise it shows as the due date.
	/// </summary>
	public void Init(int mode, long presentid, string receiveStatus, string rewardtype, string rewardid, string title, string explain,
		long time, bool isHistory ,System.Action<long> callback = null)
	{
        SwitchItemIconActive(false);

        gameObject.name = title;
		presentId = presentid;
		m_TitleText.text = title;
		m_ExplainText.text = explain;
		m_callback = callback;

		// Resets to the normal look first, so a second Init on the same row does not keep the sell
		// style.
		m_BackgroundImage.sprite = m_NormalBackgroundSprite;
		m_TextBackground.color = NORMAL_TEXT_BACKGROUND_COLOR;

		System.DateTime dt = TimeUtil.ConvertUnixtimeToLocalDateTime(time);
		if (isHistory)
		{
			m_ReceiptDate.text = string.Format(m_ReceiptDateString,dt.Month, dt.Day, dt.Hour, dt.Minute);
			// Only a receiveStatus of "N" gets the receipt label. Any other value gets the
			// sell-out label, sprite and text colour.
			if (receiveStatus == "N")
			{
				m_ReceiptDateText.text = m_ReceiptDateTextString;
			}
			else
			{
				m_ReceiptDateText.text = m_SelloutDateString;
				m_BackgroundImage.sprite = m_SellBackgroundSprite;
				m_TextBackground.color = SELL_TEXT_BACKGROUND_COLOR;
			}
		}
		else
		{
			m_DueDateText.text = m_DueDateTextString;
			// A time of 0 or less shows the no-due-date text instead of a formatted date.
			if (time > 0)
			{
				m_DueDate.text = string.Format(m_DueDateString,dt.Month, dt.Day, dt.Hour, dt.Minute);
			}
			else
			{
				m_DueDate.text = m_NoDueDateString;
			}
		}
		m_DefaultHeight = m_LayoutElement.minHeight;
		m_Mode = mode;

		// Defaults are icon kind 3, rarity 10, element 0 and undefined type. A reward type that
		// matches none of the branches below keeps them.
		int d = 3;
		uint rare = 10;
		uint element = 0;
		CharacterType type = CharacterType.UNDEFINED;

		if (rewardtype == OutGameConst.gold_coin || rewardtype == OutGameConst.silver_coin || rewardtype == OutGameConst.copper_coin)
		{
			// Coin rewards pass the reward type string itself as the icon id.
			rewardid = rewardtype;
			d = 8;
		}
		else if (rewardtype == OutGameConst.rewardtype_chara)
		{
			chara_mast_VO vo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(rewardid);
			rare = vo.rarity;
			element = vo.element_type;
			type = chara_sort_mast_Proxy.GetMainTypeFromCharaType(vo.chara_type);
			d = 0;
		}
		else if (rewardtype == OutGameConst.rewardtype_accessory)
		{
			accessory_mast_VO vo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(rewardid);
			rare = vo.rarity;
			element = vo.element_type;
			// Accessories of type "skl" get kind 1 and no character type. All others get kind 2
			// and the accessory's character type group.
			if (vo.accessory_type == "skl")
			{
				d = 1;
			}
			else
			{
				d = 2;

				type = (CharacterType)vo.chara_type_group;
			}
		}
		else if (rewardtype == OutGameConst.rewardtype_item)
		{
			item_mast_VO vo = item_mast_Proxy.GetItemMasterFromID(rewardid);
			rare = vo.rarity;
			// An item whose icon_type matches none of these four keeps kind 3.
			if (vo.icon_type == OutGameConst.item_icon_costume)
			{
				d = 5;
			}
			else if (vo.icon_type == OutGameConst.item_icon_bg)
			{
				d = 6;
			}
			else if (vo.icon_type == OutGameConst.item_icon_gift)
			{
				d = 4;
			}
			else if (vo.icon_type == OutGameConst.item_icon_consume)
			{
				d = 7;
			}
		}

		// When the pool returns null, no icon is initialized by this call. The load callback shows
		// the icon and clears m_IsNeedUpdate.
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
			if (m_PoolIconCtrl != null)
			{
				m_PoolIconCtrl.Initialize(d, rewardid, () =>
				{
					SwitchItemIconActive(true);
					m_IsNeedUpdate = false;
				}, (RarityType)rare, (Element)element, type, CharacterStatusType.None, string.Empty,	"normal", false);
			}
		}
		else
		{
			m_PoolIconCtrl.Initialize(d, rewardid, () =>
			{
				SwitchItemIconActive(true);
				m_IsNeedUpdate = false;
			}, (RarityType)rare, (Element)element, type, CharacterStatusType.None, string.Empty, "normal", false);
		}

		// History rows hide the receive button and show the received-time text.
		if (m_Mode == PresentBoxUICtrl.VIEWTYPE_GETHISTORY)
		{
			m_ReceiveButton.gameObject.SetActive(false);
			m_ReceiveTextObject.SetActive(false);
			m_ReceivedTextObject.SetActive(true);
		}
		else
		{
			m_ReceiveButton.gameObject.SetActive(true);
			m_ReceiveTextObject.SetActive(true);
			m_ReceivedTextObject.SetActive(false);
        
			// Restores full opacity, because a finished single-receive animation leaves alpha at
			// 0.
			canvas.alpha = 1f;
			m_ReceiveButton.SetOnPointerClickCallback(OnReceiveButtonClickCallback);
		}
	}

	private void OnReceiveButtonClickCallback()
	{
		m_callback(presentId);
	}

	public bool IsNeedUpdate()
	{
		return m_IsNeedUpdate;
	}

	/// <summary>
	/// True only when a fade has completed through ReceiveAnimation's wrapped callback, no collapse
	/// is running, and the animator has settled in SlideIn or SlideInLoop.
	/// </summary>
	public bool IsActive()
	{
		if (!m_IsFadeIn)
		{
			return false;	
		}

		if (m_IsPress)
		{
			return false;
		}
			
		if (!IsSlideIn())
		{
			return false;
		}
		return true;
	}
	
	public bool IsSlideIn()
	{
		// During any transition on layer 0 the row counts as neither slid in nor slid out.
		if (animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("SlideIn") || stateInfo.IsName("SlideInLoop"))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns at once without calling onFinish if the row is already slid in. Otherwise it sets
	/// the trigger and polls every frame until SlideInLoop is current.
	/// </summary>
	public IEnumerator SlideIn(System.Action onFinish = null)
	{
		if (IsSlideIn())
			yield break;
		
		animator.SetTrigger("SlideIn");
		while (true)
		{
			//遷移が終わるまで待つ
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("SlideInLoop"))
			{
				if (onFinish != null)
				{
					onFinish();
				}
				yield break;
			}
			yield return null;
		}
	}

	public bool IsSlideOut()
	{
		// An inactive row counts as slid out without querying the animator.
		if (!gameObject.activeSelf)
		{
			return true;
		}
		
		if (animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("SlideOut")||stateInfo.IsName("SlideOutLoop"))
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// Stricter than IsSlideOut: only the SlideOutLoop state, or an inactive object, counts as
	/// finished.
	/// </summary>
	public bool IsFinishedSlideOut()
	{
		if (!gameObject.activeSelf)
		{
			return true;
		}
		
		if (animator.IsInTransition(0))
		{
			return false;
		}
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
		if (stateInfo.IsName("SlideOutLoop"))
		{
			return true;
		}

		return false;
	}
	
	public IEnumerator SlideOut(System.Action onFinish = null)
	{
		// Returns without calling onFinish when the row already counts as slid out.
		if (IsSlideOut()) yield break;

		m_IsNeedUpdate = true;
		
		animator.SetTrigger("SlideOut");
		while (true)
		{
			//遷移が終わるまで待つ
			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);
			if (stateInfo.IsName("SlideOutLoop"))
			{
				if (onFinish != null)
				{
					onFinish();
				}
				yield break;
			}

			yield return null;
		}
	}

	/// <summary>
	/// フェードアニメーションを流す
	/// </summary>
	public void ReceiveAnimation(bool isAllReceive, System.Action onFinish = null)
	{
        // The caller's onFinish is wrapped so that m_IsFadeIn is set and m_IsPress is cleared
        // before it runs. With a null onFinish, the flags stay as the coroutines leave them.
        SwitchItemIconActive(false);
		m_IsNeedUpdate = true;
		System.Action on_finish = onFinish;
		if (onFinish != null)
		{
			on_finish = () =>
			{
				m_IsFadeIn = true;
				m_IsPress = false;
				onFinish();
			};
		}
		
		// Receiving everything only fades the row and jumps to SlideOutLoop. A single receive
		// fades the row and then collapses its height.
		if (isAllReceive)
		{
			StartCoroutine(CoAllFadeContent(on_finish));
		}
		else
		{
			StartCoroutine(CoFadeContent(isAllReceive, () =>
			{
				StartCoroutine(CoPressContent(on_finish));
			}));
		}
	}
	
	//全部受け取った時用のフェードアウトアニメーション
	private IEnumerator CoAllFadeContent(System.Action onFinish = null)
	{
		m_IsFadeIn = false;
		// The step comes from the alpha at the start. For example, 0.5 gives 0.0625 per frame, so
		// any positive starting alpha fades in 8 frames.
		float fadeSpeed = canvas.alpha / m_AnimSpeed;
		while (true)
		{
			//フェードが終わった
			if (canvas.alpha <= 0)
			{
				yield return new WaitForSeconds(0.05f);
				// Jumps straight to the looping slid-out state without playing the slide, and
				// leaves alpha at 0.
				animator.Play("SlideOutLoop");
				if (onFinish != null)
				{
					onFinish();
				}
				yield break;
			}

			float fadeValue = canvas.alpha - fadeSpeed;
			canvas.alpha = fadeValue;
			yield return null;
		}
	}

	private IEnumerator CoFadeContent(bool isAllReceive, System.Action onFinish = null)
	{
		m_IsFadeIn = false;
		float fadeSpeed = canvas.alpha / m_AnimSpeed;
		while (true)
		{
			//フェードが終わった
			if (canvas.alpha <= 0)
			{
				yield return new WaitForSeconds(0.05f);
				// ReceiveAnimation passes false here, so alpha stays 0 into the collapse phase.
				if (isAllReceive)
				{
					canvas.alpha = 1f;
				}
				if (onFinish != null)
				{
					onFinish();
				}
				yield break;
			}

			float fadeValue = canvas.alpha - fadeSpeed;
			canvas.alpha = fadeValue;
			yield return null;
		}
	}
	
	//表示領域の高さを縮めながら下のボタンを上に移動してくるアニメーション
	private IEnumerator CoPressContent(System.Action onFinish = null)
	{
		m_IsPress = true;
        // The next Init or SwitchItemIconActive requests a new icon from the pool.
        if (m_PoolIconCtrl != null)
        {
            SA.m_ItemIconPoolCtrl.Return(m_PoolIconCtrl);
            m_PoolIconCtrl = null;
        }

		// A transparent clone placed last under the same parent grows by exactly what this row
		// loses, so row plus clone stays at m_DefaultHeight. For example, with a height of 200 and
		// a step of 25, after 3 frames the row is 125 and the clone is 75.
		GameObject adjustTmpContent = Instantiate(gameObject);
		adjustTmpContent.transform.SetParent(transform.parent);
		adjustTmpContent.transform.SetAsLastSibling();
		adjustTmpContent.GetComponentInChildren<CanvasGroup>().alpha = 0f;
		LayoutElement adjustTmpContentLayout = adjustTmpContent.GetComponentInChildren<LayoutElement>();
		adjustTmpContentLayout.minHeight = 0;


		float minHeightSpeed = m_LayoutElement.minHeight / m_AnimSpeed;
		while (true)
		{
			m_LayoutElement.minHeight = m_LayoutElement.minHeight - minHeightSpeed;
			adjustTmpContentLayout.minHeight = m_DefaultHeight - m_LayoutElement.minHeight;
			//高さがなくなった
			if (m_LayoutElement.minHeight <= 0)
			{
				// onFinish runs while the row is still collapsed. Afterwards the height is
				// restored, the clone is destroyed, and alpha stays at 0 until the next Init.
				if (onFinish != null)
				{
					onFinish();
				}

				m_LayoutElement.minHeight = m_DefaultHeight;
				Destroy(adjustTmpContent);
				adjustTmpContent = null;
				canvas.alpha = 0f;
				yield break;
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Requests a pooled icon when none is held. Calling it after CoPressContent has returned the
	/// icon therefore takes a fresh one.
	/// </summary>
	public void SwitchItemIconActive(bool active)
	{
		if (m_PoolIconCtrl == null)
		{
			m_PoolIconCtrl = SA.m_ItemIconPoolCtrl.Request(m_PoolIconParentTransform);
		}
		m_PoolIconCtrl.SwitchItemIconActive(active);
	}
}
