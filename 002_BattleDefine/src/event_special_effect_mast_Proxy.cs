/// <summary>
/// Loads the event special effect master asynchronously and answers three lookups over the same row
/// list: by event_id alone, by event_id plus chara_id, and an existence test for that pair. Each is
/// a linear scan that reads the collection without a load check, so callers wait for
/// mfIsLoadFinish.
/// </summary>
public class event_special_effect_mast_Proxy
{
	private static bool m_tIsLoadFinish = false;
	private static event_special_effect_mast_VOs m_event_special_effect_mast_VOs = null;

	// マスタを非同期でロードする.
	// ロード完了後にmfIsLoadFinish()がtrueとなる.
	public static void mfLoadAsync()
	{
		// Reset at the start of every load so that the flag stays false until the callback stores
		// the new rows.
		m_tIsLoadFinish = false;
		ResourceUtil.LoadExcelMasterAny<event_special_effect_mast_VOs>("event_special_effect_mast_VOs", delegate(event_special_effect_mast_VOs aValue)
		{
			m_event_special_effect_mast_VOs = aValue;
			m_tIsLoadFinish = true;
		});
	}

	// このProxyがロードされた後にtrueとなる.
	public static bool mfIsLoadFinish()
	{
		return m_tIsLoadFinish;
	}

	/** ローカルVOの初期化.
	 * 一部のProxyではALLにリソースにアクセスする必要があるものがあります.
	 * 全てのクラスをSerializeすると重くなるのでインデキシングが必要なものは.
	 * Makeを呼び出して初期化するようにしてください.
	 */
	public static void Make()
	{
		if (null == m_event_special_effect_mast_VOs)
		{
			return;
		}
	}

	public static event_special_effect_mast_VOs Get_special_effect_mast_VOs()
	{
		Make();

		return m_event_special_effect_mast_VOs;
	}

	/// <summary>
	/// イベントIDからスペシャルエフェクト設定のマスターを取得
	/// </summary>
	/// <param name="a_event_id">イベントID</param>
	public static event_special_effect_mast_VO GetEventSpecialEffectMastFromEventId(string a_event_id)
	{
		Make();
		// Matches event_id only. If an event has several rows, the first one in master order is
		// returned, whatever its chara_id.
		for (int i = 0; i < m_event_special_effect_mast_VOs.elements.Count; i++)
		{
			if (m_event_special_effect_mast_VOs.elements[i].event_id == a_event_id)
			{
				return m_event_special_effect_mast_VOs.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// イベントIDとキャラIDからスペシャルエフェクト設定のマスターを取得
	/// </summary>
	/// <param name="a_event_id">イベントID</param>
	/// <param name="a_chara_id">キャラID</param>
	public static event_special_effect_mast_VO GetEventSpecialEffectMastFromEventIdAndCharaId(string a_event_id, string a_chara_id)
	{
		Make();
		// Both ids must match exactly; the result is null when no row has the pair.
		for (int i = 0; i < m_event_special_effect_mast_VOs.elements.Count; i++)
		{
			if ((m_event_special_effect_mast_VOs.elements[i].event_id == a_event_id) &&
				(m_event_special_effect_mast_VOs.elements[i].chara_id == a_chara_id))
			{
				return m_event_special_effect_mast_VOs.elements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// 該当のレコードが存在しているか？
	/// </summary>
	public static bool IsEventSpecialEffectMastExist(string a_event_id, string a_chara_id)
	{
		Make();
		// Same test as the pair lookup, but it returns true instead of the row.
		for (int i = 0; i < m_event_special_effect_mast_VOs.elements.Count; i++)
		{
			if ((m_event_special_effect_mast_VOs.elements[i].event_id == a_event_id) &&
				(m_event_special_effect_mast_VOs.elements[i].chara_id == a_chara_id))
			{
				return true;
			}
		}
		return false;
	}

}
