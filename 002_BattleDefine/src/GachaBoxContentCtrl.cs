/*
 * Fills one prize row of a box gacha: the reward's icon, its name, a remaining-count label, and
 * how many are left. SetContent branches on the reward type to look up master data, or a localized
 * currency name, and to choose an icon category, rarity, element and quantity. It then borrows an
 * icon from the shared pool once and re-initializes that icon on later calls. ReleaseIcon returns
 * the icon to the pool and clears the reference; OnDestroy calls it, so the icon goes back even if
 * the row is destroyed without an explicit release.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャBOXの景品を表示するコントローラー
/// </summary>
public class GachaBoxContentCtrl : MonoBehaviour
{
	/// <summary>
	/// アイコンセット
	/// </summary>
	[SerializeField, Header("アイコンの親オブジェクト")]
	private Transform m_IconParent = null;
	/// <summary>
	/// アイテム名
	/// </summary>
	[SerializeField, Header("アイテム名")]
	private Text m_ItemText = null;
	/// <summary>
	/// 残りテキスト
	/// </summary>
	[SerializeField, Header("残り")]
	private Text m_LimitItemText = null;
	/// <summary>
	/// 個数テキスト
	/// </summary>
	[SerializeField, Header("個数")]
	private Text m_RemainText = null;

	/// <summary>
	/// アイテムアイコンコントローラー
	/// </summary>
	private cItemIconController m_Icon = null;

	/// <summary>
	/// ログ
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// コンテンツの設置
	/// </summary>
	/// <param name="gachaBoxItemVO">ガチャBOXの景品情報</param>
	/// <param name="contentLimitString">残り表示テキスト</param>
	/// <param name="remainString">個数表示フォーマット</param>
	/// <param name="exitRemainString">在庫切れ時の個数表示フォーマット</param>
	public void SetContent(GachaBoxItemVO gachaBoxItemVO, string contentLimitString, string remainString, string exitRemainString)
	{
		// initIcon
		// 標準=0, スキル=1, 道具=2, 雑貨=3, ギフト=4, 雑貨(使用可能)=7, コイン=8

		// アイテム情報
		int initIcon = 0;
		// These defaults remain for coin rewards, which have no master record: no id beyond the
		// coin constant, no rarity or element, and a quantity of 1 until it is parsed.
		string itemId = string.Empty;
		RarityType rarityType = RarityType.NON;
		Element elementType = Element.NON;
		CharacterType characterType = CharacterType.UNDEFINED;
		int itemCount = 1;

		// アイテムタイプ
		if (gachaBoxItemVO.reward_type.Equals("chara"))
		{
			// キャラ
			chara_mast_VO charaVO = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(gachaBoxItemVO.m_RewardId);
			// An unknown id logs and returns before any text or icon is set, so the row keeps
			// whatever it showed before.
			if (charaVO == null)
			{
				m_BaseDebug.LogErrorFormat("Boxガチャの中にあるキャラが見つかりません id:{0} include:{1} remain:{2}", gachaBoxItemVO.m_RewardId, gachaBoxItemVO.include_cnt, gachaBoxItemVO.remain_cnt);
				return;
			}
			itemId = charaVO.chara_id;
			// Master values are cast through int into the icon's enum types.
			rarityType = (RarityType)(int)charaVO.rarity;
			elementType = (Element)(int)charaVO.element_type;
			characterType = chara_sort_mast_Proxy.GetMainTypeFromCharaType(charaVO.chara_type);
			m_ItemText.text = charaVO.chara_name;
		}
		else if (gachaBoxItemVO.reward_type.Equals("accessory"))
		{
			// 刀装
			accessory_mast_VO accessoryVO = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(gachaBoxItemVO.m_RewardId);
			if (accessoryVO == null)
			{
				m_BaseDebug.LogErrorFormat("Boxガチャの中にある刀装品が見つかりません id:{0} include:{1} remain:{2}", gachaBoxItemVO.m_RewardId, gachaBoxItemVO.include_cnt, gachaBoxItemVO.remain_cnt);
				return;
			}
			itemId = accessoryVO.accessory_id;
			rarityType = (RarityType)(int)accessoryVO.rarity;
			elementType = (Element)(int)accessoryVO.element_type;
			// Accessory type "skl" selects icon category 1; every other accessory type selects 2.
			if (accessoryVO.accessory_type.Equals("skl"))
			{
				// スキル
				initIcon = 1;
			}
			else
			{
				// 道具
				initIcon = 2;
			}
			m_ItemText.text = accessoryVO.accessory_name;
		}
		else if (gachaBoxItemVO.reward_type.Equals("item"))
		{
			// アイテム
			item_mast_VO itemVO = item_mast_Proxy.GetItemMasterFromID(gachaBoxItemVO.m_RewardId);
			if (itemVO == null)
			{
				m_BaseDebug.LogErrorFormat("レスポンスVOの中にあるアイテムが見つかりません id:{0} include:{1} remain:{2}", gachaBoxItemVO.m_RewardId, gachaBoxItemVO.include_cnt, gachaBoxItemVO.remain_cnt);
				return;
			}
			itemId = itemVO.item_id;
			rarityType = (RarityType)(int)itemVO.rarity;
			elementType = (Element)(int)itemVO.element_type;

			// Material items use category 7 when their icon type is the consumable one, otherwise
			// 3. Type "gft" uses 4, and any other type falls back to 7.
			if (itemVO.item_type.Equals("mat"))
			{
				if (itemVO.icon_type == OutGameConst.item_icon_consume)
				{
					initIcon = 7;
				}
				else
				{
					// 雑貨
					initIcon = 3;
				}
			}
			else if (itemVO.item_type.Equals("gft"))
			{
				// ギフト
				initIcon = 4;
			}
			else
			{
				// デフォルトは雑貨(使用可能)
				initIcon = 7;
			}
			m_ItemText.text = itemVO.name;

			// 個数を取得
			itemCount = int.Parse(gachaBoxItemVO.item_info.Split(':')[2]);
		}
		else if (gachaBoxItemVO.reward_type.Equals(OutGameConst.copper_coin))
		{
			// 銅貨
			itemId = OutGameConst.copper_coin;
			// The display name comes from localized text by key, since coins have no master
			// record.
			m_ItemText.text = text_mast_Proxy.Get_string("CURRENCY_COPPER_NAME");
			// The quantity is the second colon-separated field of item_info, so "x:500" gives 500.
			// int.Parse throws if that field is not an integer.
			itemCount = int.Parse(gachaBoxItemVO.item_info.Split(':')[1]);
			initIcon = 8;
		}
		else if (gachaBoxItemVO.reward_type.Equals(OutGameConst.silver_coin))
		{
			// 銀貨
			itemId = OutGameConst.silver_coin;
			m_ItemText.text = text_mast_Proxy.Get_string("CURRENCY_SILVER_NAME");
			itemCount = int.Parse(gachaBoxItemVO.item_info.Split(':')[1]);
			initIcon = 8;
		}
		else if (gachaBoxItemVO.reward_type.Equals(OutGameConst.gold_coin))
		{
			// 金貨
			itemId = OutGameConst.gold_coin;
			m_ItemText.text = text_mast_Proxy.Get_string("CURRENCY_GOLD_NAME");
			itemCount = int.Parse(gachaBoxItemVO.item_info.Split(':')[1]);
			initIcon = 8;
		}
		else
		{
			// それ以外はNG
			m_BaseDebug.LogErrorFormat("Box報酬の種類が異常です type:{0}, id:{1}", gachaBoxItemVO.reward_type, gachaBoxItemVO.m_RewardId);
			return;
		}

		// アイコンに反映
		if (m_Icon == null)
		{
			// The icon is requested from the pool only on the first call; later calls reuse it
			// under the same parent.
			m_Icon = SA.m_ItemIconPoolCtrl.Request(m_IconParent);
		}
		m_Icon.Initialize(initIcon, itemId, null, rarityType, elementType, characterType, CharacterStatusType.None, string.Empty, "normal", false);

		// 個数表示
		if (itemCount > 1)
		{
			// A quantity of 1 shows no count on the icon.
			m_Icon.SetItemCount(itemCount);
		}

		//テキスト作成
		m_LimitItemText.text = contentLimitString;

		// The format string receives the remaining count as {0} and the total as {1}. A remaining
		// count of zero or less uses the sold-out format, so with "{0}/{1}", 2 left of 5 reads
		// "2/5".
		m_RemainText.text =string.Format(gachaBoxItemVO.remain_cnt <= 0 ? exitRemainString : remainString, gachaBoxItemVO.remain_cnt, gachaBoxItemVO.include_cnt);
	}

	/// <summary>
	/// アイコン破棄
	/// </summary>
	public void ReleaseIcon()
	{
		// アイテムアイコンを返却
		if (m_Icon != null)
		{
			// アイテムアイコンのスケールが変更されているため、元に戻しておく
			m_Icon.transform.SetLocalScale(1f, 1f, 1f);

			// When the pool is already gone, the icon is not returned, but the reference below is
			// still cleared.
			if (SA.m_ItemIconPoolCtrl != null)
			{
				SA.m_ItemIconPoolCtrl.Return(m_Icon);
			}
		}
		// Clearing the reference makes a second release do nothing and makes the next SetContent
		// request a fresh icon.
		m_Icon = null;
	}

	/// <summary>
	/// 破棄時処理
	/// </summary>
	void OnDestroy()
	{
		ReleaseIcon();
	}
}
