/*
 * Defines the tutorial party table, where each row names a stage and up to four characters, each
 * with a level and three accessory id and level pairs. The extension methods turn one character's
 * accessory fields into a three-entry slot list of id and level pairs, in accessory 1, 2, 3 order.
 * An empty slot is kept as string.Empty with level 1 rather than dropped. List index 0 to 2
 * therefore always lines up with the accessory slot number minus one.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using GuardProperty;

	public class tutorial_party_mast_VOs : ScriptableObject
	{
		public List<tutorial_party_mast_VO> elements = new List<tutorial_party_mast_VO>();
	}

	[Serializable]
	public class tutorial_party_mast_VO 
	{
	    public string stage_id;
	    /// <summary>
	    /// The slot builders never read the chara ids, so an empty character still gets three slots
	    /// built from its accessory fields.
	    /// </summary>
	    public string chara1_id;
	    public int chara1_lv;
	    public string chara1_acce1_id;
	    public int chara1_acce1_lv;
	    public string chara1_acce2_id;
	    public int chara1_acce2_lv;
	    public string chara1_acce3_id;
	    public int chara1_acce3_lv;
	    public string chara2_id;
	    public int chara2_lv;
	    public string chara2_acce1_id;
	    public int chara2_acce1_lv;
	    public string chara2_acce2_id;
	    public int chara2_acce2_lv;
	    public string chara2_acce3_id;
	    public int chara2_acce3_lv;
	    public string chara3_id;
	    public int chara3_lv;
	    public string chara3_acce1_id;
	    public int chara3_acce1_lv;
	    public string chara3_acce2_id;
	    public int chara3_acce2_lv;
	    public string chara3_acce3_id;
	    public int chara3_acce3_lv;
	    public string chara4_id;
	    public int chara4_lv;
	    public string chara4_acce1_id;
	    public int chara4_acce1_lv;
	    public string chara4_acce2_id;
	    public int chara4_acce2_lv;
	    public string chara4_acce3_id;
	    public int chara4_acce3_lv;
	}

	/// <summary>
	/// The four methods differ only in which character's fields they read, so a change to the slot
	/// rules has to be made in each.
	/// </summary>
	public static class tutorial_party_mast_VO_Extension {
		/// <summary>
		/// chara1の装備Accessory1,2,3の順に並んだスロットリストを作る。
		/// </summary>
		/// <param name="vo">Vo.</param>
		public static List<KeyValuePair<string, int>> CreateChara1Slots(this tutorial_party_mast_VO vo)
		{
			//slot in:[accessory_id, lv]
   			List<KeyValuePair<string, int>> _slots = new List<KeyValuePair<string, int>>();

			//accessory1
			if (!vo.chara1_acce1_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara1_acce1_id, vo.chara1_acce1_lv));
			}
			else
			{
				// The stored level is ignored here: a row with an empty chara1_acce1_id and
				// chara1_acce1_lv 5 gives slot 0 = ("", 1).
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory2
			if (!vo.chara1_acce2_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara1_acce2_id, vo.chara1_acce2_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory3
			if (!vo.chara1_acce3_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara1_acce3_id, vo.chara1_acce3_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			// Always exactly three entries, so callers may index 0, 1 and 2 without a count check;
			// acce1 "x" lv 3, acce2 empty and acce3 "y" lv 2 give [("x",3), ("",1), ("y",2)].
			return _slots;
		}


		/// <summary>
		/// chara2の装備Accessory1,2,3の順に並んだスロットリストを作る。
		/// </summary>
		/// <param name="vo">Vo.</param>
		public static List<KeyValuePair<string, int>> CreateChara2Slots(this tutorial_party_mast_VO vo)
		{
			//slot in:[accessory_id, lv]
   			List<KeyValuePair<string, int>> _slots = new List<KeyValuePair<string, int>>();

			//accessory1
			if (!vo.chara2_acce1_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara2_acce1_id, vo.chara2_acce1_lv));
			}
			else
			{
				// Same rule as chara1: an id that fails the check becomes ("", 1) whatever
				// chara2_acce1_lv holds.
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory2
			if (!vo.chara2_acce2_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara2_acce2_id, vo.chara2_acce2_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory3
			if (!vo.chara2_acce3_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara2_acce3_id, vo.chara2_acce3_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			// Three entries in slot order, as for chara1.
			return _slots;
		}


		/// <summary>
		/// chara3の装備Accessory1,2,3の順に並んだスロットリストを作る。
		/// </summary>
		/// <param name="vo">Vo.</param>
		public static List<KeyValuePair<string, int>> CreateChara3Slots(this tutorial_party_mast_VO vo)
		{
			//slot in:[accessory_id, lv]
   			List<KeyValuePair<string, int>> _slots = new List<KeyValuePair<string, int>>();

			//accessory1
			if (!vo.chara3_acce1_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara3_acce1_id, vo.chara3_acce1_lv));
			}
			else
			{
				// An empty chara3 accessory id yields ("", 1), dropping the stored level.
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory2
			if (!vo.chara3_acce2_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara3_acce2_id, vo.chara3_acce2_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory3
			if (!vo.chara3_acce3_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara3_acce3_id, vo.chara3_acce3_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			// Returns three entries, one per accessory slot of chara3.
			return _slots;
		}



		/// <summary>
		/// chara4の装備Accessory1,2,3の順に並んだスロットリストを作る。
		/// </summary>
		/// <param name="vo">Vo.</param>
		public static List<KeyValuePair<string, int>> CreateChara4Slots(this tutorial_party_mast_VO vo)
		{
			//slot in:[accessory_id, lv]
   			List<KeyValuePair<string, int>> _slots = new List<KeyValuePair<string, int>>();

			//accessory1
			if (!vo.chara4_acce1_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara4_acce1_id, vo.chara4_acce1_lv));
			}
			else
			{
				// Empty chara4 accessory ids also map to ("", 1).
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory2
			if (!vo.chara4_acce2_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara4_acce2_id, vo.chara4_acce2_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			//accessory3
			if (!vo.chara4_acce3_id.IsNullOrNullStringOrEmpty() )
			{
				_slots.Add(new KeyValuePair<string, int>(vo.chara4_acce3_id, vo.chara4_acce3_lv));
			}
			else
			{
				_slots.Add(new KeyValuePair<string, int>(string.Empty, 1));
			}

			// Always three entries; a row with every chara4 accessory id empty gives three ("", 1)
			// slots.
			return _slots;
		}
	}
