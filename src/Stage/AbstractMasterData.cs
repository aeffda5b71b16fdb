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
		/// Categories of items given as presents (item_data category).
		/// </summary>
		public enum ePresentCategory
		{
			MEMORY_PHOTO,
			EXPLORE_ITEM,
			GIFT,
			CHARA_SEED,
			COIN,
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
