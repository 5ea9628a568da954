/*
 * Carries every argument for initializing a BattleCharacterBase in one struct whose properties can
 * be set only through its own methods. SetAll writes each property, and Set, SetBullet and
 * SetGimmick fill the defaults for characters, bullets and gimmicks before forwarding to SetAll.
 * Because it is a struct with mutating methods, it must be filled through a variable; calling Set
 * on a copy, such as one returned by a property, leaves the original unchanged.
 */
using UnityEngine;
using System;

/// <summary>BattleCharacterBase の Initialize 引数情報</summary>
public struct CharacterBaseInitArg
{
	/// <summary>キャラクタータイプ</summary>
	public BattleCharacterBase.CHARACTER_TYPE type{get;private set;}
	/// <summary>地方</summary>
	public BattleDefine.REGION region{get;private set;}
	/// <summary>ユニットID</summary>
	public ushort unitId{get;private set;}
	/// <summary>キャラクター名</summary>
	public string name{get;private set;}
	/// <summary>レベル</summary>
	public int level{get;private set;}
	/// <summary>ステータス</summary>
	public BattleStatus status{get;private set;}
	/// <summary>バフ</summary>
	public BattleBuff buff{get;private set;}
	/// <summary>入力</summary>
	public IBattleInput input{get;private set;}
	/// <summary>アニメーションのプレハブ</summary>
	public GameObject animPrefab{get;private set;}
	/// <summary>スキン</summary>
	public string skin_name{get;private set;}
	/// <summary>シェーダー</summary>
	public BattleDefine.SHADER_TYPE shaderType{get;private set;}
	/// <summary>キャラクターID</summary>
	public string[] chara_ids{get;private set;}
	/// <summary>ボイスアセットパス</summary>
	public string voice_path{get;private set;}
	/// <summary>やられ判定サイズ</summary>
	public float damageBodySize{get;private set;}
	/// <summary>やられ判定高さ</summary>
	public float damageBodyHeight{get;private set;}
	/// <summary>ボディ有効</summary>
	public bool bodyEnable{get;private set;}
	/// <summary>体のサイズ</summary>
	public float bodySize{get;private set;}
	/// <summary>重さ(kg)</summary>
	public float bodyWeight{get;private set;}
	/// <summary>地面との摩擦力</summary>
	public float bodyAdhesion{get;private set;}
	/// <summary>影のサイズ</summary>
	public float shadowSize{get;private set;}
	/// <summary>被ダメージ時吹き飛べる重さ(kg)※bodyWeightと比較して強い方</summary>
	public float damageMoveWeight{get;private set;}
	/// <summary>ゲーム時間倍率</summary>
	public float gameTimeScale{get;private set;}
	/// <summary>死亡処理終了時の通知用イベント</summary>
	public Action<BattleCharacterBase> OnDeadEndEvent{get;private set;}
	
	/// <summary>すべての値を設定</summary>
	public void SetAll(
		BattleCharacterBase.CHARACTER_TYPE type,
		BattleDefine.REGION region,
		ushort unitId,
		string name,
		int level,
		BattleStatus status,
		BattleBuff buff,
		IBattleInput input,
		GameObject animPrefab,
		string skin_name,
		BattleDefine.SHADER_TYPE shaderType,
		string[] chara_ids,
		string voice_path,
		float damageBodySize,
		float damageBodyHeight,
		bool bodyEnable,
		float bodySize,
		float bodyWeight,
		float bodyAdhesion,
		float shadowSize,
		float damageMoveWeight,
		float gameTimeScale,
		Action<BattleCharacterBase> OnDeadEndEvent
	)
	{
		// Assigns each argument to its property with no checks, so nulls, zero sizes and the given
		// chara_ids array reference are stored exactly as passed.
		this.type = type;
		this.region = region;
		this.unitId = unitId;
		this.name = name;
		this.level = level;	
		this.status = status;
		this.buff = buff;
		this.input = input;
		this.animPrefab = animPrefab;
		this.skin_name = skin_name;
		this.shaderType = shaderType;
		this.chara_ids = chara_ids;
		this.voice_path = voice_path;
		this.damageBodySize = damageBodySize;
		this.damageBodyHeight = damageBodyHeight;
		this.bodyEnable = bodyEnable;
		this.bodySize = bodySize;
		this.bodyWeight = bodyWeight;
		this.bodyAdhesion = bodyAdhesion;
		this.shadowSize = shadowSize;
		this.damageMoveWeight = damageMoveWeight;
		this.gameTimeScale = gameTimeScale;
		this.OnDeadEndEvent = OnDeadEndEvent;
	}
	
