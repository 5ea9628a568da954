/*
 * Base class for the character detail screen's per-feature handlers. It holds references to the
 * shared UI controllers and emote components, handed in through Setup_CharacterInfo_Common,
 * Initialize and Setup_CommonUi, and subclasses reach them through protected fields. The per-frame
 * hook and the phase hooks for loading, gifts, the story list and the back key are empty or return
 * fixed defaults, and subclasses override them. The one behavior it supplies itself is
 * PlaySpecialBGM, which chooses and starts background music.
 */
using UnityEngine;

/// <summary>
/// キャラクター詳細の各処理の基底クラス.
/// </summary>
public class SQ_CharacterInfo_Base : MonoBehaviour, IUpdatable
{
	protected HeaderCtrl m_HeaderCtrl;
	protected EmoteCtrl m_EmoteCtrl;
	protected EmoteVoiceSynchronicity m_EmoteVoiceSynchronicity;
	protected EmoteRenderImageCtrl m_EmoteRenderImageCtrl;
	protected CharacterInfoDialogParent m_characterInfoDialogParent;
	protected CharacterInfoBoardCtrl m_CharacterInfoBoardCtrl;
	protected CharacterInfoUnderLeftObjects m_CharacterInfoUnderLeftObjects;
	protected CharacterInfoBGCtrl m_CharacterInfoBGCtrl;
	protected CharacterInfoLayerCtrl m_CharacterInfoLayerCtrl;
	protected EmoteVoiceParameter m_EmoteVoiceParameter;
	protected CharacterInfo_Common m_CharacterInfo_Common;
	protected CharacterViewMessageCtrl m_CharacterViewMessageCtrl;
	/// <summary>
	/// Switched on by Initialize.
	/// </summary>
	protected BaseDebug m_BaseDebug = new BaseDebug();

	public void Setup_CharacterInfo_Common( CharacterInfo_Common characterInfo_Common )
	{
		m_CharacterInfo_Common = characterInfo_Common;
	}

	public virtual void Initialize( HeaderCtrl headerCtrl, CharacterInfoBGCtrl characterInfoBgCtrl, CharacterInfoLayerCtrl characterInfoLayerCtrl, CharacterInfoDialogParent characterInfoDialogParent, CharacterViewMessageCtrl characterViewMessageCtrl, CharacterInfoBoardCtrl characterInfoBoardCtrl, CharacterInfoUnderLeftObjects characterInfoUnderLeftObjects )
	{
		m_HeaderCtrl = headerCtrl;
		m_CharacterInfoBGCtrl = characterInfoBgCtrl;
		m_CharacterInfoLayerCtrl = characterInfoLayerCtrl;
		m_characterInfoDialogParent = characterInfoDialogParent;
		m_CharacterViewMessageCtrl = characterViewMessageCtrl;
		m_CharacterInfoBoardCtrl = characterInfoBoardCtrl;
		m_CharacterInfoUnderLeftObjects = characterInfoUnderLeftObjects;
		m_BaseDebug.on = true;
	}

	public virtual void Setup_CommonUi( EmoteCtrl emoteCtrl, EmoteRenderImageCtrl emoteRenderImageCtrl, EmoteVoiceSynchronicity emoteVoiceSynchronicity, EmoteVoiceParameter emoteVoiceParameter )
	{
		m_EmoteCtrl = emoteCtrl;
		m_EmoteRenderImageCtrl = emoteRenderImageCtrl;
		m_EmoteVoiceSynchronicity = emoteVoiceSynchronicity;
		m_EmoteVoiceParameter = emoteVoiceParameter;
	}

	public virtual void AllDestroyGameObjectAndCtrl()
	{
	}

	/// <summary>
	/// The base returns true without checking any field.
	/// </summary>
	public virtual bool IsNullCheckController()
	{
		return true;
	}

	public virtual void OnUpdate( CharacterInfo_Common.MODE mode )
	{
	}

	public virtual void CharacterInfoLoadInit()
	{
	}

	public virtual void CharacterGiftGiftingApiLoop()
	{
	}

	public virtual void CharacterGiftRenditionOpenInit()
	{
	}

	public virtual void CharacterGiftCloseLoop()
	{
	}

	/// <summary>
	/// Base defaults: this hook returns true and the back-key lock below returns false.
	/// </summary>
	public virtual bool CharacterStoryListOpenInit()
	{
		return true;
	}

	public virtual bool AndroidBackKeyLock()
	{
		return false;
	}

	/// <summary>
	/// 衣装専用のBGMを再生する. 無ければ通常のBGM.
	/// </summary>
	protected virtual void PlaySpecialBGM( string costumeId )
	{
		// The costume's song name is tried first; a value that
		// StringExtension.IsNullOrNullStringOrEmpty rejects falls back to OutGameConst.infoBgmKey.
		string bgmName = SVO.on_view_chara.GetCostumeSongName( costumeId );
		if( StringExtension.IsNullOrNullStringOrEmpty( bgmName ) )
		{
			bgmName = OutGameConst.infoBgmKey;
		}
		// PlayBGM is skipped when that track is already playing, so returning to the same costume
		// does not restart it; the other arguments are passed as they stand.
		if( !SA.m_SoundManagerCtrl.IsPlayBGMbyName( bgmName ) )
		{
			SA.m_SoundManagerCtrl.PlayBGM( bgmName, 1f, false );
		}
	}
}
