/*
 * Builds the request for the name card load API and, after a successful response, copies the
 * returned data into shared singleton stores. SetParametr sends the top-view time kept in
 * LocalData and, when NameCardDefine.VER_250_ENABLE is set after the TempData version check, a
 * profile info flag of 1. Parse fills the selected friend entry from the leader card, builds a
 * NameCardData from the server's layout and visibility flags combined with the current user's own
 * stats, and then updates counters and feature switches. The leader card block runs before the
 * name card block, so a name card with card id 0 can fall back to the leader card from the same
 * response.
 */
using System;
using LitJson;

namespace Stage
{
	/// <summary>
	/// プロフィールカード内容取得
	/// ネームプレートのデータ取得
	/// </summary>
	public class NameCardLoadTask : BaseTask
	{
		public class NameCardLoadTaskParam : BaseParam
		{
			/// <summary>
			/// Sent as a long; it is the value NameCardOtherListTask saves as the top-view time
			/// after a list load.
			/// </summary>
			public long name_card_view_time;
			/// <summary>
			/// Stays at its default of 0 unless VER_250_ENABLE is set when SetParametr runs.
			/// </summary>
			public int profile_info_flag;
		}

		public NameCardLoadTask ()
		{
			type = ApiType.Type.NameCardLoad;
		}

