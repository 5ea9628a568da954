using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests.OutGame
{
	[Collection("Unity frame loop")]
	public class ShopPurchaseTests
	{
		[Fact]
		public void PackageAnsweredUnpaidByTheStoreGrantsNothingAndAPaidOneIsSynced()
		{
			Purchaser purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
			bool granted = false;
			purchaser.OnBtnPurchaseClicked(7, coin => granted = true);
			Engine.RunFrames(10);
			// unpaid: no purchase sync with the game's server, no coins
			Assert.Null(GameObject.Find("PurchaseSyncAPIProxy"));
			Assert.False(granted);

			// paid (the test's own store answer): the purchase is synced
			SakashoPayment.Paid = true;
			try
			{
				purchaser.OnBtnPurchaseClicked(7, coin => granted = true);
				Engine.RunFrames(10);
			}
			finally
			{
				SakashoPayment.Paid = false;
			}
			GameObject sync = GameObject.Find("PurchaseSyncAPIProxy");
			Assert.NotNull(sync);
			Object.Destroy(sync);
			Object.Destroy(purchaser.gameObject);
		}
	}
}
