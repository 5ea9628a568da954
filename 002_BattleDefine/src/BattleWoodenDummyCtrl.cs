/*
 * Keeps a character alive through super-skill hits while wooden dummy buffs remain, restoring HP
 * and using up one dummy per saved hit. Init records the starting dummy count and rewrites two
 * slots of matching damage chains. Damage records HP before a hit, CheckAndSetOnDead marks that a
 * dummy is left, and CheckConditionOnDead consumes that mark, restoring HP and removing one dummy.
 */
using BattleDefine;
using UnityEngine;
using GuardProperty;

/// <summary>
/// 身代わり人形を制御するクラス
/// </summary>
public class BattleWoodenDummyCtrl{
	/// <summary>
	/// Indexes into each chain's condition and motion arrays, so both arrays need at least 8
	/// entries.
	/// </summary>
	const int CHAIN_INDEX_TAP = 6;
	const int CHAIN_INDEX_ON_DEAD = 7;

	/// <summary>ダメージ受けた前HP量</summary>
	private GuardFloat m_PreHp = new GuardFloat(0);
	/// <summary>死の演出をやるかどうかフラグを保持しておく </summary>
	private GuardBool m_ApparentDeathFlg = new GuardBool(false);
	/// <summary>初期化時の人形の数</summary>
	private GuardFloat m_WoodenDummyTimesBackup = new GuardFloat(0);


	public BattleWoodenDummyCtrl()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親</param>
	public void Init( BattlePlayer parent )
	{
		// The starting count is the WOODEN_DUMMY parameter sum, the level ChargeMax later refills
		// to.
		BattleBuff buff = parent.Buff;
		BattleChain battleChain = parent.BattleMaster.m_BattleChain;

		// 初期状態の人形の数を控えておく(死ぬまで復活させる時用)
		m_WoodenDummyTimesBackup.Value = buff.GetBuffParamSum( BattleDefine.BUFF_ID.WOODEN_DUMMY);

		// 人形による死が無効化されるように一部チェインを書き換え
		for( int i = 0; i < battleChain.AllDatas.Count; ++i )
		{
			BattleChainData chainData = battleChain.AllDatas[ i ];

			// Only damage-motion chains that react to super skills, on the ground or in the air,
			// are rewritten.
			if( !IsWoodenDummyEnable( chainData ) )
			{
				continue;
			}

			// チェインの条件を変更
			BattleDefine.CONDITION[] conditions = chainData.NextConditionTypes;
			BattleDefine.CHARA_MODE[] motions = chainData.NextMotionIds;
			
			// タップで演出キャンセル
			conditions[ CHAIN_INDEX_TAP ] = BattleDefine.CONDITION.ON_STICK_TAP_WHEN_CAN_WOODEN_DUMMY;
			motions   [ CHAIN_INDEX_TAP ] = BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP_BEFORE;
			
			// HP 0で死亡時の再チェック
			conditions[ CHAIN_INDEX_ON_DEAD ] = BattleDefine.CONDITION.ON_DEAD_WHEN_CAN_WOODEN_DUMMY;
			motions   [ CHAIN_INDEX_ON_DEAD ] = BattleDefine.CHARA_MODE.SKILL_RECOVERY_SPEED_UP_BEFORE;
		}
	}

	/// <summary>
	/// Refills the dummy count to the Init value: a backup of 3 with 1 left attaches 2 more, and at
	/// or above the backup nothing is added.
	/// </summary>
	public void ChargeMax( BattleBuff buff )
	{
		// 減ってたら補充する
		if( m_WoodenDummyTimesBackup > buff.GetBuffParamSum( BattleDefine.BUFF_ID.WOODEN_DUMMY ) )
		{
			// 減っていた値の差分を調べる。
			float charge = m_WoodenDummyTimesBackup - buff.GetBuffParamSum( BattleDefine.BUFF_ID.WOODEN_DUMMY);

			// 差分を補充する
			buff.AttachBuffFromID( BattleDefine.BUFF_ID.WOODEN_DUMMY, charge, -1 );
		}
	}

	/// <summary>
	/// 身代わり人形での無効化の時に色々処理するとこ
	/// </summary>
	/// <param name="parent"></param>
	public void WoodenDummyProcess( BattleCharacterBase parent )
	{
		// 人形が減らなくなるように数字戻す
		parent.Hp = m_PreHp;

		// 人形の数を減らす
		parent.Buff.SubBuffParam(BattleDefine.BUFF_ID.WOODEN_DUMMY);
	}

	/// <summary>
	/// 通常攻撃の移動後に呼ぶと良い。身代わり人形が動かせれば、演出に移行しキャラを倒れないようにする
	/// 
	/// 親側が通常攻撃による移動後に死亡確認をする際、
	/// 演出を見せられる可能性はないか確認する。
	/// trueだったらそのまま待てば演出に入れる
	/// </summary>
	public bool CheckConditionOnDead( BattleCharacterBase parent )
	{
		// 死の演出が有効なら
		if( m_ApparentDeathFlg )
		{
			// 人形が死にそうだから倒れさせないためのフラグ
			m_ApparentDeathFlg.Value = false;
			
			// 身代わり人形有効時の処理
			WoodenDummyProcess( parent );

			// True means HP was restored and one dummy used, so the caller must not treat the
			// character as dead.
			return true;
		}
		else{
			return false;
		}
	}

	public void Damage( BattleCharacterBase parent )
	{
		// Must run before the damage is applied, since WoodenDummyProcess restores this value.
		m_PreHp.Value = parent.Hp;
	}



	/// <summary>
	/// 人形にまだ処理できる程の数があるかを確認する
	/// 残ってたら死亡時の演出に移行できるようにする
	/// </summary>
	/// <returns>身代わり人形が残っていればtrue</returns>
	public bool CheckAndSetOnDead( BattleBuff buff )
	{
		// 死ぬ可能性があるなら
		if( buff.IsBuff( BattleDefine.BUFF_ID.WOODEN_DUMMY ) )
		{
			// 人形がまだ守ってくれるフラグを立てる
			m_ApparentDeathFlg.Value = true;
			// The flag stays set until CheckConditionOnDead consumes it.
			return true;
		}
		else
		{
			return false;
		}
	}


	/// <summary>
	/// 人形の結界が使える、チェインに変更対象があるかを確認
	/// </summary>
	/// <param name="data">生命反応のないチェインデータ</param>
	static private bool IsWoodenDummyEnable( BattleChainData data )
	{
		BattleDefine.CHARA_MODE mode = (BattleDefine.CHARA_MODE)data.Id;
		// ダメージ用のモーションであり
		return mode.IsDamage() &&
		// 必殺スキルの条件チェインかつ
		( data.Contains( BattleDefine.CONDITION.ON_SUPER_SKILL                         ) || 
		// ジャンプ中の必殺スキルによるダメージの条件チェインであるならtrue
		  data.Contains( BattleDefine.CONDITION.ON_SUPER_SKILL_IN_AIR_DAMAGE ) );
	}
}
