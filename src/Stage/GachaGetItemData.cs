/*
 * Holds one item won from a gacha: its item number, how many were given, and whether it is new,
 * where any positive isNew argument counts as new.
 */
namespace Stage
{
	/// <summary>
	/// ガチャアイテム取得情報.
	/// </summary>
	public class GachaGetItemData : GachaGetDataBase
	{
		/// <summary>
		/// ガチャ報酬種類.
		/// </summary>
		override public GameDefine.eRewardType getRewardType
		{
			get
			{
				return GameDefine.eRewardType.Item;
			}
		}
		public int itemNo { get; private set; }
		public int number { get; private set; }
		public bool isNew { get; private set; }
		/// <summary>
		/// 生成.
		/// </summary>
		public GachaGetItemData(int itemNo, int number, int isNew) {
			this.itemNo = itemNo;
			this.number = number;
			if (isNew > 0)
			{
				this.isNew = true;
			}
			else
			{
				this.isNew = false;
			}

		}
	}
}
