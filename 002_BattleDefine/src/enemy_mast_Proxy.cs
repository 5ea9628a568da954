//----------------------------------------------------------------
// enemy_mast_Proxy.
// 
// enemy_mast.csv.
// 
//----------------------------------------------------------------
public class enemy_mast_Proxy
{
	static enemy_mast_Proxy singletonInstance;
	
	/// <summary>
	/// Filled by Init when loading completes and read through the static property below.
	/// </summary>
	public enemy_mast_VOs m_enemy_mast_VOs_local;
	public static enemy_mast_VOs m_enemy_mast_VOs
	{
		get
		{
			// Dereferences the instance, so reading this before the load callback runs throws;
			// Make reads it too.
			return singletonInstance.m_enemy_mast_VOs_local;
		}
	}
	
	// VOクラスをロード後に初期化メソッドを呼び出す.
	private void Init(enemy_mast_VOs vos)
	{
		m_enemy_mast_VOs_local = vos;

		// マスタの初期化.
		m_enemy_mast_VOs_local.Init();
	}

	/// <summary>
	/// マスタを非同期でロードする.
	/// ロード完了後にInitが呼ばれ, mfIsLoadFinish()がtrueとなる.
	/// </summary>
	public static void mfLoadAsync()
	{
		// Stays null until the callback runs, which is also what mfIsLoadFinish tests.
		singletonInstance = null;
		ResourceUtil.LoadExcelMasterAny<enemy_mast_VOs>("enemy_mast_VOs", delegate(enemy_mast_VOs aValue)
		{
			singletonInstance = new enemy_mast_Proxy();
			// Init stores the rows and then calls the collection's own Init.
			singletonInstance.Init(aValue);
		});
	}
	
	// このProxyがロードされた後にtrueとなる.
	public static bool mfIsLoadFinish()
	{
		return singletonInstance != null;
	}


	/// <summary>
	/// ローカルVOの初期化.
	/// 一部のProxyではALLにリソースにアクセスする必要があるものがあります.
	/// 全てのクラスをSerializeすると重くなるのでインデキシングが必要なものは.
	/// Makeを呼び出して初期化するようにしてください.
	/// </summary>
	public static void Make()
	{
		if (null == m_enemy_mast_VOs)
		{
			return;
		}
	}

	/// <summary>
	/// enemy_idからenemy_mastのレコードを取り出す.
	/// </summary>
	/// <param name="a_enemy_id">敵キャラマスタの主キー</param>
	/// <returns>enemy_mastのレコード</returns>
	public static enemy_mast_VO Get_enemy_mast_VO_From_enemy_id(string a_enemy_id)
	{
		// Forwards to the instance method, so it throws if loading has not finished.
		return singletonInstance.Get_enemy_mast_VO_From_enemy_id_local(a_enemy_id);
	}

	/// <summary>
	/// enemy_idからenemy_mastのレコードを取り出す.
	/// </summary>
	/// <param name="a_enemy_id">敵キャラマスタの主キー</param>
	/// <returns>enemy_mastのレコード</returns>
	public enemy_mast_VO Get_enemy_mast_VO_From_enemy_id_local(string a_enemy_id)
	{
		// 検索.
		for (int i = 0; i < m_enemy_mast_VOs_local.elements.Count; i++)
		{
			if (m_enemy_mast_VOs_local.elements[i].enemy_id == a_enemy_id)
			{
				return m_enemy_mast_VOs_local.elements[i];
			}
		}
		return null;
	}

	//------------------------------------
	// 敵識別子.
	//------------------------------------
	// 前に「o9」がついていたらギミック.
	public static bool IsGimmickId(string a_enemy_id)
	{
		// Tests only the prefix: "o9_001" is a gimmick and "e_o9" is not. A null id throws.
		return a_enemy_id.StartsWith("o9");
	}

}
