/*
 * Fetches one other producer's name card by its id and stores it as the only entry of TempData's
 * shared card list, the same list the list tasks fill. Parse copies the user info, card fields and
 * PRP into a NameCardListTempData. It writes the distribution type and exchange state to
 * nameCardTempState, and the card counts and the user's own card id to nameCardTempData. Each
 * top-level field is written only when its key is present.
 */
using System;
using LitJson;

namespace Stage
{
	/// <summary>
	/// 他プロデューサーのプロフィールカード詳細
	/// </summary>
	public class NameCardOtherTask : BaseTask
	{
		public NameCardOtherTask ()
		{
			type = ApiType.Type.NameCardOther;
		}


		//===================================================================================
		/// <summary>
		/// パラメータセット
		/// </summary>
		//===================================================================================
		public void SetParameter ( string otherNameCardId )
		{
			// NameCardOtherTaskParam is declared at the end of this file and carries only the card
			// id.
			NameCardOtherTaskParam param = new NameCardOtherTaskParam ();

			param.name_card_id = otherNameCardId;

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
				// Any result other than 1 returns at once and leaves the shared list unchanged.
				return resultCode;
			}

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			JsonData jsonData = this.ResponseData["data"];
			if (jsonData.Keys.Contains ("other_name_card_info")) {
				JsonData other_name_card_info = jsonData ["other_name_card_info"];

				TempData.NameCardListTempData nameCardListTemp = new TempData.NameCardListTempData ();

				// ユーザー情報
				if (other_name_card_info.Keys.Contains ("user_info")) {
					JsonData userInfo = other_name_card_info ["user_info"];

					// Unlike the list tasks, only the name, level, fan, rank and viewer id are
					// read here.
					nameCardListTemp._name = (string)userInfo ["name"];
					nameCardListTemp._userLevel = (int)userInfo ["level"];
					nameCardListTemp._fan = (int)userInfo ["fan"];
					nameCardListTemp._producerRank = (int)userInfo ["producer_rank"];

					if (userInfo.Keys.Contains ("viewer_id")) {
						nameCardListTemp._vId = userInfo["viewer_id"].ToInt();
					}
				}

				// プロフィールカード
				if (other_name_card_info.Keys.Contains ("name_card_info")) {
					JsonData nameCardInfo = other_name_card_info ["name_card_info"];

					// The ids, bg, every *_enabled value and the comment are required; only the
					// two emblem ranks are checked for presence.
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

					// The layout is read without a key check, so it must accompany name_card_info.
					JsonData layout = nameCardInfo ["layout"];

					nameCardListTemp._placeType = (int)layout ["place_type"];
					nameCardListTemp._cardX = (int)layout ["card_x"];
					nameCardListTemp._cardY = (int)layout ["card_y"];
					nameCardListTemp._signX = (int)layout ["sign_x"];
					nameCardListTemp._signY = (int)layout ["sign_y"];
				}

				// PRP
				if (other_name_card_info.Keys.Contains ("prp")) {
					nameCardListTemp._prp = other_name_card_info ["prp"].ToInt();
				}

				//配布タイプ
				if (other_name_card_info.Keys.Contains ("distribution_type")) {
					// This goes to nameCardTempState, not to nameCardTempData, which is where
					// NameCardLoadTask stores its distribution type.
					SingletonMonoBehaviour<TempData>.instance.nameCardTempState._distributionType = (int)other_name_card_info ["distribution_type"];
				}


				// リストに追加
				tempData.nameCardListTempList.Clear ();
				// The list is cleared right before the add, so afterwards it holds exactly this
				// one card. When other_name_card_info is absent, the list is left as it was.
				tempData.nameCardListTempList.Add (nameCardListTemp);
			}

			//所持枚数
			if( jsonData.Keys.Contains("name_card_num") ){
				tempData.nameCardTempData._nameCardNum = jsonData["name_card_num"].ToInt();
			}
			//最大所持枚数
			if( jsonData.Keys.Contains("name_card_max") ){
				tempData.nameCardTempData._nameCardMaxNum = jsonData["name_card_max"].ToInt();
			}

			//交換状況
			if( jsonData.Keys.Contains("exchange_state") ){
				JsonData exchangeState = jsonData["exchange_state"];
				// The whole exchange_state node is cast directly to int.
				tempData.nameCardTempState._exchangeState = (int)exchangeState;
			}

			//自分のプロフィールカード情報
			if( jsonData.Keys.Contains("name_card_id") ){
				// The id is taken with ToString rather than a string cast, so a numeric JSON value
				// is also stored as text.
				tempData.nameCardTempData._myNameCardId = jsonData["name_card_id"].ToString();
			}

			return resultCode;
		}
	}

	public class NameCardOtherTaskParam : BaseParam
	{
		/// <summary>
		/// The id of the card to fetch, set by SetParameter.
		/// </summary>
		public string name_card_id;
	}
}
