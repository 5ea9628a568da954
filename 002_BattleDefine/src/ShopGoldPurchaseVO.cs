/*
 * Builds a gold balance from a server response dictionary, reading only the first entry of its
 * balances list into id, name, description and the free, paid and total amounts.
 */
using System.Collections.Generic;

/// <summary>
/// ゴールド購入VO
/// </summary>
public class ShopGoldPurchaseVO
{
  public ShopGoldPurchaseVO(Dictionary<string,object> dict) {
    List<Dictionary<string,object>> balancesDict = DictionaryUtil.GetListDictionary(dict, "balances");

    // Requires at least one entry in balances, and any later entries are ignored.
    id = DictionaryUtil.GetInt(balancesDict[0], "id");
    name = DictionaryUtil.GetString(balancesDict[0], "name");
    description = DictionaryUtil.GetString(balancesDict[0], "description");
    free = DictionaryUtil.GetInt(balancesDict[0], "free");
    paid = DictionaryUtil.GetInt(balancesDict[0], "paid");
    total = DictionaryUtil.GetInt(balancesDict[0], "total");
  }

  // ID
  public int id { get; set; }
  // 名前
  public string name { get; set; }
  // 詳細説明
  public string description { get; set; }
  // 無償ゴールド
  public int free { get; set; }
  // 有償ゴールド
  public int paid { get; set; }
  // 合計
  public int total { get; set; }
}
