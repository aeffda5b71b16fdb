using System.Collections;

namespace Stage
{
	/// <summary>
	/// One master table. A table is built either on its group's database, reading rows on request,
	/// or from a preloaded list of rows (each an ArrayList of strings in column order).
	/// </summary>
	public abstract class AbstractMasterData
	{
		/// <summary>
		/// Categories of items given as presents (item_data category, GameDefine.eItemCategory).
		/// The gift is category 7 (the exchange screen's gift filter), which eItemCategory notes as
		/// the gathering-spot item. The code shows no number for the rest: they take numbers past
		/// eItemCategory's.
		/// </summary>
		public enum ePresentCategory
		{
			MEMORY_PHOTO = 11,	// guess: no number in the code
			EXPLORE_ITEM = (int)GameDefine.eItemCategory.Give_Present,
			GIFT = (int)GameDefine.eItemCategory.Give_Present,
			CHARA_SEED = 12,	// guess: no number in the code
			COIN = 13,	// guess: no number in the code
		}

		public AbstractMasterData(AbstractMasterDatabase db)
		{
		}

		public AbstractMasterData(ArrayList list)
		{
		}

		public virtual void Unload()
		{
		}
	}
}
