using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 遅延時間進行中の攻撃情報を保存するクラス　説明:
/// ＊初期　recoder=new BattleDelayAttackEntry();
/// ＊HitEntry(x)　あたり判定　HitBullet(CharacterBase)->Enterで呼ばれる
/// ＊DelayEntry.Update　毎フレームで呼ばれる　→FixedUpdate
/// </summary>
public class BattleDelayAttackEntry {

	/// <summary>
	/// One entry per target: hits due = floor(m_DelayTimeCount / m_DelayTime), capped at
	/// m_HitCount, so m_DelayTime must be positive. E.g. delay 0.5 with the count going from 0.4 to
	/// 0.9 gives old 0 and new 1, so one hit lands this frame.
	/// </summary>
	public class HitData {

		/// <summary>
		/// ターゲット
		/// </summary>
		public BattleCharacterBase m_Target;

		/// <summary>
		/// ダメージ引数
		/// </summary>
		public BattleCharacterBase.DamageArg m_DamageArg;

		/// <summary>
		/// ヒット回数
		/// </summary>
		public int m_HitCount;

		/// <summary>
		/// ヒットディレイ時間
		/// </summary>
		public float m_DelayTime;

		/// <summary>
		/// ヒットディレイ時間カウント
		/// </summary>
		public float m_DelayTimeCount;
	}

	/// <summary>
	/// 攻撃情報リスト
	/// </summary>
	private List<HitData> m_HitDatas;

	/// <summary>
	/// 親クラス
	/// </summary>
	private BattleAttackCollider m_Parent;

	/// <summary>
	/// Leaves the list null, so Init must run before HitEntry or Update.
	/// </summary>
	public BattleDelayAttackEntry() {
	}

	/// <summary>
	/// 現在のダメージ計算
	/// </summary>
	/// <returns>ダメージの値</returns>
	/// <param name="hitNum">攻撃に参加できる人数</param>
	/// <param name="currentNum">現在の回数</param>
	public static float GetDamageRate(int hitNum, int currentNum) {
		//先頭は2倍
		return ( ( currentNum == 0 ) ? 2.0f : 1.0f ) / ( hitNum + 2 );
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init( BattleAttackCollider parent ) {
		//初期化
		//エントリーリスト生成	
		m_HitDatas = new List<HitData>();
		// Gets OnDamage once for every hit applied, so it must not be null when Update runs.
		m_Parent = parent;
	}

	/// <summary>
	/// ヒットエントリーする
	/// </summary>
	/// <param name="hitData">Hit data.</param>
	public void HitEntry(HitData hitData) {
		//リストに追加
		m_HitDatas.Add(hitData);
	}

	/// <summary>
	/// 毎フレーム呼び出される
	/// </summary>
	public void Update( float deltTime ) {

		//リストあったら
		for (int i = 0; i < m_HitDatas.Count; ) {

			//経過ヒット数
			int rOldHitCount = (int)( m_HitDatas[i].m_DelayTimeCount / m_HitDatas[i].m_DelayTime );

			//ディレイタイム加算
			m_HitDatas[i].m_DelayTimeCount += deltTime;

			//ヒットする数
			int rHitCount = (int)(m_HitDatas[i].m_DelayTimeCount / m_HitDatas[i].m_DelayTime);

			//数が大きすぎるやつはヒットする数を切る
			rHitCount = Mathf.Min(rHitCount, m_HitDatas[i].m_HitCount);
				
			//ディレイタイム判定
			for (; rHitCount > rOldHitCount; rOldHitCount++) {

				//ダメージ計算
				m_HitDatas[i].m_DamageArg.DamageRate = GetDamageRate( m_HitDatas[i].m_HitCount, rOldHitCount + 1 );
				// The shared DamageArg is changed in place before each hit: its rate is set from
				// m_HitCount, e.g. 3 hits gives 1/5 = 0.2 each, and camera vibration is turned
				// off.
				m_HitDatas[i].m_DamageArg.IsCameraVib = false;
				//多段ヒットさせるのでダメージ処理は1回すればよしなにやってくれる
				BattleDamageUtili.DamageResult rResult=m_HitDatas[i].m_Target.Damage(m_HitDatas[i].m_DamageArg);
				//ダメージ結果通知
				m_Parent.OnDamage(m_HitDatas[i].m_Target,rResult);
			}

			//消すべき時
			if (rHitCount >= m_HitDatas[i].m_HitCount) {
				//消す
				m_HitDatas.Remove(m_HitDatas[i]);
			} else {
				// Advance only when nothing was removed, because Remove shifts the next entry into
				// index i.
				i++;//NEXT
			}
		}
	}
}
