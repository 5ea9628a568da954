using System;
using UnityEngine;

/// <summary>
/// 限定パッケージのストア購入.
/// 商品番号で購入を頼み、支払いが済んだ時だけ金貨の数を渡してコールバックを呼ぶ.
/// ストアにつながらないこの環境では支払いは済まないので、購入は常に未払いで終わりコールバックは呼ばれない.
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
		// 未払い: 付与もボタンのロックもしない
		m_BaseDebug.LogWarningFormat("購入は完了しませんでした (未払い) product:{0}", a_ProductIndex);
	}
}
