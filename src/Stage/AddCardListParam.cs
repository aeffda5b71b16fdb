/*
 * Request body for adding cards: each entry gives card id, level, step, love, skill level and
 * count.
 */
namespace Stage
{
	public class AddCardListParam : BaseParam
	{
		public CardData[] add_card_list;
		public bool is_present;
		public class CardData
		{
			public int card_id;
			public int level;
			public int step;
			public int love;
			public int skill_level;
			public int num;
		}
	}

}
