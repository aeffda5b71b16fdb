/*
 * Sends a tutorial progress request and applies its response to the client's game data. One of the
 * SetParameter methods fills a fresh TutorialTaskParam with the server step and stores it in
 * Params. Depending on the screen, it also sets a skip flag, a selection type, a name or room
 * placeholders. Parse runs the shared base parsing and then chooses its work by the tutorial step
 * held in LocalData, not by anything in the response. It either copies user, card, unit and gacha
 * data, or fills the live result data in TempData and updates the user and card data that result
 * covers.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Stage
{
	/// <summary>
	/// チュートリアル用のタスク
	/// </summary>
	public class TutorialTask : BaseTask
	{
		public TutorialTask()
		{
			this.type = ApiType.Type.Tutorial;
		}

		/// <summary>
		/// パラメーター設定
		/// </summary>
		/// <param name="step"></param>
		/// <param name="isSkip"></param>
		public void SetParameter(TutorialDefine.eTutorialServerStep step, bool isSkip = false)
		{
			// Each setter builds a new param object, so fields from an earlier call never carry
			// over; the step is sent as its enum's integer value.
			TutorialTaskParam p = new TutorialTaskParam ();
			p.step = (int)step;
			p.type = 0;

			// The skip flag travels as an integer: 1 when isSkip is true, 0 otherwise.
			if( isSkip == true ) {
				p.skip = 1;
			} else {
				p.skip = 0;
			}
			p.name = string.Empty;
			this.Params = p;
		}

		/// <summary>
		/// パラメーター設定.アイドル選択用
		/// </summary>
		/// <param name="step"></param>
		public void SetParameterForIdolSelect(TutorialDefine.eTutorialServerStep step, int type)
		{
			TutorialTaskParam p = new TutorialTaskParam ();
			p.step = (int)step;
			// type is passed through from the caller, while the other setters send 0.
			p.type = type;
			p.skip = 0;
			p.name = string.Empty;
			this.Params = p;
		}

		/// <summary>
		/// パラメーター設定.フォーメーション用
		/// </summary>
		/// <param name="step"></param>
		public void SetParameterForRoom(TutorialDefine.eTutorialServerStep step)
		{
			TutorialTaskParam p = new TutorialTaskParam ();
			p.step = (int)step;
			p.type = 0;
			p.skip = 0;
			p.name = string.Empty;
			// Only this setter calls SetLocalWorkData on room_info and storage_info; the others
			// leave them as constructed by TutorialTaskParam.
			p.room_info.SetLocalWorkData( -1, false, false );
			p.storage_info.SetLocalWorkData( null, -1 );
			this.Params = p;
		}

		/// <summary>
		/// パラメーター設定.プロデューサー名入力
		/// </summary>
		/// <param name="step"></param>
		public void SetParameterForNameEdit(TutorialDefine.eTutorialServerStep step, string name)
		{
			TutorialTaskParam p = new TutorialTaskParam ();
			p.step = (int)step;
			// Only this setter sends caller input as the name, and a null name passes through
			// unchanged.
			p.name = name;						//プロデューサー名
			p.type = 0;
			p.skip = 0;
			this.Params = p;
		}

		/// <summary>
		/// 返答パース
		/// </summary>
		/// <returns></returns>
		protected override int Parse()
		{
			//まず共通でパースする
			int r = base.Parse();
			// Any base result other than 1 is returned at once and no local data is touched; on 1
			// the method updates data and returns 1.
			if( r != 1) {
				return r;
			}

			// The locally stored step decides which section below runs, so it must match the
			// request this response answers; steps outside the three groups get base parsing only.
			LocalData.TutorialData local = SingletonMonoBehaviour<LocalData>.instance.tutorialData;

			/************************************************************
			 * データ更新１.アイドル選択
			 ************************************************************/
			if(local.step == TutorialDefine.eTutorialStep.IdolSelect)
			{
				// These reads have no key checks, so a response for this step must hold
				// data.user_info, card_list, user_unit_list and gacha_result.
				LitJson.JsonData u = this.ResponseData["data"]["user_info"];			//User基本データ
				WorkUserData.UserData user = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
				user.userName = (ObscuredString)u["name"].ToString();					//名前
				user.comment = (ObscuredString)u["comment"].ToString();					//コメント
				user.cardMaxNum = (ObscuredInt)u["max_card_num"].ToInt();				//カード所持上限
				user.roomStrageMaxNum = (ObscuredInt)u["max_room_storage_num"].ToInt();	//カード保管庫上限
				user.friendPoint = (ObscuredInt)u["friend_pt"].ToInt();					//フレンドポイント
				user.jewelPurchase = (ObscuredInt)u["jewel"].ToInt();					//課金ジュエル
				user.jewelFree = (ObscuredInt)u["free_jewel"].ToInt();					//無償ジュエル
				user.money = (ObscuredInt)u["gold"].ToInt();							//ゴールド
				user.level = (ObscuredInt)u["level"].ToInt();							//レベル
				user.totalExp = (ObscuredInt)u["exp"].ToInt();							//経験値
				user.fan = (ObscuredInt)u["fan"].ToInt();								//ファン数

				// スタミナ
				int stamina = u["stamina"].ToInt();										//スタミナ
				long time = u["stamina_heal_time"].ToLong();							//スタミナ回復時刻
				user.recoveryTime = (ObscuredLong)time;									//スタミナ回復時刻
				user.stamina = (ObscuredInt)stamina;

				WorkCardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
				LitJson.JsonData cardList = this.ResponseData["data"]["card_list"];		//所持カード
				// AddCardData creates one entry per serial_id, and the returned card is filled
				// from the same JSON item; units below look cards up by these serials.
				for( int i = 0; i < cardList.Count; i++ ) {
					LitJson.JsonData d = cardList[i];
					int serial = (int)d["serial_id"];
					WorkCardData.CardData c = card.AddCardData( serial );
					//基本データ
					c.SetCardId( (int)d["card_id"] );
					c.exp = (ObscuredInt)((int)d["exp"]);
					c.step = (ObscuredInt)((int)d["step"]);
					c.love = (ObscuredInt)((int)d["love"]);

					//ライブスキルレベル
					c.SetLiveSkillLevel((int)d["skill_level"]);

					//保護設定
					if((int)d["protect"] == 1) {
						c.isProtect = (ObscuredBool)true;
					} else {
						c.isProtect = (ObscuredBool)false;
					}
				}

				//デッキ編成
				WorkUnitData unitData = SingletonMonoBehaviour<WorkDataManager>.instance.unitData;
				TempData.LiveTempData liveTemp = SingletonMonoBehaviour<TempData>.instance.liveTemp;
				LitJson.JsonData unityList = this.ResponseData["data"]["user_unit_list"];//デッキ
				// unit_slot is 1-based and the loop index is 0-based. For unit_slot 3, index is 2,
				// so the third list entry (dictionary key 3) becomes the main unit and 2 is stored
				// as the selected unit id.
				int index = u["unit_slot"].ToInt()-1;
				liveTemp._selectUnitId = (ObscuredInt)index;
				for( int i = 0; i < unityList.Count; i++ )
				{
					LitJson.JsonData unit = unityList[i];
					int listIndex = i+1;
					// The dictionary is keyed from 1, so response unit i maps to key i+1, and an
					// entry for each key must already exist.
					WorkUnitData.UnitData d = unitData.dictionary[listIndex];
					d.unitName = (ObscuredString)(string)unit["name"];
					// Each unit has five slots, read from serial_id_0 to serial_id_4, and each
					// serial is looked up among the cards added above.
					for( int j = 0; j < 5; j++) {
						string key = string.Format ("serial_id_{0}", j);
						d.SetUnitSerial( j, (int)unit[key] );
						WorkCardData.CardData wCard = SingletonMonoBehaviour<WorkDataManager>.instance.cardData.GetCardDataWithSerial((int)unit[key]);

						// For the first slot only, exp and love are read before the card id is
						// replaced with the series id, then written back afterwards; step is
						// written from starLessonStep.
						if(j == 0) {
							int exp = (int)wCard.exp;
							int step = (int)wCard.starLessonStep;
							int love = (int)wCard.love;
							wCard.SetCardId((int)wCard.GetSeriesId());
							wCard.exp = (ObscuredInt)exp;
							wCard.step = (ObscuredInt)step;
							wCard.love = (ObscuredInt)love;
						}
						// liveTemp keeps one set of five slots, filled from the selected unit only.
						if( i == index ) {
							liveTemp.SetUnitCardData( j, wCard );
						}
					}
					if( i == index ) {
						d.isMain = (ObscuredBool)true;
					} else {
						d.isMain = (ObscuredBool)false;
					}
				}

				//ガチャ結果
				TempData.GachaTempData gachaTemp = SingletonMonoBehaviour<TempData>.instance.gachaTemp;
				// The gacha data is cleared first, so only this response's rewards remain; each
				// becomes a GachaGetCardData from its reward_id, with the other arguments fixed.
				gachaTemp.Clear();
				LitJson.JsonData results = this.ResponseData["data"]["gacha_result"];//ガチャ
				for( int i = 0; i < results.Count; i++ )
				{
					LitJson.JsonData res = results[i];
					int rewardId = res["reward_id"].ToInt();
					GachaGetCardData c = new GachaGetCardData( rewardId, 1, 0, 1, 0 );
					gachaTemp.Add(c);
				}
			}

			/************************************************************
			 * データ更新2.トレーニングライブ
			 ************************************************************/
			if(local.step == TutorialDefine.eTutorialStep.TrainingLive || local.step == TutorialDefine.eTutorialStep.StoryTrainingLive) {
				// Each of the three keys is optional and handled only when present; this section
				// does not clear liveResultTemp, so entries are appended to what it already holds.
				if(this.ResponseData["data"].Keys.Contains("add_love")){
					SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = (ObscuredInt)this.ResponseData["data"]["add_love"].ToInt();
				}
				if(this.ResponseData["data"].Keys.Contains("love_list")){
					WorkCardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
					LitJson.JsonData loveList = this.ResponseData["data"]["love_list"];//親密度
					for( int i = 0; i < loveList.Count; i++ )
					{
						LitJson.JsonData l = loveList[i];
						TempData.LiveResultTempData.LoveData d =new TempData.LiveResultTempData.LoveData();
						d.serialId = (ObscuredInt)l["serial_id"].ToInt();
						d.beforeLove = (ObscuredInt)l["before_love"].ToInt();
						d.afterLove = (ObscuredInt)l["after_love"].ToInt();
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(d);
						
						//カードの親密度も更新
						WorkCardData.CardData cardData = card.GetCardDataWithSerial((int)d.serialId);
						// The card's own love is set to after_love so the card data agrees with
						// the result shown.
						cardData.love = d.afterLove;
					}
				}
				if(this.ResponseData["data"].Keys.Contains("fan_list")){
					LitJson.JsonData fanList = this.ResponseData["data"]["fan_list"];//ファン
					for( int i = 0; i < fanList.Count; i++ )
					{
						LitJson.JsonData f = fanList[i];
						TempData.LiveResultTempData.FanData d =new TempData.LiveResultTempData.FanData();
						d.charaId = (ObscuredInt)f["chara_id"].ToInt();
						d.beforeFan = (ObscuredInt)f["before_fan"].ToInt();
						d.afterFan = (ObscuredInt)f["after_fan"].ToInt();
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(d);
					}
				}
			}

			/************************************************************
			 * データ更新3.本ライブ
			 ************************************************************/
			if(local.step == TutorialDefine.eTutorialStep.Live || local.step == TutorialDefine.eTutorialStep.StoryLive) {
				// Clearing first means only this response's love, fan and drop entries end up in
				// the result data.
				SingletonMonoBehaviour<TempData>.instance.liveResultTemp.Clear();

				WorkUserData.UserData user = SingletonMonoBehaviour<WorkDataManager>.instance.userData.userData;
				if(this.ResponseData["data"].Keys.Contains("add_love")){
					SingletonMonoBehaviour<TempData>.instance.liveResultTemp._addLove = (ObscuredInt)this.ResponseData["data"]["add_love"].ToInt();
				}

				if(this.ResponseData["data"].Keys.Contains("user_update_info")){
					TempData liveResultTemp = SingletonMonoBehaviour<TempData>.instance;
					liveResultTemp.liveResultTemp._userUpdateInfo.beforeLevel = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["before_level"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.afterLevel = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["after_level"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.addExp = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["add_exp"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.exp = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["exp"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.addGold = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["add_gold"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.gold = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["gold"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.addFan = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["add_fan"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.fan = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["fan"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.addFriendPt = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["add_friend_pt"].ToInt();
					liveResultTemp.liveResultTemp._userUpdateInfo.friendPt = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["friend_pt"].ToInt();
					
					//スタミナは変更前と変更後で最大値を表示
					MasterUserLevel masterUserLevel = SingletonMonoBehaviour<MasterDataManager>.instance.masterUserLevel;
					// The stamina values come from the master data for levels 1 and 2, not from
					// before_level and after_level, and the user's stamina is set to the level 2
					// maximum.
					MasterUserLevel.UserLevel ml = masterUserLevel.Get(1);
					liveResultTemp.liveResultTemp._userUpdateInfo.beforestamina = ml.maxStamina;
					MasterUserLevel.UserLevel ml2 = masterUserLevel.Get(2);
					liveResultTemp.liveResultTemp._userUpdateInfo.afterstamina = ml2.maxStamina;
					//ユーザーデータのスタミナも最大値に更新
					user.stamina = ml2.maxStamina;

					// The rank before the live is always recorded as 1; when producer_rank is
					// missing, the rank after equals it, so both stay 1.
					user.producerRank = (ObscuredInt)1;
					SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank = user.producerRank;
					if( this.ResponseData["data"]["user_update_info"].Keys.Contains("producer_rank") ) {
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = (ObscuredInt)this.ResponseData["data"]["user_update_info"]["producer_rank"].ToInt();
						user.producerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank;
					} else {
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.afterProducerRank = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo.beforeProducerRank;
					}

					//ライブ結果データでユーザーデータを更新
					TempData.LiveResultTempData.UserUpdateInfoData d = SingletonMonoBehaviour<TempData>.instance.liveResultTemp._userUpdateInfo;
					user.level = d.afterLevel;	//レベル
					user.totalExp = d.exp;		//経験値
					user.money = d.gold;		//ゴールド
					user.fan = d.fan;			//ファン数
					user.friendPoint = d.friendPt;
					SingletonMonoBehaviour<SceneManager>.instance.UpdateDispUserData();
				}

				if(this.ResponseData["data"].Keys.Contains("love_list")){
					WorkCardData card = SingletonMonoBehaviour<WorkDataManager>.instance.cardData;
					LitJson.JsonData loveList = this.ResponseData["data"]["love_list"];//親密度
					for( int i = 0; i < loveList.Count; i++ )
					{
						LitJson.JsonData l = loveList[i];
						TempData.LiveResultTempData.LoveData d =new TempData.LiveResultTempData.LoveData();
						d.serialId = (ObscuredInt)l["serial_id"].ToInt();
						d.beforeLove = (ObscuredInt)l["before_love"].ToInt();
						d.afterLove = (ObscuredInt)l["after_love"].ToInt();
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._loveList.Add(d);

						//カードの親密度も更新
						WorkCardData.CardData cardData = card.GetCardDataWithSerial((int)d.serialId);
						cardData.love = d.afterLove;
					}
				}
				if(this.ResponseData["data"].Keys.Contains("fan_list")){
					LitJson.JsonData fanList = this.ResponseData["data"]["fan_list"];//ファン
					for( int i = 0; i < fanList.Count; i++ )
					{
						LitJson.JsonData f = fanList[i];
						TempData.LiveResultTempData.FanData d =new TempData.LiveResultTempData.FanData();
						d.charaId = (ObscuredInt)f["chara_id"].ToInt();
						d.beforeFan = (ObscuredInt)f["before_fan"].ToInt();
						d.afterFan = (ObscuredInt)f["after_fan"].ToInt();
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._fanList.Add(d);
					}
				}

				if(this.ResponseData["data"].Keys.Contains("drop_list")){
					LitJson.JsonData dropList = this.ResponseData["data"]["drop_list"];//ドロップ
					for( int i = 0; i < dropList.Count; i++ )
					{
						LitJson.JsonData drop = dropList[i];
						TempData.LiveResultTempData.DropData d = new TempData.LiveResultTempData.DropData();
						d.id = (ObscuredInt)drop["id"].ToInt();
						d.rewardType = (ObscuredInt)drop["reward_type"].ToInt();
						d.num = (ObscuredInt)drop["num"].ToInt();
						d.rareType = (ObscuredInt)(-1);
						d.dropType = (ObscuredInt)0;
						// Only reward type 6 reads card_level, card_exp and is_new; other types
						// get 0, 0 and false, and every drop gets the same fixed rareType and
						// dropType.
						if((int)d.rewardType == 6) {
							d.cardLevel = (ObscuredInt)drop["card_level"].ToInt();
							d.cardExp = (ObscuredInt)drop["card_exp"].ToInt();
							if(drop["is_new"].ToInt() == 1) {
								d.isNew = (ObscuredBool)true;
							} else {
								d.isNew = (ObscuredBool)false;
							}
						} else {
							d.cardLevel = (ObscuredInt)0;
							d.cardExp = (ObscuredInt)0;
							d.isNew = (ObscuredBool)false;
						}
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(d);
					}

					// カードを先に表示して、その次にカード以外を画面表示するよう並び替える
					System.Collections.Generic.List<TempData.LiveResultTempData.DropData> cardList = new System.Collections.Generic.List<TempData.LiveResultTempData.DropData>();
					System.Collections.Generic.List<TempData.LiveResultTempData.DropData> othersList = new System.Collections.Generic.List<TempData.LiveResultTempData.DropData>();
					for(int i = 0; i < SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Count; i++) {
						if((int)SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i].rewardType == 6) {
							cardList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
						} else {
							othersList.Add(SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList[i]);
						}
					}

					SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Clear();
					for(int i = 0; i < cardList.Count; i++) {
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(cardList[i]);
					}
					for(int i = 0; i < othersList.Count; i++) {
						SingletonMonoBehaviour<TempData>.instance.liveResultTemp._dropList.Add(othersList[i]);
					}
				}
			}

			return r;
		}
	}
}
