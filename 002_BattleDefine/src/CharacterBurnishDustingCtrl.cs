/// <summary>
/// 図鑑キャラ強化演出：ほこり払いの画面 (ほこりと「タップ」の案内).
/// 開閉はBaseUIのOpenRq/CloseRqで行う. 閉じた後は呼び出し元が非表示にするので、Initで表示に戻す.
/// </summary>
public class CharacterBurnishDustingCtrl : BaseUI
{
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		gameObject.SetActive(true);
	}
}
