/*
 * Buys a limited package through the in-app purchase call. Only after payment succeeds does it
 * sync with the server, record the package, refresh the header and pass the coin gain to the
 * caller. Control runs through two nested callbacks, so a failed purchase produces nothing except
 * a warning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 限定パッケージのストア購入.
/// 商品番号でストアに購入を頼み、支払いが済んだらサーバーと同期して、そのパッケージの購入記録を残し、付与された金貨の数を渡してコールバックを呼ぶ.
/// </summary>
public class Purchaser : MonoBehaviour
{
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// 購入ボタンが押された
	/// </summary>
	/// <param name="a_ProductIndex">商品番号</param>
	/// <param name="a_OnPurchased">支払いが済んだ時に付与された金貨の数を受け取る</param>
	public void OnBtnPurchaseClicked(int a_ProductIndex, Action<int> a_OnPurchased)
	{
		SakashoAPIProxy.InAppPurchase(a_ProductIndex, (Dictionary<string, object> response) =>
		{
			// The coin gain is read from the sync response, so it can only be computed inside this
			// completion callback.
			PurchaseProxy.Sync(a_ProductIndex.ToString(), () =>
			{
				InsertPackage(a_ProductIndex);
				// ショップのIAP結果と同じく、付与された金貨をヘッダーに出す
				SA.m_HeaderCtrl.UpdateParameter();
				// Coins granted are the after value minus the before value; for example, 1200
				// minus 200 gives 1000.
				a_OnPurchased(SVO.purchase_sync_response.gold_coin_after - SVO.purchase_sync_response.gold_coin_before);
			});
		}, (SakashoError error) =>
		{
			// 未払い: 付与もボタンのロックもしない
			m_BaseDebug.LogWarningFormat("購入は完了しませんでした ({0}) product:{1}", error.ErrorCode, a_ProductIndex);
		});
	}

	/// <summary>
	/// 買ったパッケージの購入記録をサーバーに残す(商品番号はCaltavexShopLimitCtrlのボタンのもの)
	/// </summary>
	private static void InsertPackage(int a_ProductIndex)
	{
		// Only indices 7 to 12 leave a record. Any other index is still bought and synced but
		// records nothing.
		switch (a_ProductIndex)
		{
			case 7:		HalfMonthBoostProxy.Insert_Call(SVO.user_id); break;
			case 8:		MonthLimitProductProxy.Insert_Call(SVO.user_id); break;
			case 9:		OnceLimitProductProxy.Insert_Call(SVO.user_id); break;
			case 10:	MitamaProxy.Insert_Call(SVO.user_id); break;
			case 11:	OnceGoldLimitProxy.Insert_Call(SVO.user_id); break;
			case 12:	StartPackageProxy.Insert_Call(SVO.user_id); break;
		}
	}
}
