using UnityEngine;
using UnityEngine.UI;

public class CharaIconSimpleCtrl : MonoBehaviour 
{
	[SerializeField]
	public UnityEngine.UI.Image m_Image;

	/// <summary>
	/// 初期化済みかどうか
	/// </summary>
	private bool m_IsLoadCompleted = false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Make(string charaID)
	{
        // A null id returns before the flag is cleared, so an icon that finished an earlier load
        // still reports completed.
        if(charaID == null)
		{
			return;
		}
		m_IsLoadCompleted = false;
        // The flag is cleared before the request so callers polling IsLoadCompleted wait for this
        // load rather than a previous one.
        ResourceUtil.LoadCharaIconSprite(charaID, LoadCompleteCallback, true);
	}

	/// <summary>
	/// 読み込み完了
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	public void LoadCompleteCallback(Sprite sprite)
	{
		//アイコンセット
		m_Image.sprite = sprite;

		//読み込み完了状態
		m_IsLoadCompleted = true;
	}

	/// <summary>
	/// 初期化が完了してるか
	/// </summary>
	/// <returns><c>true</c> if this instance is load completed; otherwise, <c>false</c>.</returns>
	public bool IsLoadCompleted()
	{
		return m_IsLoadCompleted;
	}
}
