/*
 * Collects master-data alteration reports into a comma-separated LogString and a structured list,
 * both capped at MAX_NUM, with one MAX_OVER marker after the cap. CheckAll passes this instance by
 * reference to three master-data proxies and then stores the boss damage log. TamperingInfo later
 * packs the alterations, the overflow marker and the damage log into a list of dictionaries keyed
 * by "id" and, where present, "info".
 */
using System.Collections.Generic;

/// <summary>
/// チートのログを作る文字列クラス
/// </summary>
public class CheatLogString
{
	public class MasterDataAlteration
	{
		public string master_name;
		public string id;
		public string column_name;
		public string before;
		public string after;
	}

	/// <summary>
	/// Num counts every Add call, including the MAX_OVER marker. It can therefore reach MAX_NUM + 1
	/// but goes no further.
	/// </summary>
	private const int MAX_NUM = 8;  // 追記上限数

	private const string MASTER_DATA_ALTERATION = "MASTER_DATA_ALTERATION";
	private const string MAX_OVER = "MAX_OVER";
    private const string BOSS_DAMAGE_LOG = "BOSS_DAMAGE_LOG";

	public int Num { get; private set; }					// 記録数
	public string LogString { get; private set; }			// ログ文字列

	private List<MasterDataAlteration> MasterDataAlterationList = new List<MasterDataAlteration>();
	private BattleBossDamageLog m_BossDamageLog;			// バトルでのダメージ記録

	/// <summary>
	/// チートデータがあったらリストを作る
	/// </summary>
	public List<Dictionary<string, object>> TamperingInfo
	{
		get
		{
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

            if (MasterDataAlterationList.Count > 0)
			{
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("id", MASTER_DATA_ALTERATION);
                dic.Add("info", MasterDataAlterationListSerialize);
                list.Add(dic);
			}

			// True once eight alterations have been logged, or once the MAX_OVER marker has raised
			// Num to nine.
			if (Num >= MAX_NUM)
			{
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("id", MAX_OVER);
                list.Add(dic);
			}

			// Set only by CheckAll. Before that call, or if null was passed to it, no damage-log
			// entry is produced.
			if (m_BossDamageLog != null)
			{
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("id", BOSS_DAMAGE_LOG);
                dic.Add("info", m_BossDamageLog.Serialize); 
                list.Add(dic);
            } 

            return list;
		}
	}

	/// <summary>
	/// チートデータがあったらリストを作る
	/// </summary>
	private List<Dictionary<string, object>> MasterDataAlterationListSerialize
	{
		get
		{
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            for (int i = 0; i < MasterDataAlterationList.Count; i++)
			{
				MasterDataAlteration data = MasterDataAlterationList[i];
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("master_name", data.master_name);
                dic.Add("id", data.id);
                dic.Add("column_name", data.column_name);
                dic.Add("before", data.before);
                dic.Add("after", data.after);
                list.Add(dic);
			}

			return list;
		}
	}

	/// <summary>
	/// チートチェックを実行
	/// </summary>
	public void CheckAll( BattleBossDamageLog damageLog )
	{
		// Copied to a local because this cannot be passed by ref.
		CheatLogString cheatData = this;
		chara_mast_Proxy.CheckAlteration( ref cheatData );

		accessory_mast_Proxy.CheckAlteration( ref cheatData );
		growth_mast_Proxy.CheckAlteration( ref cheatData );

		// Stored after the proxy checks. It is not inspected here; TamperingInfo only serializes
		// it.
		m_BossDamageLog = damageLog;
	}

	// マスターデータ改竄情報を追加
	public void AddMasterDataAlerationString( string masterName, string id, string paramName, int before, int after )
	{
		// Exits before formatting the numbers. The string overload repeats the same check.
		if (Num > MAX_NUM)
		{
			return;
		}
		AddMasterDataAlerationString( masterName, id, paramName, before.ToString(), after.ToString() );
	}
	public void AddMasterDataAlerationString( string masterName, string id, string paramName, float before, float after )
	{
		if (Num > MAX_NUM)
		{
			return;
		}
		AddMasterDataAlerationString( masterName, id, paramName, before.ToString(), after.ToString() );
	}
	/// <summary>
	/// Gate on Num. Below MAX_NUM the alteration is logged. At exactly MAX_NUM a single MAX_OVER
	/// marker is appended instead, which raises Num to MAX_NUM + 1. Above that, every call is
	/// dropped. With MAX_NUM 8, calls one to eight are stored, the ninth adds the marker, and later
	/// calls do nothing.
	/// </summary>
	private void AddMasterDataAlerationString( string masterName, string id, string paramName, string before, string after )
	{
		if (Num > MAX_NUM)
		{
			return;
		}

		if (Num == MAX_NUM)
		{
			// これで最後
			AddMaxOverString();
			return;
		}

		// Text form is the type name followed by colon-separated fields: name, id, column, before
		// and after.
		Add( MASTER_DATA_ALTERATION + ":" + masterName + ":" + id + ":" + paramName + ":" + before + ":" + after );

		MasterDataAlteration dat = new MasterDataAlteration();
		dat.master_name = masterName;
		dat.id = id;
		dat.column_name = paramName;
		dat.before = before;
		dat.after = after;
		MasterDataAlterationList.Add( dat );
	}

	// 最大値越え情報を追加
	private void AddMaxOverString()
	{
		Add( MAX_OVER );
	}

	/// <summary>
	/// テキストを追加する
	/// </summary>
	private void Add( string text )
	{
		// The separator is added only when the extension check finds text already present, so the
		// first entry has no leading comma.
		Num++;
		if (!LogString.IsNullOrNullStringOrEmpty())
		{
			LogString += ",";
		}
		LogString += text;
	}
}
