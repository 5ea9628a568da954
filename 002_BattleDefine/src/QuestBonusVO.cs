/*
 * Holds a quest bonus record: a description, a bonus id and a from/to time pair stored as longs.
 * The values sit in private SerializeField fields inside a Serializable class, so Unity
 * serialization stores those fields while other code goes through the plain get/set properties.
 */
using System;
using UnityEngine;

[Serializable]
public class QuestBonusVO
{
	[SerializeField]
	private string m_desc;

	[SerializeField]
	private long m_to_time;

	[SerializeField]
	private int m_bonus_id;

	[SerializeField]
	private long m_from_time;

	public QuestBonusVO()
	{
		this.desc = string.Empty;
		this.to_time = 0L;
		this.bonus_id = 0;
		this.from_time = 0L;
	}

	public string desc
	{
		get
		{
			return this.m_desc;
		}
		set
		{
			this.m_desc = value;
		}
	}

	public long to_time
	{
		get
		{
			return this.m_to_time;
		}
		set
		{
			this.m_to_time = value;
		}
	}

	public int bonus_id
	{
		get
		{
			return this.m_bonus_id;
		}
		set
		{
			this.m_bonus_id = value;
		}
	}

	public long from_time
	{
		get
		{
			return this.m_from_time;
		}
		set
		{
			this.m_from_time = value;
		}
	}
}
