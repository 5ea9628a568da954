/*
 * Defines the out-of-game tutorial table as a ScriptableObject list of rows, each with an int
 * category and an image string.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

	public class tutorial_outgame_mast_VOs : ScriptableObject
	{
		public List<tutorial_outgame_mast_VO> elements = new List<tutorial_outgame_mast_VO>();
	}

	[Serializable]
	public class tutorial_outgame_mast_VO 
	{
	    public int category;
	    public string image;
	}
