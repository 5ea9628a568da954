/*
 * Shows one party slot: the leader icon, an empty-slot background, the status, the special-event
 * and limit-quest icons, the rescue tag, and a mini character loaded asynchronously under the
 * emitter. Make stores the party and slot index and then calls MakeUpdate. MakeUpdate returns the
 * previous mini character to MiniCharaManagerCtrl and then shows either the empty state or starts
 * a new load. Each load carries a serial number, and a finished load that is no longer the latest
 * is handed back to the manager, so only the newest request gets attached. Button, flick and fade
 * work is passed on to the referenced controllers.
 */
using UnityEngine;
using UnityEngine.UI;

//*************************************************************
// 編成の画面にいる、編成キャラ一つのコントロール.
//*************************************************************
public class PartyCharaOneCtrl : MonoBehaviour
{
	[SerializeField] private GameObject m_LeaderIcon = null;		// リーダー用のアイコン.
	[SerializeField] public GameObject	m_EmptyBackImage = null;	// 空の時用の背景アイコン.
	[SerializeField] private Transform	m_MiniCharaEmitter = null;	// ミニキャラの生成地点.
	[SerializeField] private ButtonCtrl	m_ButtonChangeChara = null;	// キャラ交換用ボタン.
	[SerializeField] private ButtonCtrl	m_ButtonChangeSkill = null; // スキル交換用ボタン.
	[SerializeField] private PartyCharaStatusCtrl m_CharaStatusCtrl = null; // キャラのステータス.
	[SerializeField] private GameObject		m_LoadingUI = null;			// ロード中のUI.
	[SerializeField] private FlickInputCtrl m_FlickCtrl = null;			// フリック検知.
	[SerializeField] private PartyCharaOneAlphaCtrl m_PartyCharaOneAlphaCtrl;	// 半透明になったり、もとに戻ったり.
	[SerializeField]
	private ParticleSystem[]	m_ParticleSystems;	// エフェクトを出す.
	[SerializeField]
	private GameObject	m_SpecialEffect = null;		// 特別エフェクト.
	[SerializeField]
	private GameObject	m_RequestTag = null;		// 救援送信タグ.
	
	[SerializeField]
	private GameObject	m_LimitQuestIcon = null;	// 特別クエストで使用可能、不可能を表示するアイコン.

	public PartyVO	m_PartyVO = null;									// 表示編成データ
	public CharaVO	m_CharaVO = null;									// キャラのデータ.

	private GameObject		m_MiniCharaGameObject = null;				// ミニキャラのゲームオブジェクト.

	private const float		MINI_CHARA_SIZE = 110.0f;					// ミニキャラのUI表示時のサイズ
	/// <summary>
	/// Slot position set by Make; index 0 is the leader slot.
	/// </summary>
	public  int				m_Index { get; private set; }				// 何番目のパーティを示しているか.
	public bool				m_IsLeader { get { return m_Index == 0; } }	// リーダーかどうか.

	/// <summary>
	/// False while a mini-character load is pending; set only through Load.
	/// </summary>
	private bool			m_IsLoaded = false;

	/// <summary>
	/// Each MakeUpdate takes the next number, and a load callback compares its own copy against
	/// this to know whether it is stale.
	/// </summary>
	private int				m_LoadSerial = 0;							// 最新のロード要求の番号.
	
	// 編成キャラの一つのスロットを作る.
	public void Make( PartyVO a_PartyVO, CharaVO a_CharaVO, QuestVO a_QuestVO, int a_Index )
	{
		m_PartyVO	= a_PartyVO;
		m_Index		= a_Index;

		MakeUpdate(a_CharaVO, a_QuestVO, true);
	}
	
	// 選択ボタンを押したら.
	public void SetCallbackChangeCharaButton( System.Action callback )
	{
		m_ButtonChangeChara.SetOnPointerClickCallback( callback );
	}
	
