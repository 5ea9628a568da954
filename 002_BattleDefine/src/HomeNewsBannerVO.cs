/*
 * Carries one news banner's id, link and image path, each starting as an empty string rather than
 * null.
 */
using UnityEngine;

public class HomeNewsBannerVO
{
	public HomeNewsBannerVO ()
	{
		this.news_id = string.Empty;
		this.news_url = string.Empty;
		this.image_path = string.Empty;
	}
	
	public string news_id { get; set; }
	
	public string news_url { get; set; }

	public string image_path { get; set; }
}
