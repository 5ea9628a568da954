/*
 * Keeps the game constant master table as rows of id and param text, and converts a param on
 * request to int, uint, long, float, string or a string array. mfLoadAsync drops the current
 * instance. The load callback then builds a new instance, stores the table and calls Make, which
 * caches ADDITIVE_SPEED_CAP from the loaded data. mfIsLoadFinish is true once that instance
 * exists, and the static getters pass through to it, so they need the load to have finished.
 */
using UnityEngine;
using System;
using System.Globalization;

public class game_const_mast_Proxy
{
    static game_const_mast_Proxy singletonInstance	= null;

	public game_const_mast_VOs	m_game_const_mast_VOs_local = null;

	float m_AdditiceSpeedCap;				// 速度上限値

	/// <summary>
	/// Returns the value that Make cached at load time; it does not look the table up again.
	/// </summary>
	public static float ADDITIVE_SPEED_CAP{ get { return singletonInstance.m_AdditiceSpeedCap; } }

	public static void mfLoadAsync()
	{
        // Clearing the instance first makes mfIsLoadFinish report false until the new table is in
        // place.
        singletonInstance = null;
        ResourceUtil.LoadExcelMasterAny<game_const_mast_VOs>("game_const_mast_VOs", (game_const_mast_VOs aValue) =>
        {
            singletonInstance = new game_const_mast_Proxy();
            singletonInstance.m_game_const_mast_VOs_local = aValue;
            singletonInstance.mfDebugParamSet();
            // Make has to run after the table is assigned, because it reads ADDITIVE_SPEED_CAP
            // through Get_float.
            Make();
        });
    }

	public static bool	mfIsLoadFinish()
	{
		return (singletonInstance != null);
	}

	/**
	 * デバグ用のパラメータセット
	 **/
	void mfDebugParamSet()
	{
	}


	public static void	Make()
	{
		if(singletonInstance == null)
		{
		}
		singletonInstance.m_AdditiceSpeedCap = Get_float("ADDITIVE_SPEED_CAP");
	}

	public static game_const_mast_VO Get_game_const_VO_From_id(string a_id)
	{
		return singletonInstance.Get_game_const_VO_From_id_local(a_id);
	}
	public game_const_mast_VO Get_game_const_VO_From_id_local(string a_id)
	{
        
        for (int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
                game_const_mast_VO Deserialize =  m_game_const_mast_VOs_local.elements[i];
                return Deserialize;
            }
		}

		return null;
	}

	public static int Get_int(string a_id)
	{
		return singletonInstance.Get_int_local(a_id);
	}

	/// <summary>
	/// Each typed getter returns the first row whose id matches. If the param does not parse, the
	/// error is logged and 0 is returned, because TryParse leaves the out value at 0. A missing id
	/// is also logged and returns 0, so a result of 0 can be a real value or an error.
	/// </summary>
	public int Get_int_local(string a_id)
	{
		for(int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
				int pms = 0;
				if(!int.TryParse(m_game_const_mast_VOs_local.elements[i].param, out pms)) { new BaseDebug().LogError("game_const パースエラー:" + a_id + ":" + m_game_const_mast_VOs_local.elements[i].param); }
				return pms;
			}
		}
		new BaseDebug().LogError("game_const not found:"+a_id);
		return 0;
	}

	public static uint Get_uint(string a_id)
	{
		return singletonInstance.Get_uint_local(a_id);
	}

	public uint Get_uint_local(string a_id)
	{
		for(int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
				uint pms = 0;
				if(!uint.TryParse(m_game_const_mast_VOs_local.elements[i].param, out pms)) { new BaseDebug().LogError("game_const パースエラー:" + a_id + ":" + m_game_const_mast_VOs_local.elements[i].param); }
				return pms;
			}
		}
		new BaseDebug().LogError("game_const not found:"+a_id);
		return 0;
	}


	public static long Get_long(string a_id)
	{
		return singletonInstance.Get_long_local(a_id);
	}
	public long Get_long_local(string a_id)
	{
		for(int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
				long pms = 0;
				if(!long.TryParse(m_game_const_mast_VOs_local.elements[i].param, out pms)) { new BaseDebug().LogError("game_const パースエラー:" + a_id + ":" + m_game_const_mast_VOs_local.elements[i].param); }
				return pms;
			}
		}
		new BaseDebug().LogError("game_const not found:"+a_id);
		return 0;
	}


	public static float Get_float(string a_id)
	{
		return singletonInstance.Get_float_local(a_id);
	}
	public float Get_float_local(string a_id)
	{
		for(int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
				float pms = 0;
				// float.TryParse uses the invariant culture, so param must use a point as the decimal
				// separator.
				if(!float.TryParse(m_game_const_mast_VOs_local.elements[i].param, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out pms)) { new BaseDebug().LogError("game_const パースエラー:" + a_id + ":" + m_game_const_mast_VOs_local.elements[i].param); }
				return pms;
			}
		}
		new BaseDebug().LogError("game_const not found:" + a_id);
		return 0f;
	}


	public static string Get_string(string a_id)
	{
		return singletonInstance.Get_string_local(a_id);
	}

	// 文字列(String)を分割して文字列配列(String[])で返す
	public static string[] Get_StringArray(string a_id, char a_separator = ',')
	{
		// The text comes from Get_string_local, so for an unknown id the id itself is split. With
		// the default comma, "a,b,c" gives three entries.
		var valueString = singletonInstance.Get_string_local(a_id);
		string[] strArray = valueString.Split(a_separator);
		return strArray;
	}

	public string Get_string_local(string a_id)
	{
		for(int i = 0; i < m_game_const_mast_VOs_local.elements.Count; i++)
		{
			if(m_game_const_mast_VOs_local.elements[i].id == a_id)
			{
				// Each two-character backslash-n sequence in the stored text becomes a real
				// newline.
				return m_game_const_mast_VOs_local.elements[i].param.Replace("\\n", "\n");
			}
		}
		new BaseDebug().LogError("game_const not found:"+a_id);
		// An unknown id is logged and the id itself is returned, so callers get text instead of
		// null.
		return a_id;
	}

}
