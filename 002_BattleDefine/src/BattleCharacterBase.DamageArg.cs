using UnityEngine;

public partial class BattleCharacterBase
{
	/// <summary>
	/// ダメージ処理 (Damage / DamageModeChange) に渡す引数
	/// </summary>
	public class DamageArg
	{
		/// <summary> 攻撃したキャラ (スリップダメージは null) </summary>
		public BattleCharacterBase Attacker { get; private set; }
		/// <summary> 攻撃の大元のキャラ </summary>
		public BattleCharacterBase RootAttacker { get; private set; }
		public BattleAttackData AttackData { get; private set; }
		public BattleSkill Skill { get; private set; }
		/// <summary> 当たった位置 </summary>
		public Vector3 HitPos { get; private set; }
		/// <summary> ダメージ結果 (null の時は Damage で計算して入れる) </summary>
		public BattleDamageUtili.DamageResult DamageRes { get; set; }
		/// <summary> ダメージの倍率 (多段ヒットで分ける) </summary>
		public float DamageRate { get; set; }
		/// <summary> カメラを揺らすか (多段ヒットの2回目以降は揺らさない) </summary>
		public bool IsCameraVib { get; set; }

		/// <param name="knockRate">ダメージの倍率 (DamageRate)</param>
		/// <param name="slipDamage">カメラを揺らすか (IsCameraVib)</param>
		public DamageArg(BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill battleSkill, Vector3 hitPoint, BattleDamageUtili.DamageResult res, float knockRate, bool slipDamage)
		{
			Attacker = attacker;
			RootAttacker = attacker != null ? attacker.RootParent : null;
			AttackData = attackData;
			Skill = battleSkill;
			HitPos = hitPoint;
			DamageRes = res;
			DamageRate = knockRate;
			IsCameraVib = slipDamage;
		}

		/// <summary>
		/// 協力プレイで受け取ったダメージ (結果は送り元で計算済み)
		/// </summary>
		public DamageArg(BattleCharacterBase rootAttacker, BattleCharacterBase attacker, BattleAttackData attackData, BattleSkill battleSkill, Vector3 hitPoint, BattleDamageUtili.DamageResult res)
			: this(attacker, attackData, battleSkill, hitPoint, res, 1.0f, true)
		{
			RootAttacker = rootAttacker;
		}
	}
}
