/*
 * Parses a comma-separated parameter string into two lists: invariant-culture floats, and
 * everything else as raw strings, each in input order. A list stays null until an entry lands in
 * it. "1.5,abc,2" gives floats [1.5, 2] and strings ["abc"], so string indexes count only
 * non-numeric entries. The getters return the given default when a list is absent or too short.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleParamCtrl
{
	private List<float> m_ParamFloatList;

	private List<string> m_ParamList;

	public List<float> ParamFloatList
	{
		get
		{
			return this.m_ParamFloatList;
		}
	}

	public List<string> ParamList
	{
		get
		{
			return this.m_ParamList;
		}
	}

	/// <summary>
	/// Appends rather than replaces, so calling Init twice collects entries from both strings.
	/// </summary>
	public void Init(string param)
	{
		if (!StringExtension.IsNullOrNullStringOrEmpty(param))
		{
			string[] array = param.Split(new char[]
			{
				','
			});
			for (int i = 0; i < array.Length; i++)
			{
				float item = 0f;
				// Numbers always use a dot decimal separator, whatever the device culture.
				if (float.TryParse(array[i], System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out item))
				{
					if (this.m_ParamFloatList == null)
					{
						this.m_ParamFloatList = new List<float>();
					}
					this.m_ParamFloatList.Add(item);
				}
				else
				{
					if (this.m_ParamList == null)
					{
						this.m_ParamList = new List<string>();
					}
					this.m_ParamList.Add(array[i]);
				}
			}
		}
	}

	public int GetCountFloatParam()
	{
		if (this.ParamFloatList == null)
		{
			return 0;
		}
		return this.ParamFloatList.Count;
	}

	public int GetCountStringParam()
	{
		if (this.ParamList == null)
		{
			return 0;
		}
		return this.ParamList.Count;
	}

	public float TryGetFloatParam(int index, float defaultParam)
	{
		if (this.ParamFloatList != null && this.ParamFloatList.Count > index)
		{
			return this.ParamFloatList[index];
		}
		return defaultParam;
	}

	public string TryGetStringParam(int index, string defaultParam = null)
	{
		if (this.ParamList != null && this.ParamList.Count > index)
		{
			return this.ParamList[index];
		}
		return defaultParam;
	}
}
