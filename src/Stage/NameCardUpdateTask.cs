/*
 * Updates a name card on the server and, on success, rebuilds the local copy from the values that
 * were sent. SetParameter keeps the posted work data in _postData as well as packing it into
 * Params, because Parse reads it again to fill the cached card. Producer name, rank, level, PRP
 * and fan count come from the current user data rather than the response. The finished card is
 * then handed to the work data's name card store.
 */
namespace Stage
{
	using CodeStage.AntiCheat.ObscuredTypes;
	using LitJson;

	public class NameCardUpdateTask : BaseTask
	{
		public class NameCardUpdateTaskParam : BaseParam
		{
			// 名刺ID
			public string name_card_id = null;
			// 名刺情報
			public NameCardInfoParam name_card_info = new NameCardInfoParam();
		}

		/// <summary>
		/// Starts as an empty instance so Parse has an object to read even if SetParameter was not
		/// called; SetParameter replaces it with the caller's reference.
		/// </summary>
		private WorkNameCardSetPostTemData _postData = new WorkNameCardSetPostTemData();

		public NameCardUpdateTask()
		{
			this.type = ApiType.Type.NameCardUpdate;
		}

		public void SetParameter(string nameCardId, WorkNameCardSetPostTemData postData)
		{
			NameCardUpdateTaskParam param = new NameCardUpdateTaskParam();
			param.name_card_id = nameCardId;
			param.name_card_info.SetLocalWorkData(postData);
			this.Params = param;

			_postData = postData;
		}

		protected override int Parse()
		{
			int ret = base.Parse();
			if (ret != 1)
				return ret;

			WorkDataManager workData = SingletonMonoBehaviour<WorkDataManager>.instance;

			WorkUserData.UserData userData = workData.userData.userData;

			string nameCardId = string.Empty;
			bool bgVisible = false;
			bool signVisible = false;
			bool prpVisible = false;
			bool pLvVisible = false;
			bool fanVisible = false;
			bool pRankVisible = false;
			bool commentVisible = false;
			bool bgCardVisible = false;
			bool pNameCardIdVisible = false;
			bool pIdVisible = false;

			WorkNameCardData.NameCardData newData = new WorkNameCardData.NameCardData();

			var data = this.ResponseData["data"];
			// The ID returned by the server takes priority; the posted ID is used only when the
			// response omits it.
			if (data.Keys.Contains("name_card_id"))
			{
				nameCardId = (string)data["name_card_id"];
			}
			else
			{
				nameCardId = (string)_postData.nameCardId;
			}

			newData.nameCardId = nameCardId;
			newData.cardId = _postData.cardId;
			newData.emblemId1 = _postData.emblemId1;
			newData.emblemId2 = _postData.emblemId2;
			newData.emblemRank1 = _postData.emblemRank1;
			newData.emblemRank2 = _postData.emblemRank2;
			newData.bgId = _postData.bgId;

			// Each display flag below is read as 0 for hidden and 1 for shown; any other value
			// leaves its local at the false it was initialized with, so a flag of 2 hides that
			// element.
			int tmpVisibleFlag = 0;

			// 名刺IDの表示
			tmpVisibleFlag = _postData.nameCardIdEnabled;
			if (tmpVisibleFlag == 0)
			{
				pNameCardIdVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				pNameCardIdVisible = true;
			}

			// idの表示
			tmpVisibleFlag = _postData.viewIdEnabled;
			if (tmpVisibleFlag == 0)
			{
				pIdVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				pIdVisible = true;
			}

			// Prpの表示
			tmpVisibleFlag = _postData.prpEnabled;
			if (tmpVisibleFlag == 0)
			{
				prpVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				prpVisible = true;
			}

			// Lvの表示
			tmpVisibleFlag = _postData.plvEnabled;
			if (tmpVisibleFlag == 0)
			{
				pLvVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				pLvVisible = true;
			}

			// Fanの表示
			tmpVisibleFlag = _postData.fanEnabled;
			if (tmpVisibleFlag == 0)
			{
				fanVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				fanVisible = true;
			}

			// Rankの表示
			tmpVisibleFlag = _postData.rankEnabled;
			if (tmpVisibleFlag == 0)
			{
				pRankVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				pRankVisible = true;
			}

			// Commentの表示
			tmpVisibleFlag = _postData.commentEnabled;
			if (tmpVisibleFlag == 0)
			{
				commentVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				commentVisible = true;
			}

			// BGカードの表示
			tmpVisibleFlag = _postData.imgEnabled;
			if (tmpVisibleFlag == 0)
			{
				bgCardVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				bgCardVisible = true;
			}

			// カードの表示
			tmpVisibleFlag = _postData.cardEnabled;
			if (tmpVisibleFlag == 0)
			{
				bgVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				bgVisible = true;
			}

			// サインの表示
			tmpVisibleFlag = _postData.signEnabled;
			if (tmpVisibleFlag == 0)
			{
				signVisible = false;
			}
			else if (tmpVisibleFlag == 1)
			{
				signVisible = true;
			}

			newData.comment = _postData.comment;
			newData.framePos = _postData.placeType;
			newData.bgCardPosX = _postData.cardX;
			newData.bgCardPosY = _postData.cardY;
			newData.signPosX = _postData.signX;
			newData.signPosY = _postData.signY;

			// These values reflect the user data held when the response arrives, not anything in
			// the request.
			newData.pName = userData.userName;
			newData.pRank = userData.producerRank;
			newData.pLv = userData.level;
			newData.prp = userData.totalPrp;
			newData.fan = userData.fan;
			newData.bgCardVisible = bgCardVisible;

			newData.prpVisible = prpVisible;
			newData.pLvVisible = pLvVisible;
			newData.fanVisible = fanVisible;
			newData.pRankVisible = pRankVisible;
			newData.commentVisible = commentVisible;
			newData.cardVisible = bgVisible;
			newData.signVisible = signVisible;
			newData.nameCardIdVisible = pNameCardIdVisible;
			newData.idVisible = pIdVisible;

			// The card is passed to the store only after every field is filled, so the store never
			// receives a partly built card.
			workData.nameCardData.SetNameCard(newData);

			return ret;
		}

	}
}
