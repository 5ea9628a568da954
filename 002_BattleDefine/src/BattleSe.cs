using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一つの攻撃エフェクトが鳴らす間に使われるSEの情報を保持するクラス
/// </summary>
public class BattleSe
{
	/// <summary> 全SE情報のリスト </summary>
	private List<BattleSeData> Datas;

	/// <summary> 最後に取得したリストキャッシュ </summary>
	private List<BattleSeData> m_LastDataChache = new List<BattleSeData>();

	//==============================================================
	// global function
	//==============================================================
	/// <summary>
	/// 初期化
	/// </summary>
	public BattleSe()
	{
	}

    /// <summary>
    /// 読込
    /// </summary>
    /// <param name="character_ids">含めるキャラのID</param>
	public void Load(string[] character_ids)
	{
        // The order of character_ids sets priority. When several listed characters have a row with
        // the same id, only the character nearest the front of the array keeps it.
        se_VOs se_VOs = se_Proxy.Get_se_VOs();
        if ( se_VOs == null )
        {
            new BaseDebug().LogError( "BattleSeの読み込みに失敗しました。" );
        }

		Datas = new List<BattleSeData>();

		int index = -1;
		foreach( se_VO vo in se_VOs.elements )
		{
			++index;

			//--------------------------------------
			// 鳴らすべきキャラリストに含まれているかチェック
			//--------------------------------------
			int id_priority = System.Array.IndexOf( character_ids, vo.chara_id );
			// Rows for characters not in the list are dropped.
			if ( id_priority < 0 )
			{
				continue;
			}

			//--------------------------------------
			// すでに同じIDで他のキャラに登録されてないかチェック
			// 混合中は後ろの場所にあるキャラが優先
			//--------------------------------------
			bool isContinue = false;
			// All rows are scanned, earlier and later. Another row with a
			// better (lower) priority makes this one lose. Equal priority does not, so one
			// character's duplicate ids are all kept.
			for( int i = 0; i < se_VOs.elements.Count; ++i )
			{
				se_VO vo2 = se_VOs.elements[i];
				if ( vo2.id != vo.id )
				{
					continue;
				}

				// 鳴らすべきキャラリストに含まれているかチェック
				int id_priority2 = System.Array.IndexOf( character_ids, vo2.chara_id );
				if ( id_priority2 < 0 )
				{
					continue;
				}

				if ( id_priority2 < id_priority )
				{
					isContinue = true;
					break;
				}
			}
			if ( isContinue )
			{
				continue;
			}

			// 上記2カ条件をクリアしたのでデータ作成
			Datas.Add( new BattleSeData(vo) );
		}
	}

	/// <summary>
	/// 指定された再生時間(取得時間)に再生すべきSE情報を取得する
	/// </summary>
	/// <param name="id">攻撃エフェクトごとのID</param>
	/// <param name="time">再生時間(取得時間)</param>
	/// <returns>BattleSeData クラスのリスト。再生すべきSE情報のリスト</returns>
	public BattleSeData Get( int id, float time )
	{
		// Returns the first row in load order whose EndTime is -1 or not yet passed; time equal to
		// EndTime still counts.
		foreach (BattleSeData Data in Datas)
		{
			if (Data.Id == id)
			{
				if (Data.EndTime == -1 || time <= Data.EndTime)
				{
					return Data;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// 指定された再生時間(取得時間)に再生すべきSE情報を取得する
	/// </summary>
	/// <param name="id">攻撃エフェクトごとのID</param>
	/// <param name="time">再生時間(取得時間)</param>
	/// <param name="beforeData">onActivateで取得したものの場合セットする</param>
	/// <returns>BattleSeData クラスのリスト。再生すべきSE情報のリスト</returns>
	public List<BattleSeData> GetDatas( int id, float time, BattleSeData beforeData )
	{
		// 前に取得したものをまだ返す場合
		//	TIPS:攻撃エフェクトが終わるまでひとつのisディて復数のSEを再生するという仕様は無い。
		//	複数のSEが存在できる場合は複数のIDに分かれている
		m_LastDataChache.Clear();

		// The previous row is kept while time is strictly before its EndTime, or forever if
		// EndTime is -1.
		if (beforeData != null && beforeData.Id == id)
		{
			if (beforeData.EndTime == -1 ||
				time < beforeData.EndTime )
			{
				m_LastDataChache.Add(beforeData);
				// The returned list is a shared cache that is cleared on the next call, so callers
				// must not keep it.
				return m_LastDataChache;
			}
		}

		// Collects rows for this id that come after beforeData in load order, up to and including
		// the first one still active at this time. Rows that have already ended are returned as
		// well.
		bool after = beforeData == null || id != beforeData.Id;
		foreach (BattleSeData Data in Datas)
		{
			if ( Data.Id != id )
			{
				continue;
			}
			if ( after )
			{
				m_LastDataChache.Add(Data);
			}
			if ( Data == beforeData )
			{
				after = true;
			}
			//	TIPS:攻撃エフェクトが終わるまでひとつのisディて復数のSEを再生するという仕様は無い。
			//	複数のSEが存在できる場合は複数のIDに分かれている
			if ( after && (Data.EndTime == -1 || time < Data.EndTime) )
			{
				break;
			}
		}
		return m_LastDataChache;
	}

	/// <summary>
	/// 取得時間に構係なく全SEのリストを返す。
	/// </summary>
	/// <returns>全部のSE</returns>
	public List<BattleSeData> GetAll() { return Datas; }

}
