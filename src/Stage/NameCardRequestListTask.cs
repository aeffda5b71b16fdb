/*
 * Loads the cards whose owners have sent the user exchange requests, rebuilds TempData's shared
 * card list from them, and reports each leader card id to the panel given at construction. No
 * request parameters are set here. Parse fills one NameCardListTempData per entry with the user
 * info, leader card, card fields, PRP and request time. It updates the owned card count only when
 * the exchange list is present.
 */
using System;
using LitJson;

namespace Stage
{
	/// <summary>
	/// 交換申請が来ているプロフィールカード一覧
	/// </summary>
	public class NameCardRequestListTask : BaseTask
	{
		/// <summary>
		/// Supplied by the constructor; Parse calls it for every entry that has a leader card.
		/// </summary>
		private NameCardRequestPanel _nameCardRequestPanel;

		public NameCardRequestListTask (NameCardRequestPanel panel)
		{
			type = ApiType.Type.NameCardRequestList;

			_nameCardRequestPanel = panel;
		}

		//===================================================================================
		/// <summary>
		/// パース処理
		/// </summary>
		//===================================================================================
		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			// Any result other than 1 returns before any shared data is touched.
			if (resultCode != 1) {
				return resultCode;
			}

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			JsonData jsonData = this.ResponseData["data"];

			if (jsonData.Keys.Contains ("exchange_list")) {
				JsonData exchange_list = jsonData ["exchange_list"];

				// Clearing happens only when exchange_list exists; otherwise the previous list
				// stays.
				tempData.nameCardListTempList.Clear ();

				for (int i = 0; i < exchange_list.Count; i++) {
					JsonData nameCardData = exchange_list [i];

					// Entries here are not given an _index, so it keeps its default.
					TempData.NameCardListTempData nameCardListTemp = new TempData.NameCardListTempData ();

					// ユーザー情報
					if (nameCardData.Keys.Contains ("user_info")) {
						JsonData userInfo = nameCardData ["user_info"];

						nameCardListTemp._name = (string)userInfo ["name"];
						// DateTime.Parse throws FormatException when a time string cannot be read.
						nameCardListTemp._lastLoginTime = DateTime.Parse ((string)userInfo ["last_login_time"]);
						nameCardListTemp._userLevel = (int)userInfo ["level"];
						nameCardListTemp._userComment = (string)userInfo ["comment"];
						nameCardListTemp._createTime = DateTime.Parse ((string)userInfo ["create_time"]);
						nameCardListTemp._fan = (int)userInfo ["fan"];
						nameCardListTemp._producerRank = (int)userInfo ["producer_rank"];

						if (userInfo.Keys.Contains ("emblem_id")) {
							nameCardListTemp._emblemId = (int)userInfo ["emblem_id"];
						}

						if (userInfo.Keys.Contains ("emblem_ex_value")) {
							nameCardListTemp._emblemRank = (int)userInfo ["emblem_ex_value"];
						}

						if (userInfo.Keys.Contains ("viewer_id")) {
							nameCardListTemp._vId = userInfo["viewer_id"].ToInt();
						}
					}

					// リーダーカード
					if (nameCardData.Keys.Contains ("leader_card_info")) {
						JsonData leaderCardInfo = nameCardData ["leader_card_info"];

						nameCardListTemp._cardId = (int)leaderCardInfo ["card_id"];
						nameCardListTemp._cardLevel = (int)leaderCardInfo ["level"];
						nameCardListTemp._cardStep = (int)leaderCardInfo ["step"];
						nameCardListTemp._cardLove = (int)leaderCardInfo ["love"];
						nameCardListTemp._cardSkillLevel = (int)leaderCardInfo ["skill_level"];

						// Leader card ids reach the panel in list order.
						_nameCardRequestPanel.AddCardId(nameCardListTemp._cardId);
					}

					// プロフィールカード
					if (nameCardData.Keys.Contains ("name_card_info")) {
						JsonData nameCardInfo = nameCardData ["name_card_info"];

						nameCardListTemp._nameCardId = (string)nameCardInfo ["name_card_id"];
						nameCardListTemp._cardIconId = (int)nameCardInfo ["card_id"];
						nameCardListTemp._emblemId1 = (int)nameCardInfo ["emblem_id_1"];

						if(nameCardInfo.Keys.Contains("emblem_rank_1")){
							nameCardListTemp._emblemRank1 = (int)nameCardInfo ["emblem_rank_1"];
						}

						nameCardListTemp._emblemId2 = (int)nameCardInfo ["emblem_id_2"];

						if(nameCardInfo.Keys.Contains("emblem_rank_2")){
							nameCardListTemp._emblemRank2 = (int)nameCardInfo ["emblem_rank_2"];
						}

						nameCardListTemp._bgId = (int)nameCardInfo ["bg_id"];
						nameCardListTemp._idEnabled = (int)nameCardInfo ["id_enabled"];
						nameCardListTemp._viewIdEnabled = (int)nameCardInfo ["viewer_id_enabled"];
						nameCardListTemp._prpEnabled = (int)nameCardInfo ["prp_enabled"];
						nameCardListTemp._plvEnabled = (int)nameCardInfo ["plv_enabled"];
						nameCardListTemp._fanEnabled = (int)nameCardInfo ["fan_enabled"];
						nameCardListTemp._rankEnabled = (int)nameCardInfo ["rank_enabled"];
						nameCardListTemp._commentEnabled = (int)nameCardInfo ["comment_enabled"];
						nameCardListTemp._cardEnabled = (int)nameCardInfo ["card_enabled"];
						nameCardListTemp._signEnabled = (int)nameCardInfo ["sign_enabled"];
						nameCardListTemp._imgEnabled = (int)nameCardInfo ["img_enabled"];
						nameCardListTemp._comment = (string)nameCardInfo ["comment"];

						// Unlike NameCardOtherListTask, the layout is optional here; without it
						// the positions keep their defaults.
						if( nameCardInfo.Keys.Contains( "layout" ) ){
							JsonData layout = nameCardInfo ["layout"];

							nameCardListTemp._placeType = (int)layout ["place_type"];
							nameCardListTemp._cardX = (int)layout ["card_x"];
							nameCardListTemp._cardY = (int)layout ["card_y"];
							nameCardListTemp._signX = (int)layout ["sign_x"];
							nameCardListTemp._signY = (int)layout ["sign_y"];
						}
					}

					// PRP
					if (nameCardData.Keys.Contains ("prp")) {
						// PRP is read with ToInt; when the key is missing, the default is kept.
						nameCardListTemp._prp = nameCardData ["prp"].ToInt();
					}

					//申請日時
					if (nameCardData.Keys.Contains ("request_time")) {
						// The request time is stored as a long.
						nameCardListTemp._exchangeRequestTime = nameCardData ["request_time"].ToLong();
					}

					// リストに追加
					tempData.nameCardListTempList.Add (nameCardListTemp);
				}

				//所持枚数
				if( jsonData.Keys.Contains("name_card_num") ){
					// This check sits inside the exchange_list block, so the count is updated only
					// when that list is present.
					tempData.nameCardTempData._nameCardNum = jsonData["name_card_num"].ToInt();
				}
			}

			return resultCode;
		}
	}
}
