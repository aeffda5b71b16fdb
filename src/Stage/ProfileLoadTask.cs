/*
 * Requests another user's profile by friend id and, on an OK result, copies the reply into the
 * shared selected-friend data in TempData: basic user info, the leader card, any support cards,
 * collection counts, the friend relationship, per-difficulty clear counts and the name-card id. It
 * also sets the global GameDefine name-card capture flag. SetParameter must be called before the
 * task is sent, because it builds the only request payload. Parse returns the base result code
 * unchanged, and it writes nothing when that code is not OK, so the previously loaded friend data
 * stays as it was.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
namespace Stage
{
    public class ProfileLoadTask : BaseTask
    {
        /// <summary>
        /// 各パラメータ設定
        /// </summary>
        public class ProfileLoadTaskParam : BaseParam
        {
            /// <summary>
            /// The id passed to SetParameter; it picks whose profile the request asks for.
            /// </summary>
            public int friend_id;
        }

        public ProfileLoadTask()
		{
            // Selects the API endpoint used by the base task; each task here sets its own ApiType
            // in the constructor.
            type = ApiType.Type.ProfileLoad;
        }

        /// <summary>
        /// Builds a fresh payload each call, so calling it again replaces the previous friend id
        /// rather than adding to it.
        /// </summary>
        public void SetParameter( int friend_id )
        {
            var userParam = new ProfileLoadTaskParam();
            userParam.friend_id = friend_id;
            Params = userParam;
        }

        /// <summary>
        /// 戻り値をパースする
        /// </summary>
        /// <returns>レスポンスコード</returns>
        protected override int Parse()
        {
            // Everything below reads ResponseData only when the base result code is OK; any other
            // code returns at once with the stored friend data untouched.
            int resultCode = base.Parse();
            //レスポンスコードが正常
            if (resultCode == network.GlobalDefine.RESULT_CODE_OK)
            {
                // friend_info holds user_info, leader_card_info and optionally support_card_info;
                // the difficulty list sits beside it under data, not inside friend_info.
                LitJson.JsonData user_info	= ResponseData["data"]["friend_info"];
                LitJson.JsonData difficulty = ResponseData["data"]["user_live_difficulty_list"];
                TempData.FriendTempData temp = SingletonMonoBehaviour<TempData>.instance.selectFriendTemp;
                // Reset runs before any field is written, so fields the optional branches below
                // skip keep whatever state Reset leaves them in, not the previous friend's values.
                temp.Reset();
                temp.viewer_id			= user_info["user_info"]["viewer_id"].ToInt();
                temp.name				= (string)user_info["user_info"]["name"];
                // The explicit string cast and DateTime.Parse both throw if the node is not a
                // parseable date string, so last_login_time and create_time must arrive as date
                // text.
                temp.lastLoginTime		= DateTime.Parse((string)user_info["user_info"]["last_login_time"]);
                temp.userLevel			= user_info["user_info"]["level"].ToInt();
                temp.userComment		= (string)user_info["user_info"]["comment"];
                temp.createTime			= DateTime.Parse((string)user_info["user_info"]["create_time"]);
                temp.fan				= user_info["user_info"]["fan"].ToInt();
                temp.producerRank		= user_info["user_info"]["producer_rank"].ToInt();
                // emblem_id and emblem_ex_value are optional keys checked one by one; the emblem
                // rank is taken from emblem_ex_value.
                if (user_info["user_info"].Keys.Contains("emblem_id"))
                {
                    temp.emblemId			= user_info["user_info"]["emblem_id"].ToInt();
                }
                if (user_info["user_info"].Keys.Contains("emblem_ex_value"))
                {
                    temp.emblemRank			= user_info["user_info"]["emblem_ex_value"].ToInt();
                }
                // A new CardData is made for the leader on every load, so no card object is shared
                // with a previously viewed profile.
                temp.cardData					= new WorkCardData.CardData();
                temp.cardData.SetCardId				( user_info["leader_card_info"]["card_id"].ToInt() );

                // Potentials are read from the whole friend_info, the entry of the card's idol; the
                // leader's slot is attribute.eAttribute.Leader.
                NetworkUtil.SetPotentialWorkCardData(user_info, temp.cardData, (int)attribute.eAttribute.Leader);

                temp.cardData.step				= user_info["leader_card_info"]["step"].ToInt();
                temp.cardData.love				= user_info["leader_card_info"]["love"].ToInt();
                temp.cardData.SetLiveSkillLevel( user_info["leader_card_info"]["skill_level"].ToInt() );
                temp.cardData.level				= user_info["leader_card_info"]["level"].ToInt();

				// support_card_info is optional, and inside it the slots are keyed by attribute
				// number as a string, from "1" up to one below eAttribute.Max; a missing slot is
				// skipped. For example, if only "1" and "3" are present (and 3 is below Max), only
				// attribute types 1 and 3 get SetSupporterCardData.
				if (user_info.Keys.Contains("support_card_info"))
				{
					for ( int i = 1; i < (int)attribute.eAttribute.Max; i++ ) {
						if (!user_info["support_card_info"].Keys.Contains(i.ToString()))
						{
							continue;
						}
						LitJson.JsonData card_info = user_info["support_card_info"][i.ToString()];
						WorkCardData.CardData cardData = new WorkCardData.CardData();
						cardData.SetCardId			( card_info["card_id"].ToInt() );

						// As for the leader, potentials are read from the whole friend_info, with
						// the slot number i as the attribute index.
						NetworkUtil.SetPotentialWorkCardData(user_info, cardData, i);

						cardData.step				= card_info["step"].ToInt();
						cardData.love				= card_info["love"].ToInt();
						cardData.SetLiveSkillLevel( card_info["skill_level"].ToInt() );
						cardData.level				= card_info["level"].ToInt();
						// The loop index is cast straight to GameDefine.eAttributeType, so that
						// enum must keep the same numbers as attribute.eAttribute for slots 1 to
						// Max-1.
						temp.SetSupporterCardData	( (GameDefine.eAttributeType)i, cardData );
					}
				}

                // prp, album_number and story_number come from data, not friend_info, and are read
                // without the key checks used for the optional fields.
                temp.prp					= ResponseData["data"]["prp"].ToInt();
                temp.albumNumber			= ResponseData["data"]["album_number"].ToInt();
                temp.storyNumber            = ResponseData["data"]["story_number"].ToInt();
				// Each known friend_type number maps to the enum member with the same value; any
				// other number hits default and leaves friendType as Reset left it.
				switch( ResponseData["data"]["friend_type"].ToInt() )
				{
				case (int)TempData.FriendTempData.eFriendType.Unconnected:
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Unconnected;
					break;
				case (int)TempData.FriendTempData.eFriendType.Friend:
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Friend;
					break;
				case (int)TempData.FriendTempData.eFriendType.Applying:
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Applying;
					break;
				case (int)TempData.FriendTempData.eFriendType.ApprovalPending:
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.ApprovalPending;
					break;
				case (int)TempData.FriendTempData.eFriendType.Myself:
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.friendType = TempData.FriendTempData.eFriendType.Myself;
					break;
				default :
					break;
				}

                // Each entry carries a difficulty_type with clear and full-combo counts. An entry
                // of an unknown type is ignored, and if a type repeats, the later entry wins.
                // Example: a single entry {DEBUT, clear_number 10, full_combo_number 4} sets
                // debutClearNumber 10 and debutFullComboNumber 4 and leaves the other difficulties
                // as Reset left them.
                for (int i = 0; i < difficulty.Count; i++)
                {
                    switch (difficulty[i]["difficulty_type"].ToInt())
                    {
                        case (int)GameDefine.eLiveDifficultyType.DEBUT:
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.debutClearNumber		= difficulty[i]["clear_number"].ToInt();
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.debutFullComboNumber	= difficulty[i]["full_combo_number"].ToInt();
                            break;
                        case (int)GameDefine.eLiveDifficultyType.REGULAR:
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.regularClearNumber		= difficulty[i]["clear_number"].ToInt();
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.regularFullComboNumber	= difficulty[i]["full_combo_number"].ToInt();
                            break;
                        case (int)GameDefine.eLiveDifficultyType.PRO:
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.proClearNumber			= difficulty[i]["clear_number"].ToInt();
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.proFullComboNumber		= difficulty[i]["full_combo_number"].ToInt();
                            break;
                        case (int)GameDefine.eLiveDifficultyType.MASTER:
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.masterClearNumber		= difficulty[i]["clear_number"].ToInt();
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.masterFullComboNumber	= difficulty[i]["full_combo_number"].ToInt();
                            break;
                        case (int)GameDefine.eLiveDifficultyType.MASTERPLUS:
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.masterPlusClearNumber	= difficulty[i]["clear_number"].ToInt();
							SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.masterPlusFullComboNumber= difficulty[i]["full_combo_number"].ToInt();
							break;
                    }
                }

				// ToString takes the node's text form, so a numeric name_card_id is stored as its
				// digits in a string.
				if (ResponseData["data"].Keys.Contains("name_card_id"))
				{
					SingletonMonoBehaviour<TempData>.instance.selectFriendTemp.nameCardId = ResponseData["data"]["name_card_id"].ToString();
				}
				// This is a global GameDefine flag, not friend data. Only the value 1 turns it on;
				// 0, 2 or a missing key turn it off, so it follows the most recent successfully
				// parsed profile.
				if (ResponseData["data"].Keys.Contains("name_card_capture_enabled"))
				{
					int captureEnable = ResponseData["data"]["name_card_capture_enabled"].ToInt();
					GameDefine.NAME_CARD_CAPTURE_ENABLE = (captureEnable == 1);
				}
				else
				{
					GameDefine.NAME_CARD_CAPTURE_ENABLE = false;
				}
			}
			// The code is returned whether or not the data was read, so the caller can react to
			// server errors.
			return resultCode;
		}
	}
}
