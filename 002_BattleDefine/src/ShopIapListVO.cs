/*
 * Parses purchasable products from a server response into IapItemVO entries, drops those whose
 * purchase limit is used up, and sorts the rest for display. It also records whether the player
 * has a birthday registered. The parameterless constructor gives an empty list. GetVoById searches
 * the filtered, sorted List linearly, so products dropped while parsing are not found.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// iap情報リストVO
/// </summary>
public class ShopIapListVO
{
  public ShopIapListVO()
  {
    List = new List<IapItemVO>();
    IsRegisterBirthDay = false;
  }

  // 生年月日登録しているか
  public bool IsRegisterBirthDay;

  public ShopIapListVO(Dictionary<string, object> dict)
  {
    List = new List<IapItemVO>();
    // Any non-empty player_birthday string counts as registered.
    IsRegisterBirthDay = !string.IsNullOrEmpty(DictionaryUtil.GetString(dict, "player_birthday"));
    List<Dictionary<string, object>> products = DictionaryUtil.GetListDictionary(dict, "products");

    for (int i = 0; i < products.Count; i++) {
      Dictionary<string, object> dic = products[i] as Dictionary<string, object>;
      IapItemVO vo = new IapItemVO();

      vo.id = DictionaryUtil.GetInt(dic, "id");
      vo.name = DictionaryUtil.GetString(dic, "name");
      vo.description = DictionaryUtil.GetString(dic, "description");
      vo.label = DictionaryUtil.GetInt(dic, "label");
      vo.buy_limit = DictionaryUtil.GetInt(dic, "buy_limit");
      // bought_quantity is read only for limited products, and unlimited ones keep 0.
      if (vo.buy_limit > 0) {
        vo.bought_quantity = DictionaryUtil.GetInt(dic, "bought_quantity");
      }
      // A missing or null group_key becomes 0.
      if (dic.ContainsKey("group_key") && dic["group_key"] != null) {
        vo.group_key = DictionaryUtil.GetInt(dic, "group_key");
      } else {
        vo.group_key = 0;
      }
      vo.price = DictionaryUtil.GetInt(dic, "price");

      // Sold-out products are skipped: buy_limit 3 with bought_quantity 3 is dropped, while
      // bought_quantity 2 is kept.
      if (vo.buy_limit > 0 && vo.bought_quantity == vo.buy_limit) {
        continue;
      }
      List.Add(vo);
    }
    IapListSort();
  }

  public IapItemVO GetVoById(int id)
  {
    for (int i = 0; i < List.Count; i++) {
      if (List[i].id == id) {
        return List[i];
      }
    }

    return null;
  }

  public List<IapItemVO> List;
  public class IapItemVO
  {
    public IapItemVO()
    {
    }

    // ID
    public int id { get; set; }
    // 名前
    public string name { get; set; }
    // 詳細説明
    public string description { get; set; }
    // 購入金額
    public int price { get; set; }
    public int label { get; set; }
    public int buy_limit { get; set; }
    public int bought_quantity { get; set; }
    public int group_key { get; set; }
  }

  private void IapListSort()
  {
    if (List == null || List.Count == 0) {
      return;
    }
    List.Sort(IapItemSortMethod);
  }

  /// <summary>
  /// Puts limited products (buy_limit above 0) before unlimited ones, each group by ascending
  /// price, and limited products of equal price by ascending buy_limit. For example, limited 500,
  /// limited 120 and unlimited 100 sort as 120, 500, 100.
  /// </summary>
  private static int IapItemSortMethod(IapItemVO a, IapItemVO b)
  {
    if (a.buy_limit == 0) {
      if (b.buy_limit == 0) {
        if (a.price > b.price) {
          return 1;
        }
        if (a.price < b.price) {
          return -1;
        }
        return 0;
      }
      return 1;
    }

    if (b.buy_limit == 0) {
      return -1;
    }

    if (a.price > b.price) {
      return 1;
    }
    if (a.price < b.price) {
      return -1;
    }

    if (a.buy_limit > b.buy_limit) {
      return 1;
    }
    if (a.buy_limit < b.buy_limit) {
      return -1;
    }

    return 0;
  }
}
