/*
 * Declares one rotation step per chara_id and id, with three angle fields, an x, y, z triple and
 * an integer reset. Its Init and CheckAlteration are empty.
 */
using UnityEngine;

#region
[System.Serializable]
public partial class rot_VO
{
	public string chara_id;
	public int id;
	public float end_time;
	public int type;
	public float angle_y;
	public float angle_z;
	public float x;
	public float y;
	public float z;
	public float angle_x;
	public int reset;

	public void Init()
	{
	}

	public void CheckAlteration(ref CheatLogString cheatLog)
	{
	}
}
#endregion
