/*
 * Loads the enemy coop trigger-motion master and builds a fallback record that pairs motions with
 * triggers. The load callback creates the single proxy instance and runs Init on it, so once
 * mfIsLoadFinish is true, DefaultVo exists too. The static lookup forwards to that instance and
 * returns null for an enemy id that has no row.
 */
using System.Collections.Generic;

//----------------------------------------------------------------
// enemy_coop_trigger_motion_mast_Proxy.
// 
// enemy_coop_trigger_motion_mast.csv.
// 
//----------------------------------------------------------------
public class enemy_coop_trigger_motion_mast_Proxy
{
	static enemy_coop_trigger_motion_mast_Proxy singletonInstance;
	public enemy_coop_trigger_motion_mast_VOs m_enemy_coop_trigger_motion_mast_VOs_local;
	enemy_coop_trigger_motion_mast_VO m_default_vo;

	public static enemy_coop_trigger_motion_mast_VO DefaultVo
	{
		get
		{
			// Reads through the instance, so it can be used only after the load callback has run.
			return singletonInstance.m_default_vo;
		}
	}
	
	// VOクラスをロード後に初期化メソッドを呼び出す.
	private void Init(enemy_coop_trigger_motion_mast_VOs vos)
	{
		m_enemy_coop_trigger_motion_mast_VOs_local = vos;

		// マスタの初期化.
		m_enemy_coop_trigger_motion_mast_VOs_local.Init();
		m_default_vo = new enemy_coop_trigger_motion_mast_VO();
		
		// --------------------------------------------------
		// デフォルトのモーション対トリガーセットを作る.
		// マスタにない敵も動作可能になる.
		// --------------------------------------------------
		List<int>	l_motion_id = new List<int>();
		List<int>	l_trigger_type = new List<int>();
		
		// 行動終了.
		l_motion_id.Add(20010);
		l_trigger_type.Add(10);
		// 待機.
		l_motion_id.Add(30100);
		l_trigger_type.Add(10);
		// 歩く.
		l_motion_id.Add(30200);
		l_trigger_type.Add(10);
		// 走る.
		l_motion_id.Add(30300);
		l_trigger_type.Add(10);
		// スリップ.
		l_motion_id.Add(30400);
		l_trigger_type.Add(10);
		// 攻撃つよ.
		l_motion_id.Add(30500);
		l_trigger_type.Add(10);
		// 攻撃よわよわ.
		l_motion_id.Add(30600);
		l_trigger_type.Add(10);
		// 攻撃ふつー.
		l_motion_id.Add(30700);
		l_trigger_type.Add(10);
		// ひるみ.
		l_motion_id.Add(30800);
		l_trigger_type.Add(10);
		// 死亡.
		l_motion_id.Add(100);
		// The death motion is the one pair with trigger type 90; the other nine use 10.
		l_trigger_type.Add(90);
		
		
		m_default_vo.motion_id = l_motion_id;
		m_default_vo.trigger_type = l_trigger_type;
	}

	/// <summary>
	/// マスタを非同期でロードする.
	/// ロード完了後にInitが呼ばれ, mfIsLoadFinish()がtrueとなる.
	/// </summary>
	public static void mfLoadAsync()
	{
		// Cleared first so that mfIsLoadFinish reports false until the new data has been loaded
		// and initialized.
		singletonInstance = null;

		ResourceUtil.LoadExcelMasterAny<enemy_coop_trigger_motion_mast_VOs>("enemy_coop_trigger_motion_mast_VOs", delegate(enemy_coop_trigger_motion_mast_VOs aValue)
		{
			singletonInstance = new enemy_coop_trigger_motion_mast_Proxy();
			singletonInstance.Init(aValue);
		});
	}
	
	// このProxyがロードされた後にtrueとなる.
	public static bool mfIsLoadFinish()
	{
		return singletonInstance != null;
	}

	/// <summary>
	/// enemy_idからenemy_coop_trigger_motion_mastのレコードを取得する.
	/// </summary>
	/// <param name="a_enemy_id">主キー</param>
	/// <returns>enemy_coop_trigger_motion_mastのレコード</returns>
	public static enemy_coop_trigger_motion_mast_VO Get_From_enemy_id(string a_enemy_id)
	{
		// Throws if called before loading finishes, because the instance is still null.
		return singletonInstance.Get_From_enemy_id_local(a_enemy_id);
	}
	
	/// <summary>
	/// enemy_idからenemy_coop_trigger_motion_mastのレコードを取得する.
	/// </summary>
	/// <param name="a_enemy_id">主キー</param>
	/// <returns>enemy_coop_trigger_motion_mastのレコード</returns>
	public enemy_coop_trigger_motion_mast_VO Get_From_enemy_id_local(string a_enemy_id)
	{
		// 検索.
		for (int i = 0; i < m_enemy_coop_trigger_motion_mast_VOs_local.elements.Count; i++)
		{
			// First match wins; null means the master has no row for this enemy.
			if (m_enemy_coop_trigger_motion_mast_VOs_local.elements[i].enemy_id == a_enemy_id)
			{
				return m_enemy_coop_trigger_motion_mast_VOs_local.elements[i];
			}
		}
		return null;
	}

}
