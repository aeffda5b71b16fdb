/*
 * Sends a list of cards to add, with a present flag.
 */
namespace Stage
{
	public class AddCardListTask : BaseTask
	{
		public AddCardListTask()
		{
			type = ApiType.Type.AddCardList;
		}

		public void SetParameter(AddCardListParam.CardData[] add_card_list, bool is_present)
		{
			AddCardListParam param = new AddCardListParam();
			param.add_card_list = add_card_list;
			param.is_present = is_present;
			// Params must be set before the request goes out, since it carries the card array and
			// flag.
			Params = param;
		}

		/// <summary>
		/// Any base result other than 1 is passed straight back, and only a result of 1 logs the
		/// response JSON.
		/// </summary>
		protected override int Parse()
		{
			Debug.Log("UpdateItemListTask.Parse");
			var ret = base.Parse();
			if (ret != 1)
			{
				return ret;
			}

			Debug.Log(ResponseData.ToJson());
			return ret;
		}

	}
}