	// スキルの選択ボタンを押したら.
	public void SetCallbackChangeSkillButton( System.Action callback )
	{
		m_ButtonChangeSkill.SetOnPointerClickCallback( callback );
	}
	
	public void SetCallbackFlick( System.Action<Vector2> callBackFlick )
	{
		m_FlickCtrl.SetCallbackFlick(callBackFlick);
	}
	
	public void SetCallbackMove( System.Action<Vector2> callbackMove )
	{
		m_FlickCtrl.SetCallbackMove(callbackMove);
	}
	
	public bool IsFlick()
	{
		return m_FlickCtrl.IsFlick();
	}

	public void SetFlickEnabled( bool _enabled )
	{
		m_FlickCtrl.enabled = _enabled;
	}
	
	public bool IsLoaded()
	{
		return m_IsLoaded;
	}

	public void MakeUpdate( CharaVO a_CharaVO, QuestVO a_QuestVO, bool isActive )
	{
		// Taken before anything else, so an update to an empty slot also makes a pending load
		// stale. For example, if load 1 is in flight and the slot is emptied, the serial becomes 2
		// and load 1's object is returned when it arrives.
		int loadSerial = ++m_LoadSerial;
		// 古いキャラは削除する.
		if( m_MiniCharaGameObject != null )
		{
			// 廃棄.
			MiniCharaManagerCtrl.Instance.Return(m_MiniCharaGameObject);
			m_MiniCharaGameObject = null;
		}

		// キャラデータ.
		m_CharaVO	= a_CharaVO;
		
		// 何もセットされていない時.
		if( m_CharaVO == null )
		{
			m_LeaderIcon.SetActive(false);			// リーダでない.
			m_EmptyBackImage.gameObject.SetActive(true);	// 空の背景イメージで埋める.
			m_SpecialEffect.SetActive(false);
			m_LimitQuestIcon.SetActive(false);
			m_RequestTag.SetActive(false);
			// Nothing needs loading, so the slot is marked loaded and the loading UI is hidden.
			Load(false);
			MakeStatus( a_CharaVO );				// ステータスリセット.
			return;
		}
		else
		{
			// Hides nothing yet: it shows the loading UI and clears m_IsLoaded until the callback
			// below finishes.
			Load(true);
		}
		
		bool isSpecialActive	= false;
		bool isLimitQuestSpecial = false;
		// The id actually shown can be swapped for a quest-specific one, while m_CharaVO stays the
		// source for the status and the tag.
		string load_chara_id	= m_CharaVO.chara_id;		

		// クエストデータに失敗した時用.
		if( a_QuestVO != null )
		{
			load_chara_id	= battle_quest_chara_set_mast_Proxy.GetChangeCharaId( a_QuestVO.chapter_id, a_QuestVO.quest_id, load_chara_id );
			
			event_control_mast_VO vo = event_control_mast_Proxy.GetEventControlMastFromChapterId( a_QuestVO.chapter_id );
			if( vo != null )
			{
				isSpecialActive	= event_special_effect_mast_Proxy.IsEventSpecialEffectMastExist( vo.event_id, load_chara_id );
			}
			
			// 制限クエストだったら、
			if ( a_QuestVO.IsLimitQuest() ){
				// The icon is shown when the character's type differs from the type group the
				// limited quest allows.
				isLimitQuestSpecial = ( (int)m_CharaVO.m_CharacterType != a_QuestVO.m_battle_quest_mast_VO.limit_chara_type_group );
			}
		}

		m_SpecialEffect.SetActive(isSpecialActive);
		m_LimitQuestIcon.SetActive(isLimitQuestSpecial);

		// 存在するファイル名.
		string file_name = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id( load_chara_id ).minichara_filename_normal;
		
		// ミニキャラのリソースをロードして、生成する.
		ResourceUtil.LoadMiniCharaLightByIdAndFileName( load_chara_id, file_name, (obj) =>
		{
			// 新しいロード要求があれば、このキャラは廃棄する.
			if( loadSerial != m_LoadSerial )
			{
				MiniCharaManagerCtrl.Instance.Return(obj);
				return;
			}
			// 生成できていなかったらreturn.
			if( m_MiniCharaEmitter == null )
			{
				Load(false); return;
			}

			Vector3 localPosition = Vector3.zero;
			// The vertical offset depends on the character and the 110 display size.
			localPosition.y = OutGameUtility.GetMiniCharaOffsetY(load_chara_id, MINI_CHARA_SIZE);

			m_MiniCharaGameObject = obj;
			m_MiniCharaGameObject.transform.SetParent( m_MiniCharaEmitter );
			m_MiniCharaGameObject.transform.localPosition = localPosition;
			// Scaled by 110 in x and y to UI size; z scale is 0.
			m_MiniCharaGameObject.transform.localScale	  = new Vector3(MINI_CHARA_SIZE, MINI_CHARA_SIZE, 0);
			OutGameUtility.SetMiniCharaForUI(m_MiniCharaGameObject);
			m_MiniCharaGameObject.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
			// Visibility follows the isActive value captured when the load began.
			SetActiveMiniChara(isActive);
			Load(false);
		});

		// 救援送信タグを有効に
		m_RequestTag.SetActive(m_CharaVO.is_salvage);

		// ステータスを構築する.
		MakeStatus(m_CharaVO);

		// リーダアイコンを付けるかどうか判断する.
		m_LeaderIcon.SetActive(m_IsLeader);
		
		m_EmptyBackImage.gameObject.SetActive(false);// 空の背景イメージを非表示.

		// 非表示にする.
		if (isActive) {
			// The slot alpha is set now, before the mini character arrives.
			m_PartyCharaOneAlphaCtrl.SetCanvasGroupAlpha( 1.0f );
		} else {
			m_PartyCharaOneAlphaCtrl.SetCanvasGroupAlpha( 0.0f );
		}
		
		// パーティクル出てたら止める.
		StopParticle();
	}



