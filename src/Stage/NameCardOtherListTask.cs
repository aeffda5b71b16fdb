/*
 * Requests one page of other producers' name cards with a sort type, descending flag and page
 * number, and rebuilds TempData's shared card list from the response. SetParameter stores the
 * panel and page that Parse later uses, so it has to run before the response is parsed. Parse
 * builds one NameCardListTempData per entry and passes each leader card id to the panel. After the
 * entries, it updates the owned and maximum card counts, sets the panel's current page, and saves
 * the server timestamp as the top-view time that NameCardLoadTask sends later.
 */
using System;
using LitJson;

namespace Stage
{
	/// <summary>
	/// 他プロデューサーのプロフィールカード一覧
	/// </summary>
	public class NameCardOtherListTask : BaseTask
	{
		public class NameCardOtherListTaskParam : BaseParam
		{
			public int sort_type;
			public int desc_flag;
			public int page;
		}

		/// <summary>
		/// Set only by SetParameter; Parse dereferences it both for leader cards and for the page
		/// number.
		/// </summary>
		private NameCardListPanel _nameCardListPanel;
		/// <summary>
		/// Starts at 1 and is replaced by the page passed to SetParameter.
		/// </summary>
		private int _page = 1;

		public NameCardOtherListTask ()
		{
			type = ApiType.Type.NameCardOtherList;
		}

		//===================================================================================
		/// <summary>
		/// パラメータセット
		/// </summary>
		//===================================================================================
		public void SetParameter ( NameCardListPanel panel, int sortType, int descFlag, int page )
		{
			NameCardOtherListTaskParam param = new NameCardOtherListTaskParam ();

			param.sort_type = sortType;
			param.desc_flag = descFlag;
			param.page = page;

			_page = page;
			_nameCardListPanel = panel;

			Params = param;
		}


		//===================================================================================
		/// <summary>
		/// パース処理
		/// </summary>
		//===================================================================================
		protected override int Parse ()
		{
			int resultCode = base.Parse ();
			if (resultCode != 1) {
				return resultCode;
			}

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			JsonData jsonData = this.ResponseData["data"];

			if (jsonData.Keys.Contains ("other_name_card_list")) {
				JsonData other_name_card_list = jsonData ["other_name_card_list"];

				// The shared list is cleared only when other_name_card_list is present; otherwise
				// the earlier contents stay.
				tempData.nameCardListTempList.Clear ();

				// Entries are added in response order, and each is given its position i as _index.
				for (int i = 0; i < other_name_card_list.Count; i++) {
					JsonData nameCardData = other_name_card_list [i];

					TempData.NameCardListTempData nameCardListTemp = new TempData.NameCardListTempData ();

					// ユーザー情報
					if (nameCardData.Keys.Contains ("user_info")) {
						JsonData userInfo = nameCardData ["user_info"];

						nameCardListTemp._name = (string)userInfo ["name"];
						// Both times are parsed from strings with DateTime.Parse, which throws
						// FormatException on text it cannot read.
						nameCardListTemp._lastLoginTime = DateTime.Parse ((string)userInfo ["last_login_time"]);
						nameCardListTemp._userLevel = (int)userInfo ["level"];
						nameCardListTemp._userComment = (string)userInfo ["comment"];
						nameCardListTemp._createTime = DateTime.Parse ((string)userInfo ["create_time"]);
						nameCardListTemp._fan = userInfo ["fan"].ToInt();
						nameCardListTemp._producerRank = (int)userInfo ["producer_rank"];

						// The emblem, emblem rank and viewer id are optional and keep their
						// defaults when missing.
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

						// Every leader card id is passed to the panel in list order; repeated ids
						// are not filtered here.
						_nameCardListPanel.AddCardId(nameCardListTemp._cardId);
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

						// Here the layout is read without a key check, so it must be present
						// whenever name_card_info is.
						JsonData layout = nameCardInfo ["layout"];

						nameCardListTemp._placeType = (int)layout ["place_type"];
						nameCardListTemp._cardX = (int)layout ["card_x"];
						nameCardListTemp._cardY = (int)layout ["card_y"];
						nameCardListTemp._signX = (int)layout ["sign_x"];
						nameCardListTemp._signY = (int)layout ["sign_y"];
					}

					// PRP
					if (nameCardData.Keys.Contains ("prp")) {
						nameCardListTemp._prp = (int)nameCardData ["prp"];
					}

					// お気に入りフラグ
					if (nameCardData.Keys.Contains ("favorite_flag")) {
						nameCardListTemp._favorite = (int)nameCardData ["favorite_flag"];
					}

					//交換日時
					if (nameCardData.Keys.Contains ("exchanged_time")) {
						// The exchange time is kept as a long, not converted to DateTime like the
						// user times.
						nameCardListTemp._exchangedTime = nameCardData ["exchanged_time"].ToLong();
					}

					// index
					nameCardListTemp._index = i;

					// リストに追加
					tempData.nameCardListTempList.Add (nameCardListTemp);
				}
			}

			//所持枚数
			if( jsonData.Keys.Contains("name_card_num") ){
				tempData.nameCardTempData._nameCardNum = jsonData["name_card_num"].ToInt();
			}
			//最大所持枚数
			if( jsonData.Keys.Contains("name_card_max") ){
				tempData.nameCardTempData._nameCardMaxNum = jsonData["name_card_max"].ToInt();
			}
			// The page is stored on the panel even when the response held no list.
			_nameCardListPanel.nowPageNum = _page;

			// After each successful parse, the server timestamp is saved as the new top-view time.
			SingletonMonoBehaviour<LocalData>.instance.nameCardSaveData.SaveNameCardTopViewTime( TimeUtil.GetServerTimeStamp() );

			return resultCode;
		}
	}
}
