using UnityEngine;

/// <summary>
/// 連戦部屋の章の進行中のボタンコントローラー
/// </summary>
public class ContinualBattleRoomChapterContentDebugCtrl : MonoBehaviour
{
	/// <summary>
	/// チャプター名 テキスト
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Text m_Text;

	/// <summary>
	/// チャプター進行ボタン時の処理
	/// </summary>
	private System.Action<string> m_CallbackContent;

	/// <summary>
	/// チャプターID
	/// </summary>
	private string m_ChapterId;

	/// <summary>
	/// 章情報を代入　　表示をする
	/// </summary>
	/// <param name="mast"></param>
	/// <param name="callbackContent"></param>
	public void Init( battle_chapter_mast_VO mast, System.Action<string> callbackContent )
	{
		m_ChapterId = mast.chapter_id;
		// The label shows the chapter id on the first line and the chapter number on the second.
		m_Text.text = mast.chapter_id + "\n" + mast.chapter_no;
		m_CallbackContent = callbackContent;
	}

	//	チャプタークリックアクション
	public void OnClickContent()
	{
		// Clicking before Init, when no callback has been given, does nothing.
		if( m_CallbackContent == null ){ return; }
		m_CallbackContent.Invoke( m_ChapterId );
	}
}
