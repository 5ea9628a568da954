using UnityEngine;

/// <summary>
/// Implementers must supply OnUpdateItemKorea as well as both IInfiniteScrollSetup members.
/// </summary>
public interface IInfiniteScrollKoreaSetup : IInfiniteScrollSetup
{
	void OnUpdateItemKorea(int itemCount, GameObject obj);
}


public interface IInfiniteScrollSetup
{
	/// <summary>
	/// インスタンス生成終了後に呼ばれる関数.
	/// 全アイテムのインスタンスを生成した直後に呼び出される
	/// </summary>
	void OnPostSetupItems();

	/// <summary>
	/// アイテムインスタンス生成時に呼ばれる関数.
	/// </summary>
	/// <param name="itemCount">要素数.</param>
	/// <param name="obj">オブジェクト.</param>
	void OnUpdateItem(int itemCount, GameObject obj);
}
