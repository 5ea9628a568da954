using BattleDefine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleDefineTests
	{
		[Fact]
		public void ElementAttackBuffsCarryTheirElementAsOffset()
		{
			Assert.Equal(ATTACK_ELEMENT.FIRE, ((BUFF_ID)(1200 + (int)ATTACK_ELEMENT.FIRE)).GetElement());
			Assert.Equal(ATTACK_ELEMENT.WATER, ((BUFF_ID)(1250 + (int)ATTACK_ELEMENT.WATER)).GetElement());
			Assert.True(((BUFF_ID)(1250 + (int)ATTACK_ELEMENT.WATER)).IsHitEffectBuff());
			Assert.Equal(ATTACK_ELEMENT.NON, BUFF_ID.FIRE_DEF_ADDUP.GetElement());
			Assert.Equal("fire", ATTACK_ELEMENT.FIRE.ToAttackElementString());
		}

		[Fact]
		public void StatusBuffsLieInsideTheStatusRange()
		{
			foreach (BUFF_ID id in new[] { BUFF_ID.CHARACTER_HP_ADDUP, BUFF_ID.TECH_RATEUP, BUFF_ID.WIND_DEF_ADDUP })
			{
				Assert.True(BUFF_ID.STATUS_BEGIN < id && id <= BUFF_ID.STATUS_END);
			}
			Assert.False(BUFF_ID.STATUS_BEGIN < BUFF_ID.GUARD && BUFF_ID.GUARD <= BUFF_ID.STATUS_END);
			Assert.True(BUFF_ID.SPD_RATEUP.IsSpdBuff());
		}

		[Fact]
		public void FatalConditionsMapToEnemyRanksInOrder()
		{
			Assert.Equal(ENEMY_RANK.COMMON, (ENEMY_RANK)(CONDITION.HOSHITUKI_FATAL_COMMON - CONDITION.HOSHITUKI_FATAL_COMMON));
			Assert.Equal(ENEMY_RANK.BOSS, (ENEMY_RANK)(CONDITION.HOSHITUKI_FATAL_BOSS - CONDITION.HOSHITUKI_FATAL_COMMON));
			Assert.Equal(ENEMY_RANK.NAMED_BOSS, (ENEMY_RANK)(CONDITION.HOSHITUKI_FATAL_NAMED - CONDITION.HOSHITUKI_FATAL_COMMON));
		}
	}
}
