using System;
using System.Collections.Generic;

/// <summary>
/// ユーザパーティリストのViewObject
/// </summary>
public class PartyListVO
{


    /// <summary>
    /// default_party stays null until SetReference is called.
    /// </summary>
    public PartyListVO()
    {
        this.last_use_party_no = 0;

        this.party = new List<PartyVO>();

    }

    /// <summary>
    /// 最後に使用したパーティの番号
    /// </summary>
    /// <value>The last_use_party_no.</value>
    public int last_use_party_no { get; set; }

    /// <summary>
    /// デフォルトパーティの番号
    /// </summary>
    /// <value>The default_party_no.</value>
    public int default_party_no { get; set; }

    /// <summary>
    /// ユーザのパーティ一覧
    /// </summary>
    /// <value>The party.</value>
    public List<PartyVO> party { get; set; }

    /// <summary>
    /// デフォルトパーティ ※クライアント内参照保存用まとめアイテム
    /// </summary>
    public PartyVO default_party { get; set; }

    /// <summary>
    /// 持っているパーティ参照を作る
    /// </summary>
    public void SetReference()
    {
        // Each party sets up its own references. The last party whose number matches
        // default_party_no becomes the default.
        for (int i = 0; i < this.party.Count; i++) {
			this.party[i].SetReference ();
            if (this.party[i].party_no == this.default_party_no)
            {
                this.default_party = this.party[i];
            }
        }
        
        // 該当するものがなかった場合は、とりあえず配列の最初をデフォルトいれとく
        if (this.default_party == null && this.party.Count != 0) {
            this.default_party = this.party [0];
        }

    }
	
	/// <summary>
	/// "引数のパーティの1つ前のパーティ"を取得
	/// </summary>
	/// <returns>The prev party V.</returns>
	/// <param name="a_PartyVO">A_ party V.</param>
	public static PartyVO GetPrevPartyVO (PartyVO a_PartyVO)
	{
			// A party not in the list leaves the index at Count, which becomes Count-1 after the
			// decrement, so the last party is returned.
			int PartyIndex = 0;
			for( ; PartyIndex < SVO.party_list.party.Count; PartyIndex++ ){
				if( SVO.party_list.party[PartyIndex] == a_PartyVO ){
					break;
				}
			}
			
			// 0になったら一番後ろに戻す
			PartyIndex--;
			if( PartyIndex < 0 ){
				PartyIndex = (SVO.party_list.party.Count - 1);
			}
				
			// Throws on an empty list, because the index becomes -1.
			return ( SVO.party_list.party[PartyIndex] );
	}
	
	/// <summary>
	/// "引数のパーティの1つ後ろのパーティ"を取得
	/// </summary>
	/// <returns>The next party V.</returns>
	/// <param name="a_PartyVO">A_ party V.</param>
	public static PartyVO GetNextPartyVO (PartyVO a_PartyVO)
	{
			int PartyIndex = 0;
			for( ; PartyIndex < SVO.party_list.party.Count; PartyIndex++ ){
				if( SVO.party_list.party[PartyIndex] == a_PartyVO ){
					break;
				}
			}
			
			// Wraps from the last party to the first; a party not in the list also gives index 0.
			PartyIndex++;
			if( PartyIndex >= SVO.party_list.party.Count ){
				PartyIndex = 0;
			}
			
			return ( SVO.party_list.party[PartyIndex] );
	}

	/// <summary>
	/// データのindexを返す.
	/// </summary>
	/// <returns>The party index.</returns>
	/// <param name="a_PartyVO">A_ party V.</param>
		public static int GetPartyIndex (PartyVO a_PartyVO)
		{
				for (int i = 0; i < SVO.party_list.party.Count; i++) {
						if (SVO.party_list.party [i] == a_PartyVO) {
								return i;
						}
				}

				// Returns 0 when nothing matches, which is indistinguishable from the first party.
				return 0;
		}

		public static int GetPartyIndex (int a_PartyNo)
		{
				for (int i = 0; i < SVO.party_list.party.Count; i++) {
						if (SVO.party_list.party [i].party_no == a_PartyNo) {
								return i;
						}
				}
				
				return 0;
		}

	/// <summary>
	/// パーティNoからVOを取得する
	/// </summary>
	/// <returns>The party V oby party no.</returns>
	/// <param name="a_PartyNo">A_ party no.</param>
	public static PartyVO GetPartyVoByPartyNo (int a_PartyNo)
	{
			for (int i = 0; i < SVO.party_list.party.Count; i++) {
					if (SVO.party_list.party [i].party_no == a_PartyNo) {
							return SVO.party_list.party [i];			
					}
			}
			return null;
	}
}
