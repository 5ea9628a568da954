/*
 * Gathers the voice ids a battle needs and then drives the sound controller to load, play and
 * release battle audio. Load and the LoadVoice variants walk a character's master data, including
 * its sound entries and bullet effects, and add each voice id once to m_LoadVoiceKeys. LoadStart
 * or LoadStartFromStreamingAsset then starts the asynchronous loads with that list and clears it,
 * so the collecting calls must come first. FinalizeBattle stops and unloads battle audio and
 * reports completion through IsFinalized.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BattleSoundManager : MonoBehaviour
{
	private const string BATTLE_VOICE_KEY_FORMAT = "battle_voice_{0}";
	private const string BATTLE_SE_SOURCE_NAME = "external_se_battle";

    /// <summary>
    /// Voice ids queued for the next load; each id appears at most once because both LoadVoice
    /// methods check for it before adding.
    /// </summary>
    private List<string> m_LoadVoiceKeys = new List<string>();

    /// <summary>
    /// False while FinalizeBattle is running; it becomes true either at once or when the out-game
    /// SE finishes reloading.
    /// </summary>
    public bool IsFinalized { get; private set; }

    protected BaseDebug m_BaseDebug = new BaseDebug();
	public void LoadVoice( BattleMasterData master, string voiceKey, string charId )
	{
		if (string.IsNullOrEmpty(voiceKey)) { return; }

		// ボイスキー毎のボイスリストを取得
		if (master.m_BattleVoice == null)
		{
            Debug.LogError("id=" + charId + ":voiceKey=" + voiceKey );
            return;
		}
		List<BattleVoiceData> voicelist = master.m_BattleVoice.GetVoiceList(voiceKey);
		if (voicelist == null)
		{
			m_BaseDebug.LogError("該当ボイスキーの音声リストがありません。" + voiceKey);
			return;
		}

		for (int i = 0; i < voicelist.Count; ++i)
		{
			BattleVoiceData voiceData = voicelist[i];
			if (string.IsNullOrEmpty(voiceData.VoiceId))
			{
				continue;
			}

			// 登録済みなのは登録しない
			if( m_LoadVoiceKeys.Find( x => x == voiceData.VoiceId) != null )
			{
				continue;
			}

			m_LoadVoiceKeys.Add(voiceData.VoiceId);
		}
	}

	public void LoadCopyCharaVoice( BattleMasterData master, string voiceKey, string charaId, string copyCharId)
	{
		if ( string.IsNullOrEmpty( voiceKey ) ) { return; }

		// ボイスキー毎のボイスリストを取得
		if ( master.m_BattleVoice == null )
		{
			Debug.LogError( "id=" + copyCharId + ":voiceKey=" + voiceKey );
			return;
		}
		List<BattleVoiceData> voicelist = master.m_BattleVoice.GetVoiceList( voiceKey );
		if ( voicelist == null )
		{
			m_BaseDebug.LogError("該当ボイスキーの音声リストがありません。" + voiceKey);
			return;
		}

		for ( int i = 0; i < voicelist.Count; ++i )
		{
			BattleVoiceData voiceData = voicelist[ i ];
			if ( string.IsNullOrEmpty( voiceData.VoiceId ) )
			{
				continue;
			}
			// Each occurrence of charaId in the id is replaced by copyCharId; for example charaId
			// c1, copyCharId c2 and a voice id c1_atk give c2_atk. An empty charaId keeps the id
			// unchanged.
			string voiceId = string.IsNullOrEmpty( charaId ) ? voiceData.VoiceId : voiceData.VoiceId.Replace( charaId, copyCharId );
			if ( string.IsNullOrEmpty( voiceId ) )
			{
				continue;
			}

			// 登録済みなのは登録しない
			if ( m_LoadVoiceKeys.Find( x => x == voiceId) != null )
			{
				continue;
			}

			m_LoadVoiceKeys.Add( voiceId );
		}
	}

    public void Load( BattleCharacterBase target )
	{
		for( int index = 0 ; index < target.AllMaster.Length ; ++index )
		{
			var master = target.AllMaster[ index ];
			// 共通SE
			Load( master, target.Id );

			// コピーキャラクターSE
 			if( target.BattleCopyOtherCharaAnim != null )
			{
				// Only characters with a copy animation also queue the copied character's voices,
				// and only for SE entries typed COPIED_LEADER_SKILL_CHARA_VOICE.
				LoadCopyCharaSE( master, target.Id, target.BattleCopyOtherCharaAnim.CopyCharaID );
			}
		}

		// 自横と戻る時のボイスロード
		if( target.CharacterType == BattleCharacterBase.CHARACTER_TYPE.HUNTER )
		{
			// Hunters additionally queue these three fixed voice keys from their first master.
			LoadVoice( target.AllMaster[0], "NeedContinue", target.Id );
			LoadVoice( target.AllMaster[0], "Retire", target.Id );
			LoadVoice( target.AllMaster[0], "SwitchOk", target.Id );
		}
	}
    public void Load( BattleMasterData master, string id )
    {
        // SE_ボイスキーを使ってる音声ファイルの読み込み
        List<BattleSeData> SEs = master.m_BattleSe.GetAll();
        foreach (BattleSeData SE in SEs)
        {
            LoadVoice(master, SE.VoiceKey, id );
        }

		//bullet読み込み
		List<BattleEffectData> BattleEffs = master.m_BattleEffect.GetAll();
		foreach ( var BattleEffect in BattleEffs )
		{
			// A bullet effect whose id differs from the current id has its own master loaded and
			// walked recursively under that id; the id check keeps a bullet master from loading
			// itself again.
			if ( BattleEffect.IsBullet && id != BattleEffect.EffectId )
			{
				string[] motionIdArray = BattleBullet.GetMotionIdArray( BattleEffect.EffectId );
				var subMaster = BattleMasterData.Load( motionIdArray, null, null );
				Load( subMaster, BattleEffect.EffectId );
			}
		}
	}

	//コピーキャラクターのボイスを使うSEについて、コピー元キャラクターのボイスを読み込みます。
	public void  LoadCopyCharaSE( BattleMasterData master, string id, string copyCharaId)
	{
		List<BattleSeData> SEs = master.m_BattleSe.GetAll();
		foreach ( BattleSeData SE in SEs )
		{
			if ( SE.Type == BattleDefine.SE_TYPE.COPIED_LEADER_SKILL_CHARA_VOICE )
			{
				LoadCopyCharaVoice( master, SE.VoiceKey, id, copyCharaId );
			}
		}
	}

	public void LoadStart( Action onCompleteCommonSe, Action onCompleteBattlenSe, Action onCompleteVoice )
	{
		// The common SE is loaded only when not already loaded; otherwise its callback runs at
		// once, so the caller gets onCompleteCommonSe in both cases.
		if( !SA.m_SoundManagerCtrl.IsLoadExternalSe() )
		{
			SA.m_SoundManagerCtrl.LoadExternalSe( true, onCompleteCommonSe );
		}
		else
		{
			onCompleteCommonSe();
		}
		// Out-game SE is released for the battle; FinalizeBattle loads it back for battles not run
		// from streaming assets.
		SA.m_SoundManagerCtrl.UnloadExternalOutgameSe();
		
		SA.m_SoundManagerCtrl.LoadAsync(
			Adx2Const.CATEGORY.SE,
			BATTLE_SE_SOURCE_NAME,
			"external_se_battle.acb",
			"external_se_battle.awb",
			false,
			onCompleteBattlenSe );

		SA.m_SoundManagerCtrl.LoadVoicesAsync(
			Adx2Const.CATEGORY.VOICE,
			BATTLE_VOICE_KEY_FORMAT,
			Adx2Const.BATTLE_VOICE_ACB_FORMAT,
			null,
			m_LoadVoiceKeys,
			false,
			onCompleteVoice );

		// The list is cleared right after the load request, so voices for a later battle must be
		// collected again.
		m_LoadVoiceKeys.Clear();
	}

	/// <summary>
	/// Loads the common SE and battle voices from streaming-asset paths; no battle-specific SE bank
	/// is requested here.
	/// </summary>
	public void LoadStartFromStreamingAsset( Action onCompleteCommonSe, Action onCompleteVoice )
	{
		SA.m_SoundManagerCtrl.LoadAsync(
			Adx2Const.CATEGORY.SE,
			"external_se_common",
			Adx2Const.STREAMING_ASSET_COMMON_SE_ACB_PATH,
			string.Empty,
			true,
			onCompleteCommonSe );

		SA.m_SoundManagerCtrl.UnloadExternalOutgameSe();
		SA.m_SoundManagerCtrl.LoadVoicesAsync(
			Adx2Const.CATEGORY.VOICE,
			BATTLE_VOICE_KEY_FORMAT,
			Adx2Const.STREAMING_ASSET_BATTLE_VOICE_ACB_FORMAT,
			null,
			m_LoadVoiceKeys,
			true,
			onCompleteVoice );

		m_LoadVoiceKeys.Clear();
	}
	
	public void FinalizeBattle(bool isUsedStreamingAssetBattle)
	{
		IsFinalized = false;

		SA.m_SoundManagerCtrl.StopAllSE();
		SA.m_SoundManagerCtrl.UnloadByCategory( Adx2Const.CATEGORY.VOICE );
		SA.m_SoundManagerCtrl.UnloadByCategoryAndName( Adx2Const.CATEGORY.SE, BATTLE_SE_SOURCE_NAME );

		if (!isUsedStreamingAssetBattle)
		{
			// IsFinalized turns true only in the load callback, so callers can poll it to know
			// when the out-game SE is back.
			SA.m_SoundManagerCtrl.LoadExternalOutgameSe( true ,()=> IsFinalized = true);
		}
		else
		{
			IsFinalized = true;
		}

	}

    public void PlaySe(string key, Vector3 pos, float volume = 1f, float pitch = 1f)
    {
		SA.m_SoundManagerCtrl.PlaySE(key, volume, BattleUtili.ToADXPitch(pitch), pos);
    }

    public void PlaySe2D(string key, float volume = 1f, float pitch = 1f)
    {
        // Plays at the battle camera's position, so the sound sits at the camera.
        this.PlaySe(key, SQ_BattleCtrl.Instance.BattleCamera.TargetCamera.transform.position, volume, pitch);
    }

    public void PlayVoice2D(string key, float volume, float pitch)
    {
		SA.m_SoundManagerCtrl.PlayVoice(key, volume, BattleUtili.ToADXPitch(pitch));
    }

    public void StopSE(string key)
    {
		SA.m_SoundManagerCtrl.StopSE(key);
    }

	/// <summary>
	/// Example: charaId c1 gives battle_voice_c1, the same format passed to the voice load calls.
	/// </summary>
	public static string CreateVoiceResourceKey(string charaId)
	{
		return string.Format(BATTLE_VOICE_KEY_FORMAT, charaId);
	}
}
