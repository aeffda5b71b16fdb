/*
 * Sends the list of name card IDs to clear as favorites and, on a successful response, clears the
 * favorite flag on the matching cached list entries. SetParameter must run before the request so
 * Params holds the IDs. Parse then reads the server's success list and stores its count in the
 * shared TempData singleton.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;
	using System.Collections.Generic;

	public class NameCardSetFavoriteCancelTask : BaseTask
	{
		public class NameCardSetFavoriteCancelTaskParam : BaseParam
		{
			// 非お気に入り設定する名刺ID
			public string[] name_card_ids;
		}

		public NameCardSetFavoriteCancelTask()
		{
			this.type = ApiType.Type.NameCardFavoriteCancel;
		}

		public void SetParameter(string[] nameCardIds)
		{
			NameCardSetFavoriteCancelTaskParam param = new NameCardSetFavoriteCancelTaskParam();
			param.name_card_ids = nameCardIds;
			this.Params = param;

		}

		protected override int Parse()
		{
			int ret = base.Parse();
			// Any result other than 1 is returned as is, leaving the cached list and the success
			// count untouched.
			if (ret != 1)
				return ret;

			JsonData data = this.ResponseData["data"];

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			List<TempData.NameCardListTempData> tempDataList = tempData.nameCardListTempList;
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
							postData._favorite = 0;
						}
					}
				}

				tempData.nameCardTempData._successNameCardIdCount = successNameCardIds.Count;
			}


			return ret;
		}
	}
}
