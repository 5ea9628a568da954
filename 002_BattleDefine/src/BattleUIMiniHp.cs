/*
 * Drives a small overhead display for one battle character. Init binds the character to the HP
 * gauge and buff icons and starts hidden. Open then keeps it shown with no time limit, while Show
 * makes it visible for SHOW_TIME seconds at an offset above the character. The owner calls
 * UpdateManual and UpdatePos each frame: UpdateManual counts down a timed Show using the battle
 * controller's GameDeltTimeNoScale and hides the display when the time runs out, and UpdatePos
 * projects the character's world position plus offset onto the parent canvas. Balloon popups and
 * the award display are passed on to child controllers.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラの頭上の簡易 HP (HP ゲージ・バフアイコン・名前・コンティニュー残り時間・吹き出し・アワード).
/// Show で一定時間表示し、Open 中は出しっぱなしにする.
/// </summary>
public class BattleUIMiniHp : MonoBehaviour
{
	/// <summary> Show で表示する時間 (秒) </summary>
	private const float SHOW_TIME = 2.0f;

	[SerializeField]
	public BattleUICharacterHp m_HpGauge;
	[SerializeField]
	public BattleUIBuff m_Buff;

	// 表示の根元 (Show の位置をずらす)
	[SerializeField]
	private RectTransform m_Root;
	// 名前
	[SerializeField]
	private Text m_NameText;
	// コンティニューの残り時間
	[SerializeField]
	private GameObject m_ContinueLimitTimeObject;
	[SerializeField]
	private Text m_ContinueLimitTimeText;
	// 吹き出しの親
	[SerializeField]
	private Transform m_BalloonPopupParent;
	// アワード
	[SerializeField]
	private BattleAwardDisplayCtrl m_AwardDisplay;

	/// <summary>
	/// Init must run before Show, because Show reads BodyHeight from this character.
	/// </summary>
	private BattleCharacterBase m_Character;
	/// <summary>
	/// Stays zero until the first Show, so a display shown only through Open tracks the character's
	/// transform position itself.
	/// </summary>
	private Vector3 m_ShowOffset;
	/// <summary>
	/// Seconds left of a timed Show; zero or less means no countdown is running.
	/// </summary>
	private float m_ShowTime;
	private bool m_IsOpen;
	/// <summary>
	/// Null until SetBalloonPopup runs, which is why PlayBalloonPopup checks it.
	/// </summary>
	private BalloonPopupCtrl m_BalloonPopup;

	public void Init(BattleCharacterBase character)
	{
		m_Character = character;
		m_NameText.text = character.MiniHpName ?? string.Empty;
		// The label is hidden for both null and empty names, and a null name is still written to
		// the text as an empty string.
		m_NameText.gameObject.SetActive(!string.IsNullOrEmpty(character.MiniHpName));
		m_HpGauge.Init(character);
		m_Buff.Init(character);
		m_ContinueLimitTimeObject.SetActive(false);
		m_IsOpen = false;
		m_ShowTime = 0f;
		// Starts hidden until Open or Show turns it on.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 出しっぱなしにする
	/// </summary>
	public void Open()
	{
		m_IsOpen = true;
		gameObject.SetActive(true);
	}

	/// <summary>
	/// 一定時間表示する (offset はキャラの位置からのずれ、null は既定の位置)
	/// </summary>
	public void Show(Vector3? offset = null)
	{
		// The default raises the anchor by BodyHeight; for example, a height of 1.5 gives (0, 1.5,
		// 0) above the character's position.
		m_ShowOffset = offset ?? new Vector3(0f, m_Character.BodyHeight, 0f);
		// A repeated Show restarts the full two seconds, but while Open is active UpdateManual
		// ignores this timer until Close clears it.
		m_ShowTime = SHOW_TIME;
		gameObject.SetActive(true);
		// Positioned right away so the first visible frame is not drawn at the old spot.
		UpdatePos();
	}

	public void Close()
	{
		m_IsOpen = false;
		// Clearing the timer stops UpdateManual from counting down a timed display after closing.
		m_ShowTime = 0f;
		gameObject.SetActive(false);
	}

	public void ShowBuffIcon(bool isShow)
	{
		m_Buff.SetActiveIcon(isShow);
	}

	public void SetContinueLimitTimeDisp(bool isShow, string text)
	{
		m_ContinueLimitTimeObject.SetActive(isShow);
		m_ContinueLimitTimeText.text = text;
	}

	/// <summary>
	/// 吹き出しのプレハブを設定
	/// </summary>
	public void SetBalloonPopup(GameObject balloonPopupRaw)
	{
		// Each call creates another instance, and only the newest one is kept in the field.
		GameObject obj = Instantiate(balloonPopupRaw);
		// Passing false keeps the prefab's local layout under the new parent.
		obj.transform.SetParent(m_BalloonPopupParent, false);
		m_BalloonPopup = obj.GetComponent<BalloonPopupCtrl>();
		m_BalloonPopup.Initialize();
	}

	public void PlayBalloonPopup(string text, bool isSelf)
	{
		if (m_BalloonPopup != null)
		{
			m_BalloonPopup.PlayBalloonPopup(text, isSelf);
		}
	}

	public void SetOpenAward()
	{
		m_AwardDisplay.SetOpen();
	}

	public void CloseRqAward()
	{
		m_AwardDisplay.CloseRq();
	}

	public void UpdateManual()
	{
		// Buff icons update on every call, whether the display is hidden, timed or open.
		m_Buff.UpdateManual();
		// Open displays and finished timers skip the countdown.
		if (m_IsOpen || m_ShowTime <= 0f)
		{
			return;
		}
		// For example, with 0.016 s ticks the two-second display ends after about 125 calls.
		m_ShowTime -= SQ_BattleCtrl.Instance.GameDeltTimeNoScale;
		if (m_ShowTime <= 0f)
		{
			gameObject.SetActive(false);
			// The buff display is notified only when the timer runs out, not on Close.
			m_Buff.OnMiniHpEntTime();
		}
	}

	/// <summary>
	/// キャラの位置に合わせる
	/// </summary>
	public void UpdatePos()
	{
		// Skipped while hidden, before Init, or without a battle camera, leaving the last position
		// in place.
		if (!gameObject.activeSelf || m_Character == null || !SQ_BattleCtrl.Instance.BattleCamera)
		{
			return;
		}
		// Converts into the local space of this object's parent RectTransform, and the result is
		// assigned to m_Root's local position.
		Vector2 pos = CameraUtil.WorldPosToCanvasLocalPosForBattle(SQ_BattleCtrl.Instance.BattleCamera.TargetCamera, SQ_BattleCtrl.Instance.CanvasScaler, m_Character.transform.position + m_ShowOffset, (RectTransform)transform.parent);
		m_Root.localPosition = pos;
	}
}
