/*
 * Fills one row of the gacha history list. Awake caches the format strings from the text master:
 * rarity labels for N/R/SR/UR, soul-stamp text for SR and UR, and the roll-count and many-item
 * formats. SetContentParam takes one prize from the history record and splits its prize_item_info
 * on ':'. It looks up a character, accessory or item by the first field, or uses the prize's own
 * name for any other type. It then writes the date, rarity, item, gacha name and roll count, and
 * places the bonus stamp beside the visible label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ガチャ履歴に一件のデータが入ったスクリプト
/// </summary>
public class GachaHistoryContentCtrl : MonoBehaviour {
	/// <summary>
	/// 日付
	/// </summary>
	[SerializeField, Header("日付")]
	private Text m_Date;

	/// <summary>
	/// レアリティ
	/// </summary>
	[SerializeField, Header("レアリティ")]
	private Text m_Rarity;

	/// <summary>
	/// 取得物
	/// </summary>
	[SerializeField, Header("取得物")]
	private Text m_Item;

	/// <summary>
	/// stampの方
	/// </summary>
	[SerializeField, Header("巫魂スタンプ")]
	private Text m_Stamp;

	/// <summary>
	/// おまけスタンプ
	/// </summary>
	[SerializeField, Header("おまけスタンプ")]
	private Text m_BonusStamp;

	/// <summary>
	/// ガチャ名
	/// </summary>
	[SerializeField, Header("引いたガチャ名")]
	private Text m_GachaName;

	/// <summary>
	/// ガチャの回転数
	/// </summary>
	[SerializeField, Header("ガチャを回した回数")]
	private Text m_RollCount;

	/// <summary>
	/// キーレアリティテキスト
	/// </summary>
	private string m_RarityString = string.Empty;

	/// <summary>
	/// キーレアリティテキスト
	/// </summary>
	private Dictionary<RarityType, string> m_RarityTypeString = new Dictionary<RarityType, string>();

	/// <summary>
	/// 何連目なのか
	/// </summary>
	private string m_RollCountString = string.Empty;

	/// <summary>
	/// 魂変換
	/// </summary>
	private Dictionary<RarityType, string> m_SoulGetString = new Dictionary<RarityType, string>();

	/// <summary>
	/// アイテム取得数
	/// </summary>
	private string m_ManyItemString = string.Empty;

	/// <summary>
	/// デバッグ
	/// </summary>
	private BaseDebug m_BaseDebug = new BaseDebug();

	/// <summary>
	/// あらかじめテキストを取得
	/// </summary>
	private void Awake() {
		// レアリティテキスト
		m_RarityString = text_mast_Proxy.Get_string("GACHA_HISTORY_RARITY");
		// The rarity lookups in SetContentParam require the master rarity to be one of these four
		// keys.
		m_RarityTypeString.Add(RarityType.N, text_mast_Proxy.Get_string("GACHA_HISTORY_RARITY_N"));
		m_RarityTypeString.Add(RarityType.R, text_mast_Proxy.Get_string("GACHA_HISTORY_RARITY_R"));
		m_RarityTypeString.Add(RarityType.SR, text_mast_Proxy.Get_string("GACHA_HISTORY_RARITY_SR"));
		m_RarityTypeString.Add(RarityType.UR, text_mast_Proxy.Get_string("GACHA_HISTORY_RARITY_UR"));

		// 何回目にアイテムが排出されたか
		m_RollCountString = text_mast_Proxy.Get_string("GACHA_HISTORY_ROLL_COUNT");

		// 魂変換テキスト
		m_SoulGetString.Add(RarityType.SR, string.Format(
			text_mast_Proxy.Get_string("GACHA_HISTORY_SOUL_STAMP"),
			text_mast_Proxy.Get_string("CHARA_SR_SOUL")
		));
		// Soul-stamp text exists only for SR and UR, so a character marked as converted to soul
		// must be SR or UR for the stamp lookup.
		m_SoulGetString.Add(RarityType.UR, string.Format(
			text_mast_Proxy.Get_string("GACHA_HISTORY_SOUL_STAMP"),
			text_mast_Proxy.Get_string("CHARA_UR_SOUL")
		));

		// アイテム取得数テキスト
		m_ManyItemString = text_mast_Proxy.Get_string("GACHA_RESULT_MANY_ITEM_NAME");
	}

	/// <summary>
	/// 値をセットする
	/// </summary>
	/// <param name="gachaHistoryVO">ガチャ履歴VO</param>
	/// <param name="prizeIndex">何連目のものを見つめているか</param>
	/// <param name="rollCount">ガチャを回した回数</param>
	public void SetContentParam(GachaHistoryVO gachaHistoryVO, int prizeIndex, string rollCount) {
		// prizeIndex must be a valid index into prize_list.
		GachaHistoryPrizeVO prizeVo = gachaHistoryVO.prize_list[prizeIndex];

		// 日時の取得
		DateTime date = TimeUtil.ConvertUnixtimeToLocalDateTime(gachaHistoryVO.regdt);
		m_Date.text = date.ToString("yy/MM/dd/ HH:mm");

		// レアリティと取得物
		string rarity = string.Empty;
		string item = string.Empty;
		// 設定
		string[] splitStr = prizeVo.prize_item_info.Split(':');
		// 一旦、stampは非表示にする
		m_Stamp.gameObject.SetActive(false);

		// おまけ付きだったらつける
		m_BonusStamp.gameObject.SetActive(prizeVo.IsBonus);


		// ガチャの報酬物により処理を分ける
		switch (splitStr[0]) {
			// 九十九神
		case "H":
			// For "H", field 1 is the character id.
			var charaVo = chara_mast_Proxy.Get_chara_mast_VO_From_chara_id(splitStr[1]);
			if (charaVo == null) {
				 // When the master row is missing, rarity and item stay empty while the date,
				 // gacha name and roll count are still filled.
				 m_BaseDebug.LogErrorFormat("指定のキャラが見つかりません : {0}", splitStr [1]);
			}else{
				rarity = string.Format(m_RarityString, m_RarityTypeString[(RarityType)charaVo.rarity]);
				item = charaVo.chara_name;
				// if文でstamp展開
				m_Stamp.gameObject.SetActive(prizeVo.is_convert_soul);
				// The soul stamp is shown and filled only for prizes converted to soul; otherwise
				// it stays hidden from the reset above.
				if (prizeVo.is_convert_soul) {
					m_Stamp.text = m_SoulGetString[(RarityType)charaVo.rarity];
				}
			}
			break;
			// 装備品
		case "A":
			var accessoryVo = accessory_mast_Proxy.Get_accessory_mast_VO_From_accessory_id(splitStr[1]);
			if(accessoryVo == null) {
				m_BaseDebug.LogErrorFormat("指定のアクセサリーが見つかりません : {0}", splitStr[1]);
			}else{
				rarity = string.Format(m_RarityString, m_RarityTypeString[(RarityType)accessoryVo.rarity]);
				item = accessoryVo.accessory_name;
			}
			break;
			// アイテム
		case "I":
			var itemVo = item_mast_Proxy.GetItemMasterFromID (splitStr [1]);

			if (itemVo == null) {
				m_BaseDebug.LogErrorFormat ("指定のアイテムが見つかりません : {0}", splitStr [1]);
			}else{
				// レアリティの存在確認
				if (itemVo.rarity != 0) {
					// Rarity 0 means the item has no rarity label, so the rarity text stays empty.
					rarity = string.Format (m_RarityString, m_RarityTypeString [(RarityType)itemVo.rarity]);
				}

				// 所得数
				int itemCount = int.Parse (splitStr [2]);
				// Field 2 holds the count. Counts above 1 use the many-item format with name and
				// count, so 3 fills the format with the item name and 3; 1 or less shows the name
				// alone.
				if (itemCount > 1) {
					item = string.Format (m_ManyItemString, itemVo.name, itemCount);
				} else {
					item = itemVo.name;
				}					
			}
			break;
		default:
			// Other prize types carry their count in field 1, not field 2 as items do, and use the
			// prize's own name.
			int count = int.Parse (splitStr [1]);
			if (count > 1) {
				item = string.Format (m_ManyItemString, prizeVo.prize_item_name, count);
			}else{
				item = prizeVo.prize_item_name;
			}
			break;
		}
		m_Rarity.text = rarity;
		m_Item.text = item;
		// テキストの横幅を記録
		m_Item.rectTransform.sizeDelta = new Vector2(m_Item.preferredWidth, m_Item.rectTransform.sizeDelta.y);
		// ガチャの名前
		m_GachaName.text = gachaHistoryVO.gacha_name;
		// 何回目のガチャでこれが出たか
		m_RollCount.text = string.Format(m_RollCountString, rollCount);
		// おまけが付いていない場合、ここで処理が終わる
		if(prizeVo.IsBonus == false) {
			// Without a bonus, the bonus stamp was already hidden above, so no repositioning is
			// needed.
			return;
		}
		// stampが見えていたらstampの上に、見えていなかったらアイテム名の上においときたい。
		if(m_Stamp.gameObject.activeSelf) {
			// With worldPositionStays false, the stamp keeps its local anchored values under the
			// new parent. Only x is reset to 0 afterwards, so it lines up horizontally with the
			// stamp or item label while y stays as set.
			m_BonusStamp.gameObject.transform.SetParent(m_Stamp.gameObject.transform, false);
		}else{
			m_BonusStamp.gameObject.transform.SetParent(m_Item.gameObject.transform, false);
		}
		// 横方向の位置関係だけ調整しておく
		m_BonusStamp.rectTransform.anchoredPosition = new Vector2(0.0f, m_BonusStamp.rectTransform.anchoredPosition.y);
	}
}
