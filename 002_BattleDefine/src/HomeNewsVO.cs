/*
 * Groups marquee messages and news banners; both lists are created empty, so callers can iterate
 * without a null check.
 */
using UnityEngine;
using System.Collections.Generic;

public class HomeNewsVO
{
	public HomeNewsVO ()
	{
		this.marquee_list = new List<HomeMarqueeVO> ();
		this.news_banner_list = new List<HomeNewsBannerVO> ();
	}
	
	public List<HomeMarqueeVO> marquee_list { get; set; }
	
	public List<HomeNewsBannerVO> news_banner_list { get; set; }	
}
