/*
 * Read-only record for one web image from the server, with its size and display window. The
 * dictionary constructor reads the id, url, width, height, fromdt and todt keys through
 * DictionaryUtil and forwards them to the positional constructor.
 */
using System.Collections.Generic;

/// <summary>
/// サーバーから取るWeb画像1枚(ロード中の漫画など)。表示期間つき。
/// </summary>
public class WebAssetImageVO
{
	public int id { get; private set; }
	public string image_url { get; private set; }
	public int width { get; private set; }
	public int height { get; private set; }
	/// <summary>
	/// Start and end of the display window, kept as the raw numbers read from the fromdt and todt
	/// keys.
	/// </summary>
	public long from_time { get; private set; }
	public long to_time { get; private set; }

	public WebAssetImageVO(int a_id, string a_image_url, int a_width, int a_height, long a_from_time, long a_to_time)
	{
		this.id = a_id;
		this.image_url = a_image_url;
		this.width = a_width;
		this.height = a_height;
		this.from_time = a_from_time;
		this.to_time = a_to_time;
	}

	/// <summary>
	/// サーバーの1件から作る
	/// </summary>
	public WebAssetImageVO(Dictionary<string, object> a_dictionary)
		: this(DictionaryUtil.GetInt(a_dictionary, "id"),
		       DictionaryUtil.GetString(a_dictionary, "url"),
		       DictionaryUtil.GetInt(a_dictionary, "width"),
		       DictionaryUtil.GetInt(a_dictionary, "height"),
		       DictionaryUtil.GetLong(a_dictionary, "fromdt"),
		       DictionaryUtil.GetLong(a_dictionary, "todt"))
	{
	}
}
