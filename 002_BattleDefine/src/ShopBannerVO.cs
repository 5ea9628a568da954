/*
 * Holds one shop banner's type, priority, text, image URL and start time, and picks which banner's
 * text to show for a shop type.
 */
using System.Collections.Generic;
using System.Linq;

public class ShopBannerVO
{

  public ShopBannerVO(int _shop_type, int _priority, string _text, string _image_url, long _validation_from_time)
  {
    shop_type = _shop_type;
    priority = _priority;
    text = _text;
    image_url = _image_url;
    validation_from_time = _validation_from_time;
  }

  public int shop_type { get; private set; }
  public int priority { get; private set; }
  public string text { get; private set; }
  public string image_url { get; private set; }
  public long validation_from_time { get; private set; }

  /// <summary>
  /// Returns the text of the banner with the lowest priority value, with the latest
  /// validation_from_time breaking ties; for example, two priority 1 banners with times 100 and 200
  /// give the one at 200.
  /// </summary>
  public static string GetSortedListFirstText(List<ShopBannerVO> list, SQ_ShopCtrl.SHOP_TRANSITION_TYPE shopType)
  {
    List<ShopBannerVO> sortedList = null;
    if (shopType == SQ_ShopCtrl.SHOP_TRANSITION_TYPE.ALL) {
      sortedList = list.OrderBy(item => item.priority).ThenByDescending(item => item.validation_from_time).ToList();
    } else {
      // Any type other than ALL keeps only banners whose shop_type equals the enum's integer
      // value.
      sortedList = list.Where(item => item.shop_type == (int)shopType).OrderBy(item => item.priority).ThenByDescending(item => item.validation_from_time).ToList();
    }

    // An empty filtered list returns string.Empty instead of throwing from First().
    if (sortedList.FirstOrDefault() != null) {
      return sortedList.First().text;
    }
    return string.Empty;
  }

}