	// ステータスをビルドする.
	private void MakeStatus( CharaVO a_CharaVO )
	{
		m_CharaStatusCtrl.Init( a_CharaVO, m_Index );
	}

	private void Load( bool iIsStart )
	{
		// Loading UI and loaded flag are always opposite: starting a load shows the UI and clears
		// the flag.
		m_IsLoaded = !iIsStart;

		m_LoadingUI.SetActive( iIsStart );
	}
	
	public GameObject GetMiniCharaGameObject()
	{
		return m_MiniCharaGameObject;
	}
	
	public void SetActiveMiniChara( bool isActive )
	{
		// Requires a mini character to be attached; the field is null while a load is pending or
		// the slot is empty.
		m_MiniCharaGameObject.SetActive( isActive );
	}

	public void FadeOut()
	{
		// Init runs before every fade so the alpha controller picks up the mini character
		// currently attached, which may have changed since the last fade.
		m_PartyCharaOneAlphaCtrl.Init(this);
		m_PartyCharaOneAlphaCtrl.FadeOut();	
	}

	public void FadeIn()
	{
		m_PartyCharaOneAlphaCtrl.Init(this);
		m_PartyCharaOneAlphaCtrl.FadeIn();	
	}

	public bool IsFadeFinished()
	{
		return m_PartyCharaOneAlphaCtrl.IsFinished();
	}
	
	public void SetIgnoreCanvasGroups( bool isIgnore )
	{
		m_PartyCharaOneAlphaCtrl.SetIgnoreCanvasGroups( isIgnore );
	}

	// パーティクルを出す.
	public void PlayParticle()
	{
		for( int i = 0; i < m_ParticleSystems.Length; i++ )
		{
			m_ParticleSystems[i].Play(true);
		}
	}

	public void StopParticle()
	{
		for( int i = 0; i < m_ParticleSystems.Length; i++ )
		{
			m_ParticleSystems[i].Stop();
		}
	}
}
