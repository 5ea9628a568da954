/*
 * Checks that element buff ids add the element to a base of 1200 or 1250, that 1250 plus WATER
 * counts as a hit-effect buff, and that FIRE_DEF_ADDUP has no element.
 */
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
	}
}
