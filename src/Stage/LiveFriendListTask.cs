/*
 * Requests the supporters available for the live selected in TempData and rebuilds the live's
 * supporter list from the reply. SetParameter must run before the request, because it sets the
 * live detail id, the reload flag and whether to ask for live parameters. Parse then clears
 * _supporterList and adds friend supporters before random ones through AddLiveTempList. It also
 * hands any effect_info to roomTemp. Each supporter that is added also goes into
 * _surpporterListCache the first time its id is seen.
 */
using UnityEngine;
using LitJson;

namespace Stage {
	public class LiveFriendListTask : BaseTask {
		
		public LiveFriendListTask() : base(){
			type = ApiType.Type.LiveFriendList;
		}

		public void SetParameter(bool isReload) {
			LiveFriendListTaskParam param = new LiveFriendListTaskParam();
			param.live_detail_id = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveDetailId;
			param.is_reload = isReload ? 1 : 0;

			if(SingletonMonoBehaviour<TempData>.instance.roomTemp.isSetLiveParameter) {
				// Live parameters already held in roomTemp are not asked for again. The value 1
				// asks the server to include effect_info, and Parse applies it only when that key
				// is present.
				param.get_effect_info = 0;
			} else {
				param.get_effect_info = 1;
			}

			this.Params = param;
		}

		protected override int Parse(){
			//リクエストやネットワークエラー
			int result = base.Parse();
			// Any result other than 1 is passed back unchanged before the reply is read, so the
			// previous supporter list stays in place.
			if(result != 1) return result;
			
			// The list is cleared only after a successful reply, so a failed request keeps the
			// previous list.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._supporterList.Clear();

			// サポーターリストの設定
			JsonData supporterList = ResponseData["data"]["friend_supporter"];
			for(int i = 0;i < supporterList.Count;i++) {
				JsonData data = supporterList[i];
				AddLiveTempList(data, true);
			}

			// ランダムサポーターリストの設定
			JsonData randomSupporterList = ResponseData["data"]["random_supporter"];
			for(int i = 0;i < randomSupporterList.Count;i++) {
				JsonData data = randomSupporterList[i];
				AddLiveTempList(data, false);
			}

			// ライブパラメータの設定
			if(ResponseData["data"].Keys.Contains("effect_info")) {
				JsonData effectInfo = ResponseData["data"]["effect_info"];
				SingletonMonoBehaviour<TempData>.instance.roomTemp.SetLiveParameter(effectInfo);
			}
			
			return result;
		}

		/// <summary>
		/// Builds one SupporterInfo from a reply entry and appends it to _supporterList. The entry
		/// is dropped, not added, when the leader card has no serial_id, when the chosen card has
		/// no serial_id, or when SetCardId rejects the card id.
		/// </summary>
		private void AddLiveTempList(JsonData data, bool isFriend) {
			
			TempData.LiveTempData.SupporterInfo info = new TempData.LiveTempData.SupporterInfo();
			info.supporterId = data["user_info"]["viewer_id"].ToInt();
			info.supporterName = (string)data["user_info"]["name"];
			info.supporterRank = data["user_info"]["producer_rank"].ToInt();
			info.supporterLevel = data["user_info"]["level"].ToInt();
			info.friendFlag = isFriend ? true : false;
			info.addFriendPoint = data["add_friend_point"].ToInt();

			if(data["user_info"].Keys.Contains("emblem_id")) {
				info.emblemId = data["user_info"]["emblem_id"].ToInt();
			}

			if(data["user_info"].Keys.Contains("emblem_ex_value")) {
				info.emblemRank = data["user_info"]["emblem_ex_value"].ToInt();
			}

			// A leader card without a usable serial_id skips the supporter entirely, before any
			// card is chosen.
			if(!data["leader_card_info"].Keys.Contains("serial_id") || data["leader_card_info"]["serial_id"] == null) {
				return;
			}
			
			JsonData notePhaseJson;
			int notePhase;
			
			// For Cute, Cool, Passion or All, the attribute's integer value written as decimal
			// text is the key into support_card_info. When that card is absent or null, or for any
			// other attribute, the leader card is used and notePhase becomes 0.
			switch((GameDefine.eAttributeType)((int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveAttributeType)){
			case GameDefine.eAttributeType.Cute:
			case GameDefine.eAttributeType.Cool:
			case GameDefine.eAttributeType.Passion:
			case GameDefine.eAttributeType.All:
				notePhase = (int)SingletonMonoBehaviour<TempData>.instance.liveTemp._liveAttributeType;
				string notePhaseKey = notePhase.ToString();
				if(data["support_card_info"].Keys.Contains(notePhaseKey) && data["support_card_info"][notePhaseKey] != null){
					notePhaseJson = data["support_card_info"][notePhaseKey];	// 属性属性適正カードを使う場合
				} else {
					notePhase = 0;
					notePhaseJson = data["leader_card_info"];					// 属性適正カードがない場合
				}
				break;
			default:
				notePhase = 0;
				notePhaseJson = data["leader_card_info"];				// 属性なしはリーダーカードを使う
				break;
			}
			
			// This second check covers the support card picked above, which can lack a serial_id
			// even when the leader card has one.
			if(!notePhaseJson.Keys.Contains("serial_id") || notePhaseJson["serial_id"] == null) {
				return;
			}
			
			info.serialId = notePhaseJson["serial_id"].ToInt();
			info.cardData = new WorkCardData.CardData();
			if(!info.cardData.SetCardId(notePhaseJson["card_id"].ToInt())) {
				return;
			}
			
			// Potential data is that of the chosen card's idol.
			NetworkUtil.SetPotentialWorkCardData(data, info.cardData, notePhase);
			
			info.cardData.exp = notePhaseJson["exp"].ToInt();
			info.cardData.step = notePhaseJson["step"].ToInt();
			info.cardData.love = notePhaseJson["love"].ToInt();
			info.cardData.SetLiveSkillLevel(notePhaseJson["skill_level"].ToInt());
			// The info is added only after every check above has passed.
			SingletonMonoBehaviour<TempData>.instance.liveTemp._supporterList.Add(info);
			// A Find result with supporterId 0 is taken to mean there is no cached entry for this
			// supporter. The cache therefore gains each supporter id once, while _supporterList is
			// rebuilt on every reply.
			var card = SingletonMonoBehaviour<TempData>.instance.liveTemp._surpporterListCache.Find(info2 => (int)info2.supporterId == (int)info.supporterId);
			if((int)card.supporterId == 0) {
				SingletonMonoBehaviour<TempData>.instance.liveTemp._surpporterListCache.Add(info);
			}
		}
		
	}

}
