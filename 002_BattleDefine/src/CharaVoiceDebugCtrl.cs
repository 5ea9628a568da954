/*
 * Debug panel for picking a character, loading its voice data and playing each voice. Selecting a
 * character only records the id. The load button unloads the previously selected character's
 * voices, reads the voice rows for the new one, refreshes the scroll list and starts an async load
 * of the bank. OpenRq saves the BGM main volume and lowers it to 0.1, and CloseRq writes the saved
 * value back, so the two are expected in pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// キャラ ボイスデバッグメニュー
/// </summary>
public class CharaVoiceDebugCtrl
	 : MonoBehaviour
	, IInfiniteScrollSetup
{
	/// <summary>
	/// キャラ一覧
	/// </summary>
	[SerializeField]
	private DebugCharaListCtrl	m_DebugCharaListCtrl;

	/// <summary>
	/// ボイスIDリスト
	/// </summary>
	[SerializeField]
	private InfiniteScroll	m_CharaVoiceScrollList;
	[SerializeField]
	private ScrollRect		m_CharaVoiceScrollRect;

	/// <summary>
	/// ロードしているキャラID
	/// </summary>
	[SerializeField]
	private Text	m_LoadedCharaText;
	[SerializeField]
	private Text	m_LoadingText;

	/// <summary>
	/// ロードするキャラID
	/// </summary>
	private string	m_CharaId;
	private string	m_PreCharaId;
	private string	m_VoiceId;
	private bool	m_Initialized = false;

	private List<chara_voice_mast_VO>	m_VoiceMasts	= new List<chara_voice_mast_VO>();

	private float m_BGM_Vol = 1.0f;

	private BaseDebug m_BaseDebug = new BaseDebug();

	private void Awake()
	{
		SA.m_CharaVoiceDebugCtrl = this;

		if( SA.m_SoundManagerCtrl != null )
		{
			// CloseRq writes back the volume read here just below, so hiding the panel in Awake
			// leaves the BGM level unchanged.
			m_BGM_Vol = SA.m_SoundManagerCtrl.GetMainVolume(Adx2Const.CATEGORY.BGM);
		}

		CloseRq();
	}

	public void Init()
	{
		// Runs once. If the character master fails to load, it returns before setting
		// m_Initialized, so a later call tries again.
		if( m_Initialized ){ return; }

		m_LoadingText.text = "Select Chara.";

		chara_mast_Proxy.Make();
		chara_mast_VOs masts = chara_mast_Proxy.m_chara_mast_VOs;
		if( masts == null )
		{
			m_BaseDebug.LogError( "chara_mast_VOsの読み込みに失敗しました。" );
			return;
		}

		m_DebugCharaListCtrl.Init( OnSelectCharaButton, true );

		m_CharaVoiceScrollList.InitForLimited( this, m_CharaVoiceScrollRect, 10 );

		m_Initialized = true;

		if( SA.m_SoundManagerCtrl != null )
		{
			m_BGM_Vol = SA.m_SoundManagerCtrl.GetMainVolume(Adx2Const.CATEGORY.BGM);
		}
		// Init ends with the panel hidden and the saved BGM volume restored through CloseRq.
		CloseRq();
	}

	/// <summary>
	/// ボイスリスト更新
	/// </summary>
	public void UpdateVoiceList()
	{
		if( m_VoiceMasts != null )
		{
			m_CharaVoiceScrollList.UpdateList( this, m_CharaVoiceScrollRect.content, m_VoiceMasts.Count, true );
		}
	}

	public void OnPostSetupItems() 
	{
		m_CharaVoiceScrollList.onUpdateItem.AddListener(OnUpdateItem);
	}
	
	public void OnUpdateItem( int itemIndex, GameObject obj ) 
	{
		// 上限下限越え監視
		if( itemIndex < 0 || itemIndex >= m_VoiceMasts.Count )
		{
			obj.SetActive( false );
			return;
		}
		var data = m_VoiceMasts[ itemIndex ];

		obj.SetActive( true );
		obj.name = data.voice_id;
		obj.GetComponentInChildren<Text>().text = data.voice_id;
		var button = obj.GetComponentInChildren<Button>();
		// Clearing old listeners first keeps one handler per button when the same row object is
		// filled again. The lambda captures this call's data, so the button plays that row's voice
		// id.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(
			() =>
			{
				OnPlayVoiceButton ( data.voice_id );
			}
		);
	}

	public void OpenRq()
	{	
		// The current level is saved before it is lowered to 0.1, so that CloseRq can restore it.
		m_BGM_Vol = SA.m_SoundManagerCtrl.GetMainVolume(Adx2Const.CATEGORY.BGM);
		SA.m_SoundManagerCtrl.SetMainVolume(Adx2Const.CATEGORY.BGM, 0.1f );
		
		GetComponent<RectTransform>().sizeDelta = new Vector2( 800, 750 );
		gameObject.SetActive(true);
	}
	
	public void CloseRq()
	{
		if( SA.m_SoundManagerCtrl != null )
		{
			SA.m_SoundManagerCtrl.SetMainVolume(Adx2Const.CATEGORY.BGM, m_BGM_Vol );
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// キャラコンボが押されたボタン
	/// </summary>
	/// <param name="chara_id"></param>
	private void OnSelectCharaButton( string chara_id )
	{
		// Only ids are recorded here. The previous id is kept so that the next load can unload its
		// voice bank.
		m_PreCharaId = m_CharaId;
		m_CharaId = chara_id;

		m_LoadedCharaText.text = string.Format( "{0}\nLoadでボイスリスト更新", m_CharaId );
	}

	/// <summary>
	/// ボイスデータのロードボタン を押した
	/// </summary>
	public void OnLoadVoiceDataButton()
	{
		if( string.IsNullOrEmpty( m_CharaId ) )
		{
			m_LoadingText.text = "キャラIDを選択してください";

			return;
		}

		if( string.IsNullOrEmpty( m_PreCharaId ) == false )
		{
			SA.m_SoundManagerCtrl.UnloadByCategoryAndName(Adx2Const.CATEGORY.VOICE, m_PreCharaId);
		}

		m_LoadingText.text = "Loading...";

		m_VoiceMasts	= chara_voice_mast_Proxy.Get_chara_voice_mast_VOs_From_chara_id( m_CharaId );
		// With no voice rows, the method shows the id and stops before refreshing the list or
		// loading any bank.
		if( m_VoiceMasts.Count == 0 )
		{
			m_LoadingText.text = string.Format( "ボイスが存在しません : {0}", m_CharaId );
			return;
		}

		UpdateVoiceList();

		// Loads under the VOICE category keyed by the character id, the same key the next load
		// uses to unload it. The two file names come from the ACB and AWB format strings, and
		// OnCompleteLoadVoice reports completion.
		SA.m_SoundManagerCtrl.LoadAsync(
			Adx2Const.CATEGORY.VOICE,
			m_CharaId,
			string.Format(Adx2Const.OUTGAME_VOICE_ACB_FORMAT,m_CharaId),
			string.Format(Adx2Const.OUTGAME_VOICE_AWB_FORMAT,m_CharaId), false, OnCompleteLoadVoice
		);
	}

	/// <summary>
	/// ボイスのロードが完了
	/// </summary>
	private void OnCompleteLoadVoice()
	{
		m_LoadingText.text = string.Format( "ロード済み : {0}", m_CharaId );
	}

	/// <summary>
	/// ボイス再生ボタン
	/// </summary>
	public void OnPlayVoiceButton( string voice_id )
	{
		// Any voice still playing is stopped first, so a new press cuts off the voice already
		// sounding.
		if( SA.m_SoundManagerCtrl.IsPlayingAnyVoice() )
		{
			SA.m_SoundManagerCtrl.StopAllVoice();
		}
		SA.m_SoundManagerCtrl.PlayVoice( m_CharaId, voice_id, 1.0f, 1.0f );
	}



	/// <summary>
	/// ボイスデバッグメニューを閉じる
	/// </summary>
	public void OnClickX()
	{
		CloseRq();
	}
}
