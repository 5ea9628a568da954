/*
 * Loads the daily mission master asynchronously into a new proxy instance and finds rows by
 * daily_mission_id. Load state is the presence of that instance: mfLoadAsync clears it, the load
 * callback creates it and mfIsLoadFinish tests it for null.
 */
using UnityEngine;
//---------------------------------------------------------
// daily_mission_mast_proxy.cs              2013.9.18       
// 
// 毎日クエスト解放条件テーブル.
// daily_mission_mast.csv.
// 
//---------------------------------------------------------
public class daily_mission_mast_proxy
{

	static daily_mission_mast_proxy _instance;
	daily_mission_mast_VOs m_dailyMissionMastVOsLocal;
	public static daily_mission_mast_VOs Daily_Mission_Mast_VOs
	{
		get
		{
			// Reads through the instance, so using this before the load callback has run throws a
			// NullReferenceException.
			return _instance.m_dailyMissionMastVOsLocal;
		}
	}

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		_instance = null;
		ResourceUtil.LoadExcelMasterAny<daily_mission_mast_VOs>("daily_mission_mast_VOs", delegate(daily_mission_mast_VOs aValue)
		{
			_instance = new daily_mission_mast_proxy();
			_instance.m_dailyMissionMastVOsLocal = aValue;
		});
	}

	// このProxyがロードされた後にtrueとなる.
	public static bool mfIsLoadFinish()
	{
		return _instance != null;
	}

	/** ローカルVOの初期化.
	 * 一部のProxyではALLにリソースにアクセスする必要があるものがあります.
	 * 全てのクラスをSerializeすると重くなるのでインデキシングが必要なものは.
	 * Makeを呼び出して初期化するようにしてください.
	 */
	public static void Make()
	{
		// Guards the property read below, which would otherwise dereference a null instance.
		if (_instance == null) return;
		if (null == Daily_Mission_Mast_VOs)
		{
			return;
		}
	}

	/// <summary>
	/// daily_mission_idからdaily_mission_mastのレコードを取り出す.
	/// </summary>
	/// <param name="_daily_mission_id">毎日クエストの主キー</param>
	/// <returns>daily_mission_mastのレコード</returns>
	public static daily_mission_mast_VO Get_Daily_Mission_VO_From_ID(string _daily_mission_id)
	{
		Make();

		// 検索.
		for (int i = 0; i < Daily_Mission_Mast_VOs.elements.Count; i++)
		{
			if (Daily_Mission_Mast_VOs.elements[i].daily_mission_id == _daily_mission_id)
			{
				return Daily_Mission_Mast_VOs.elements[i];
			}
		}

		return null;
	}



}