		//===================================================================================
		/// <summary>
		/// パラメータセット
		/// </summary>
		//===================================================================================
		public void SetParametr ()
		{
			NameCardLoadTaskParam param = new NameCardLoadTaskParam ();

			param.name_card_view_time = ( long )SingletonMonoBehaviour<LocalData>.instance.nameCardSaveData.nameCardTopViewTime;

			// This check runs before VER_250_ENABLE is tested, so the test below sees whatever
			// state the check leaves.
			SingletonMonoBehaviour<TempData>.instance.nameCardTempData.CheckEnableV250 ();

			if( NameCardDefine.VER_250_ENABLE ){
				param.profile_info_flag = 1;
			}

			// Params is assigned only after every field is filled in.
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
			// Any result other than 1 returns at once, and no shared data is changed.
			if (resultCode != 1) {
				return resultCode;
			}

			WorkDataManager workDataManager = SingletonMonoBehaviour<WorkDataManager>.instance;
			WorkUserData.UserData workUserData = workDataManager.userData.userData;

			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			JsonData json_data = this.ResponseData ["data"];


			// プロデューサーランク専用絆レベル（プロフィールページに設置したカード情報です）
			if( json_data.Keys.Contains( "leader_card_info" ) ){

				JsonData leader_card_info = json_data["leader_card_info"];

				TempData.FriendTempData friendTempData = SingletonMonoBehaviour<TempData>.instance.selectFriendTemp;

				friendTempData.Reset();
				// A new CardData replaces the old one, so no field from an earlier friend
				// selection carries over into this leader card.
				friendTempData.cardData = new WorkCardData.CardData();
				friendTempData.cardData.SetCardId( leader_card_info["card_id"].ToInt() );
				friendTempData.cardData.step = leader_card_info["step"].ToInt();
				friendTempData.cardData.love = leader_card_info["love"].ToInt();
				friendTempData.cardData.SetLiveSkillLevel( leader_card_info["skill_level"].ToInt() );
				friendTempData.cardData.level = leader_card_info["level"].ToInt();
			}

			// プロフィールカード保存機能
			if( NameCardDefine.VER_250_ENABLE ){
				// 一旦、非対応にする
				GameDefine.NAME_CARD_CAPTURE_ENABLE = false;

				// プロフィールカード保存
				if( json_data.Keys.Contains("name_card_capture_enabled") ){
					// The capture flag is first forced to false and becomes true only for a value
					// of exactly 1. For example, 0 or 2 both leave it false. When VER_250_ENABLE
					// is off, the flag keeps its previous value.
					int res = json_data["name_card_capture_enabled"].ToInt();
					GameDefine.NAME_CARD_CAPTURE_ENABLE = ( res == 1 );
				}
			}


			// プロフィールカード詳細
			if( json_data.Keys.Contains("name_card_info") ){
				JsonData cardData = json_data["name_card_info"];

				// The ten flags start false and become true only when the matching *_enabled field
				// equals exactly 1.
				bool cardEnable = false;
				bool signEnable = false;
				bool bgCardEnable = false;
				bool prpEnable = false;
				bool pLvEnable = false;
				bool fanEnable = false;
				bool pRankEnable = false;
				bool commentEnable = false;
				bool idEnable = false;
				bool vIdEnable = false;

				WorkNameCardData.NameCardData nameCardData = new WorkNameCardData.NameCardData();

				// The id, card, both emblem ids, bg_id, comment and all *_enabled fields are read
				// without a key check; only the emblem ranks and the layout are optional.
				nameCardData.nameCardId = (string)cardData["name_card_id"];
				nameCardData.cardId = (int)cardData["card_id"];
				nameCardData.emblemId1 = (int)cardData["emblem_id_1"];

				// When a rank is absent, the NameCardData default is kept.
				if( cardData.Keys.Contains("emblem_rank_1") ){
					nameCardData.emblemRank1 = (int)cardData["emblem_rank_1"];
				}

				nameCardData.emblemId2 = (int)cardData["emblem_id_2"];

				if( cardData.Keys.Contains("emblem_rank_2") ){
					nameCardData.emblemRank2 = (int)cardData["emblem_rank_2"];
				}

				nameCardData.bgId = (int)cardData["bg_id"];

				// 所持エンブレムでいいか？
				if( string.IsNullOrEmpty( nameCardData.nameCardId ) ){
					// An empty card id becomes "0". If emblem 1 is also 0, the user's current
					// emblem is used instead. For example, with emblemId 5 the card gets emblemId1
					// = 5 and emblemRank1 = haveEmblemDic[5].
					nameCardData.nameCardId = "0";

					if( nameCardData.emblemId1 == 0 ){
            nameCardData.emblemId1 = workUserData.emblemId;
            nameCardData.emblemRank1 = workUserData.haveEmblemDic[ workUserData.emblemId ];
					}
				}

				if( (int)cardData["id_enabled"] == 1 )			{ idEnable = true; }
				if( (int)cardData["viewer_id_enabled"] == 1 )	{ vIdEnable = true; }
				if( (int)cardData["prp_enabled"] == 1 )			{ prpEnable = true; }
				if( (int)cardData["plv_enabled"] == 1 )			{ pLvEnable = true; }
				if( (int)cardData["fan_enabled"] == 1 )			{ fanEnable = true; }
				if( (int)cardData["rank_enabled"] == 1 )		{ pRankEnable = true; }
				if( (int)cardData["comment_enabled"] == 1 )	{ commentEnable = true; }
				if( (int)cardData["img_enabled"] == 1 )			{ bgCardEnable = true; }
				if( (int)cardData["card_enabled"] == 1 )		{ cardEnable = true; }
				if( (int)cardData["sign_enabled"] == 1 )		{ signEnable = true; }

				nameCardData.comment = (string)cardData["comment"];

				// Without a layout object, the frame, card and sign positions keep their defaults.
				if( cardData.Keys.Contains("layout") ){
					JsonData layout = cardData["layout"];

					nameCardData.framePos	= (int)layout["place_type"];
					nameCardData.bgCardPosX	= (int)layout["card_x"];
					nameCardData.bgCardPosY	= (int)layout["card_y"];
					nameCardData.signPosX	= (int)layout["sign_x"];
					nameCardData.signPosY	= (int)layout["sign_y"];
				}

				//背景未対応のお客様のために設定
				if( nameCardData.bgId == 0 ){
					// A bg_id of 0 is replaced by the fixed id 1001, so a stored card never has
					// background 0.
					nameCardData.bgId = 1001;
				}

				if( nameCardData.cardId == 0 ){
					// A card id of 0 takes the selected friend's card id, which the
					// leader_card_info block above sets when that key is present.
					int cardId = ( int )tempData.selectFriendTemp.cardData.GetCardId();
					nameCardData.cardId = cardId;
				}

				if( string.IsNullOrEmpty( nameCardData.comment ) ){
					// A null comment is turned into an empty string, so later readers always get a
					// non-null value.
					nameCardData.comment = string.Empty;
				}

				// Name, rank, level, PRP and fan come from the local user data, not from the
				// response.
				nameCardData.pName = workUserData.userName;
				nameCardData.pRank = workUserData.producerRank;
				nameCardData.pLv = workUserData.level;
				nameCardData.prp = workUserData.totalPrp;
				nameCardData.fan = workUserData.fan;


				nameCardData.bgCardVisible = bgCardEnable;
				nameCardData.prpVisible = prpEnable;
				nameCardData.pLvVisible = pLvEnable;
				nameCardData.fanVisible = fanEnable;
				nameCardData.pRankVisible = pRankEnable;
				nameCardData.commentVisible = commentEnable;
				nameCardData.cardVisible = cardEnable;
				nameCardData.signVisible = signEnable;
				nameCardData.nameCardIdVisible = idEnable;
				nameCardData.idVisible = vIdEnable;

				workDataManager.nameCardData.SetNameCard( nameCardData );
			}

			//承認待ち数
			if( json_data.Keys.Contains("approval_pending_count") ){
				// Each counter below is written only when its key is present; otherwise it keeps
				// the value from an earlier load.
				tempData.nameCardTempData.approvalPendingCount = json_data["approval_pending_count"].ToInt();
			}

			//新規交換申請件数
			if( json_data.Keys.Contains("new_exchange_count") ){
				tempData.nameCardTempData.newExchangeCount = json_data["new_exchange_count"].ToInt();
			}

			//交換タイプ
			if( json_data.Keys.Contains("exchange_type") ){
				tempData.nameCardTempData._exchangeType = json_data["exchange_type"].ToInt();
			}

			//配布タイプ
			if( json_data.Keys.Contains("distribution_type") ){
				tempData.nameCardTempData._distributionType = json_data["distribution_type"].ToInt();
			}

			//所持枚数
			if( json_data.Keys.Contains("name_card_num") ){
				tempData.nameCardTempData._nameCardNum = json_data["name_card_num"].ToInt();
			}
			//最大所持枚数
			if( json_data.Keys.Contains("name_card_max") ){
				tempData.nameCardTempData._nameCardMaxNum = json_data["name_card_max"].ToInt();
			}

			//ゲストに配布申請したかどうか
			if( json_data.Keys.Contains("dist_guest") ){
				// Both request flags are true only for a value of exactly 1.
				tempData.nameCardTempData._isRequestGuest = (json_data["dist_guest"].ToInt() == 1);
			}
			//ユーザーに配布申請したかどうか
			if( json_data.Keys.Contains("dist_party") ){
				tempData.nameCardTempData._isRequestParty = (json_data["dist_party"].ToInt() == 1);
			}

			//プロフィールカード;ライブ成功時の配布が対応しているか( 0 : 対応していない、1 : 対応している )
			if( json_data.Keys.Contains("dist_live_enabled") ){
				// This is a static switch on NameCardDefine; when the key is absent, its previous
				// value stays.
				NameCardDefine.DIST_LIVE_ENABLE = (json_data["dist_live_enabled"].ToInt() == 1);
			}

			return resultCode;
		}
	}
}
