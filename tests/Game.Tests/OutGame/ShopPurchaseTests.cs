using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopPurchaseTests
	{
		[Fact]
		public void PackageAnsweredUnpaidByTheStoreGrantsNothing()
		{
			Purchaser purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
			bool granted = false;
			purchaser.OnBtnPurchaseClicked(7, coin => granted = true);
			Engine.RunFrames(10);
			Assert.False(granted);
		}
	}
}
