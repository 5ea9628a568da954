/// <summary>
/// アイテムのＶＯクラス
/// かぶり系判定機能使用のため member変数の継続チェックを行う事
/// </summary>
public class ItemVO
{
		/// <summary>
		/// 通常コンストラクタ
		/// </summary>
		/// <param name="a_item_id">A_item identifier.</param>
		/// <param name="a_item_type">A_item type.</param>
		/// <param name="a_param">A_param.</param>
		/// <param name="a_validation_to_time">A_validation to time.</param>
		/// <param name="a_cnt">A_cnt.</param>
		public ItemVO (string a_item_id, string a_item_type, int a_param, long a_validation_to_time, int a_cnt)
		{
				// The master record is looked up once here. Later SetParam and SetCount calls do
				// not refresh it.
				this.item_id = a_item_id;
				this.item_type = a_item_type;
				this.param = a_param;
				this.validation_to_time = a_validation_to_time;
				this.cnt = a_cnt;
				
				// 生成時には new要素は無視する
				this.IsNew = false;
				
				// master 関係
				this.m_item_mast_VO = item_mast_Proxy.GetItemMasterFromID (a_item_id);
		}
		
		/// <summary>
		/// 使用しているマスタデータから作る用のコンストラクタ
		/// </summary>
		/// <param name="itemMastVO">Item mast V.</param>
		public ItemVO (item_mast_VO itemMastVO)
		{
				// Builds a zero-count entry from master data. param and validation_to_time are
				// reset to 0.
				this.item_id = itemMastVO.item_id;
				this.item_type = itemMastVO.item_type;
				this.param = 0;
				this.validation_to_time = 0;
				this.cnt = 0;
				
				// 生成時には new要素は無視する
				this.IsNew = false;
				
				// master 関係
				this.m_item_mast_VO = item_mast_Proxy.GetItemMasterFromID (this.item_id);
		}

		public string item_id { get; private set; }

		public string item_type { get; private set; }

		public int param { get; private set; }

		public long validation_to_time { get; set; }

		public int cnt { get; set; }

		public bool IsNew { get; set; }
		
		public item_mast_VO m_item_mast_VO {get;private set;}
	
		/// <summary>
		/// アイテムのパラメータを設定する
		/// </summary>
		/// <param name="a_param">アイテムのパラメータ.</param>
		public void SetParam (int a_param)
		{
				this.param = a_param;
		}

		/// <summary>
		/// アイテムの個数を設定する
		/// </summary>
		/// <param name="a_cnt">アイテムの所持数.</param>
		public void SetCount (int a_cnt)
		{
				this.cnt = a_cnt;
		}

		/// <summary>
		/// アイテムを追加する
		/// </summary>
		public void AddItem ()
		{
				// No bounds are applied, so RemoveItem can take cnt below zero.
				this.cnt++;
		}

		/// <summary>
		/// アイテムを減らす
		/// </summary>
		public void RemoveItem ()
		{
				this.cnt--;
		}
}
