using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	[Collection("Unity frame loop")]
	public class BattleCharacterListExtensionTests
	{
		[Fact]
		public void AliveCountLeavesOutMembersWithNoHpLeft()
		{
			var enemies = new List<BattleEnemy>();
			foreach (float hp in new[] { 100f, 0f, -5f, 0.5f })
			{
				BattleEnemy enemy = new GameObject("Enemy").AddComponent<BattleEnemy>();
				enemy.Hp = hp;
				enemies.Add(enemy);
			}

			Assert.Equal(2, enemies.AliveCount());
		}
	}
}
