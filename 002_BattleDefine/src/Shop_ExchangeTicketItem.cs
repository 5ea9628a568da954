/*
 * Fills one surprise-ticket row. Create looks up the item master for the id, shows its name and
 * the ticket master's group name, then requests the icon sprite through a callback. isLoadComplete
 * becomes true once that callback runs on a live object, whether or not a sprite arrived.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// サプライズチケット交換リストの項目部分の制御
/// </summary>
public class Shop_ExchangeTicketItem : MonoBehaviour
{
	[SerializeField] private Text      	 m_textName;		//チケットの名前
	[SerializeField] private Text        m_textDescription;	//グループ名
	[SerializeField] private Transform   m_iconPos;
	[SerializeField] private Image       m_imgItem;

	private bool m_isLoadComplete = false;

	BaseDebug m_Debug = new BaseDebug();

	/// <summary>
	/// ロード完了したかどうか
	/// </summary>
	public bool isLoadComplete
	{
		get { return m_isLoadComplete; }
	}

	/// <summary>
	/// 破棄時にアイコンのスプライトを解放
	/// </summary>
	void OnDestroy()
	{
		if(m_imgItem.sprite != null)
		{
			// Releases the loaded icon sprite, if one was set, when the row is destroyed.
			MemUtil.SafeReleaseSprite(m_imgItem);
		}
	}
	
	/// <summary>
	/// 生成
	/// </summary>
	public void Create(string iconId)
	{
		Initialize(iconId);
	}

	/// <summary>
	/// 初期化する
	/// </summary>
	private void Initialize(string iconId)
	{
		m_isLoadComplete = false;
		item_mast_VO item_mast = item_mast_Proxy.GetItemMasterFromID(iconId);
		SetInformation(item_mast);	
	}

	/// <summary>
	/// MasterVOから表示情報を切り替える
	/// </summary>
	private void SetInformation(item_mast_VO mast)
	{
		m_textName.text = mast.name;
		exchange_ticket_mast_VO exchange_ticket_mast = exchange_ticket_mast_Proxy.GetMasterFromID(mast.item_id);	
		//グループ名に切り替える。
		m_textDescription.text = exchange_ticket_mast.group_name;
		//fileのpathからアイコンの表示の切り替え
		SetIcon(mast);
   }

	/// <summary>
	/// アイコンを付ける
	/// </summary>
	private void SetIcon(item_mast_VO mast)
	{
		ResourceUtil.LoadItemIconSpriteWithCheck( mast.item_id , LoadTextureCallBack, string.Empty, true );
	}
	/// <summary>
	/// アイコンをコールバックに設定
	/// </summary>
	private void LoadTextureCallBack(Sprite a_Sprite , string a_ItemID="")
	{
		// Unity's overloaded null check catches a row destroyed before the load finished, so the
		// callback does nothing.
		if (this == null)
		{
			return;
		}

		// This is set before the null-sprite check so that isLoadComplete reports done even when
		// no icon was returned.
		m_isLoadComplete = true;
		if(a_Sprite == null)return;
		//テクスチャ表示
		m_imgItem.sprite = a_Sprite;
	}
}
