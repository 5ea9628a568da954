using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 動的にガチャ情報生成するクラスの継承元
/// </summary>
/// <remarks>
/// 継承先は、抽出確率やPickUp情報などを動的生成
/// プレハブに張り付ける形で利用
/// </remarks>
public class BaseGachaInfoContent : MonoBehaviour
{
	/// <summary>
	/// 最高レベルの注意書きテキスト
	/// </summary>
	[SerializeField, Header("注意書きのテキスト")]
	private Text m_LvMaxNoteText = null;

	/// <summary>
	/// 通貨のProductId
	/// </summary>
	private string m_ProductId = string.Empty;

	/// <summary>
	/// ProductIdを取得
	/// </summary>
	public string ProductId { get { return m_ProductId; } }

	/// <summary>
	/// 読み込みが終了しているか
	/// </summary>
	protected bool m_IsLoadCompleted = false;

	/// <summary>
	/// ロード済みフラグを取得
	/// </summary>
	public bool IsLoadCompleted { get { return m_IsLoadCompleted; } }

	/// <summary>
	/// 最高レベルの注意書きテキストを設定
	/// </summary>
	/// <param name="lvMaxNote">注意書きテキスト</param>
	public void SetLvMaxNote(string lvMaxNote)
	{
		// Throws if the note text is not assigned in the prefab.
		m_LvMaxNoteText.text = lvMaxNote;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	/// <param name="productId">通貨Id（ProductId）</param>
	public virtual void Init(string productId)
	{
		// Clears the loaded flag on every Init, so a reused content reports unloaded until the
		// subclass sets the flag again.
		m_ProductId = productId;
		m_IsLoadCompleted = false;
	}

	/// <summary>
	/// パラメータリセット
	/// </summary>
	public virtual void ResetParam()
	{
	}

	/// <summary>
	/// GC対象の解放
	/// </summary>
	public virtual void AllSpriteRelease()
	{
	}
}