	/// <summary>キャラクター用に設定</summary>
	public void Set(
		BattleCharacterBase.CHARACTER_TYPE type,
		BattleDefine.REGION region,
		ushort unitId,
		string name,
		int level,
		BattleStatus status,
		BattleBuff buff,
		IBattleInput input,
		GameObject animPrefab,
		string skin_name,
		string[] chara_ids,
		string voice_path,
		float damageBodySize,
		float damageBodyHeight,
		float bodySize,
		float bodyWeight,
		float bodyAdhesion,
		float shadowSize,
		float damageMoveWeight,
		Action<BattleCharacterBase> OnDeadEndEvent
	)
	{
		// Characters always use the NORMAL shader and a game time scale of 1. The body is enabled
		// only when bodySize is above 0, so a size of 0 turns the body off.
		SetAll(
			type,
			region,
			unitId,
			name,
			level,
			status,
			buff,
			input,
			animPrefab,
			skin_name,
			BattleDefine.SHADER_TYPE.NORMAL,
			chara_ids,
			voice_path,
			damageBodySize,
			damageBodyHeight,
			bodySize > 0,
			bodySize,
			bodyWeight,
			bodyAdhesion,
			shadowSize,
			damageMoveWeight,
			1f,//gameTimeScale
			OnDeadEndEvent
		);
	}
	
	/// <summary>弾用に設定</summary>
	public void SetBullet(
		BattleCharacterBase.CHARACTER_TYPE type,
		BattleDefine.REGION region,
		ushort unitId,
		string name,
		int level,
		BattleStatus status,
		GameObject animPrefab,
		BattleDefine.SHADER_TYPE shaderType,
		string[] chara_ids,
		bool bodyEnable,
		float bodySize,
		float shadowSize,
		float gameTimeScale,
		Action<BattleCharacterBase> OnDeadEndEvent
	)
	{
		// Bullets get no buff, a fresh dummy input, no skin or voice, and zero damage-body size
		// and height. Weight is 0, adhesion 1 and damageMoveWeight 1, and the body flag is taken
		// as given rather than derived from bodySize.
		SetAll(
			type,
			region,
			unitId,
			name,
			level,
			status,
			null,//buff
			new BattleInputDummy(),
			animPrefab,
			null,//skin_name
			shaderType,
			chara_ids,
			null,//voice_path
			0f,//damageBodySize
			0f,//damageBodyHeight
			bodyEnable,
			bodySize,
			0f,//bodyWeight
			1f,//bodyAdhesion
			shadowSize,
			1f,//damageMoveWeight
			gameTimeScale,
			OnDeadEndEvent
		);
	}
	
	/// <summary>ギミック用に設定</summary>
	public void SetGimmick(
		BattleCharacterBase.CHARACTER_TYPE type,
		BattleDefine.REGION region,
		ushort unitId,
		string name,
		int level,
		BattleStatus status,
		BattleBuff buff,
		IBattleInput input,
		GameObject animPrefab,
		string skin_name,
		BattleDefine.SHADER_TYPE shaderType,
		string[] chara_ids,
		string voice_path,
		float damageBodySize,
		float damageBodyHeight,
		float bodySize,
		float bodyWeight,
		float bodyAdhesion,
		float shadowSize,
		float damageMoveWeight,
		float gameTimeScale,
		Action<BattleCharacterBase> OnDeadEndEvent
	)
	{
		// Gimmicks take shader and time scale from the caller as SetAll does, but derive
		// bodyEnable from bodySize > 0 as Set does.
		SetAll(
			type,
			region,
			unitId,
			name,
			level,
			status,
			buff,
			input,
			animPrefab,
			skin_name,
			shaderType,
			chara_ids,
			voice_path,
			damageBodySize,
			damageBodyHeight,
			bodySize > 0,
			bodySize,
			bodyWeight,
			bodyAdhesion,
			shadowSize,
			damageMoveWeight,
			gameTimeScale,
			OnDeadEndEvent
		);
	}
}
