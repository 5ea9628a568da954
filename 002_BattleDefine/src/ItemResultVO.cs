/// <summary>
/// ガチャ等でアイテム所持数が変化した際の前提系アイテム取得クラス
/// </summary>
public class ItemResultVO
{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="a_itemId">A_item identifier.</param>
		/// <param name="a_itemType">A_item type.</param>
		/// <param name="a_param">A_param.</param>
		/// <param name="a_cntBefore">A_cnt before.</param>
		/// <param name="a_cntAfter">A_cnt after.</param>
		public ItemResultVO (string a_itemId, string a_itemType, int a_param, int a_cntBefore, int a_cntAfter)
		{
				// Holds an item's count before and after a change. Both counts are kept so the
				// difference can be shown.
				this.itemId = a_itemId;
				this.itemType = a_itemType;
				this.param = a_param;
				this.cntBefore = a_cntBefore;
				this.cntAfter = a_cntAfter;
		}

		public string itemId { get; private set; }

		public string itemType { get; private set; }

		public int param { get; private set; }

		public int cntBefore { get; private set; }

		public int cntAfter { get; private set; }
}
