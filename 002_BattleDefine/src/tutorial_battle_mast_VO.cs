/*
 * Defines the battle tutorial table as a ScriptableObject list of rows, each holding stage_id,
 * wave, timing, tutorial_id and four text and addtext string pairs; there is no Init or
 * CheckAlteration pass.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

	public class tutorial_battle_mast_VOs : ScriptableObject
	{
		public List<tutorial_battle_mast_VO> elements = new List<tutorial_battle_mast_VO>();
	}

	[Serializable]
	public class tutorial_battle_mast_VO 
	{
	    public string stage_id;
	    public int wave;
	    public int timing;
	    public int tutorial_id;
	    public string text1;
	    public string addtext1;
	    public string text2;
	    public string addtext2;
	    public string text3;
	    public string addtext3;
	    public string text4;
	    public string addtext4;
	}
