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
			ServerAnswer.Setup();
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

			// the server's sync answer: the bought package (product 7, the half-month boost) is recorded, and no other
			HalfMonthBoostProxy.m_Insert.Reset();
			ServerAnswer.Send(sync.GetComponent<APIProxy>(), """{"gold_coin":{"gold_coin_before":10,"gold_coin_after":40},"item_got":[]}""");
			Assert.True(granted);
			Assert.NotNull(GameObject.Find("HalfMonthBoostInsertCallPrefab"));
			foreach (string other in new[] { "MonthLimitProduct", "OnceLimitProduct", "Mitama", "OnceGoldLimit", "StartPackage" })
				Assert.Null(GameObject.Find(other + "InsertCallPrefab"));
			Object.Destroy(GameObject.Find("HalfMonthBoostInsertCallPrefab"));
			Object.Destroy(purchaser.gameObject);
		}
	}
}
