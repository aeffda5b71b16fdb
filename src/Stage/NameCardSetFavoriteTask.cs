/*
 * Marks the given name cards as favorites on the server and mirrors the result into the shared
 * TempData cache. Parse walks each ID the server reports as succeeded and assigns _favorite 1 to
 * every cached list entry with that ID. It then records how many IDs succeeded.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;
	using System.Collections.Generic;

	public class NameCardSetFavoriteTask : BaseTask
	{
		public class NameCardSetFavoriteTaskParam : BaseParam
		{
			// お気に入り設定する名刺ID
			public string[] name_card_ids;
		}

		public NameCardSetFavoriteTask()
		{
			this.type = ApiType.Type.NameCardFavorite;
		}

		public void SetParameter(string[] nameCardIds)
		{
			NameCardSetFavoriteTaskParam param = new NameCardSetFavoriteTaskParam();
			param.name_card_ids = nameCardIds;
			this.Params = param;

		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			JsonData data = this.ResponseData["data"];

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			List<TempData.NameCardListTempData> tempDataList = tempData.nameCardListTempList;
			// When the response has no success list, no entry changes and the previous success
			// count stays.
			if (data.Keys.Contains("success_name_card_ids"))
			{
				var successNameCardIds = data["success_name_card_ids"];
				for (int i = 0; i < successNameCardIds.Count; i++)
				{
					string nameCardId = successNameCardIds[i].ToString();
					for (int j = 0; j < tempDataList.Count; j++)
					{
						var postData = tempDataList[j];
						if (nameCardId == postData._nameCardId)
						{
							postData._favorite = 1;
						}
					}
				}

				tempData.nameCardTempData._successNameCardIdCount = successNameCardIds.Count;
			}


			return ret;
		}
	}
}
