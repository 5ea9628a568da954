/*
 * Defines the shop table as a ScriptableObject list of shop_mast_VO rows; it has no Init or
 * CheckAlteration methods, so rows are used as deserialized.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

	public class shop_mast_VOs : ScriptableObject
	{
		public List<shop_mast_VO> elements = new List<shop_mast_VO>();
	}

	[Serializable]
	public class shop_mast_VO 
	{
		public string goods_id;
		public string item_info;
		public uint goods_num;
		public string name;
		public string desc;
		public int stock_num;
	}
