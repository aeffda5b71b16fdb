/*
 * Evolves a card on the server and rewrites local state so that the new card replaces the base
 * card. SetParameter records the base serial. Parse registers the first returned card, then swaps
 * the base serial for the new one in units, favorites, event units when the event flag is on, the
 * leader and the support slots. Parse then adds an album entry, stores any present count, deletes
 * the base card, subtracts the evolve items named by master data and adds the card's story.
 */
using UnityEngine;
using LitJson;

namespace Stage
{
	public class MemberEvolutionTask : BaseTask
	{
		private int _baseSerialId;
		private int _evolutionSerialId;
		public MemberEvolutionTask ()
		{
			// タスクの種類
			type = ApiType.Type.MemberEvolve;
			
			// The base serial starts at zero until SetParameter supplies one.
			baseSerialId = 0;
		}
		
		public int baseSerialId {
			get { return this._baseSerialId; }
			set { this._baseSerialId = value; }
		}
		
		public int evolutionSerialId {
			get {return this._evolutionSerialId; }
			set {this._evolutionSerialId = value; }
		}
		
		public void SetParameter (int serialId)
		{
			MemberEvolutionTaskParam param = new MemberEvolutionTaskParam ();
			param.base_serial_id = serialId;
			baseSerialId = serialId;
			
			Params = param;
		}
		
		protected override int Parse ()
		{
			// タスク完了処理
			int result = base.Parse ();
			
			// 失敗したら返す
			if (result != 1) {
				return result;
			}
			
			// テンポラリデータ
			TempData.EvolutionTempData evolutionTempData = SingletonMonoBehaviour<TempData>.instance.evolutionTemp;
			
			// 作業用メモリ
			WorkDataManager WorkDataManager  = SingletonMonoBehaviour<WorkDataManager>.instance;
			
			// レスポンスのJsonを取り出す。 
	        JsonData card = ResponseData["data"]["card_list"][0];
			
			// カードを追加する。
			WorkCardData workCardListData = WorkDataManager.cardData;
	
			// 今回のカードを特定する。
			this.evolutionSerialId = card["serial_id"].ToInt();
			// The new serial and card id are copied into evolutionTemp as well as onto this task.
			evolutionTempData.serialId = this.evolutionSerialId;
			
			// 住所録に追加する・上書きする
			WorkCardData.CardData addCardData = workCardListData.AddCardData(this.evolutionSerialId);
			addCardData.SetCardId(card["card_id"].ToInt());
			
			evolutionTempData.cardId = card["card_id"].ToInt();
			
			addCardData.exp = card["exp"].ToInt();
			
			addCardData.step = card["step"].ToInt();
			
			addCardData.love = card["love"].ToInt();
			
			addCardData.SetLiveSkillLevel(card["skill_level"].ToInt());
			
			// isProtect is true only when protect equals exactly 1.
			if (card["protect"].ToInt() == 1) {
				addCardData.isProtect = true;
			} else {
				addCardData.isProtect = false;
			}
			
			WorkUnitData workUnitData = WorkDataManager.unitData;
			
			// Units are scanned only if the base card belongs to one. In each unit from 1 to the
			// max count, any of the five slots holding the base serial gets the new serial.
			if (workUnitData.IsUnit(this.baseSerialId)) {
				for (int unitId=1; unitId<=StageUtil.GetUnitMaxNum(); unitId++) {
					WorkUnitData.UnitData unitData = WorkDataManager.unitData.dictionary[unitId];
					for (int i=0; i<5; i++) {
						int unitSerialId = (int)unitData.GetUnitSerial(i);
						if (unitSerialId == this.baseSerialId) {
							unitData.SetUnitSerial(i, this.evolutionSerialId);
						}
					}
				}
			}
			
			WorkFavoriteData workFavoriteData = WorkDataManager.favoriteData;
			// Favorite entries 0 and 1 are checked the same way, five slots each.
			if (workFavoriteData.IsUnit(this.baseSerialId)) {
				WorkFavoriteData.FavoriteData favoriteData = null;
				for (int i=0; i<2; i++) {
					favoriteData = WorkDataManager.favoriteData.dictionary[i];  
					for (int j=0; j<5; j++) {
						int unitSerialId = (int)favoriteData.GetUnitSerial(j);
						if (unitSerialId == this.baseSerialId) {
							favoriteData.SetUnitSerial(j, this.evolutionSerialId);
						}
					}
				}
			}
			TempData tempData = SingletonMonoBehaviour<TempData>.instance;
			// Event units 1 to 4 are rewritten only while the event deck flag is on.
			if(tempData.eventDeckData.eventFlag == true){
				WorkEventUnitData workEventUnitData = WorkDataManager.eventUnitData;
				if (workEventUnitData.IsUnit(this.baseSerialId)) {
					for (int unitId=1; unitId<= 4; unitId++) {
						WorkEventUnitData.EventUnitData unitData = WorkDataManager.eventUnitData.dictionary[unitId];
						for (int i=0; i<5; i++) {
							int unitSerialId = (int)unitData.GetUnitSerial(i);
							if (unitSerialId == this.baseSerialId) {
								unitData.SetUnitSerial(i, this.evolutionSerialId);
							}
						}
					}
				}
			}
			
			WorkUserData.UserData UserData = WorkDataManager.userData.userData;
                    

            if (UserData.leaderSerialId == this.baseSerialId)
            {
				UserData.leaderSerialId = this.evolutionSerialId;
			}
	
			// Support slots use attribute values 1 to 4; a slot holding the base serial is pointed
			// at the new card.
			for (int i=1; i<5; i++) {
                GameDefine.eAttributeType attribute = (GameDefine.eAttributeType)i;
				if ((int)UserData.GetSupportSerialId(attribute) == this.baseSerialId) {
					UserData.SetSupportSerialId(attribute, this.evolutionSerialId);
				}
			}	
			
			WorkAlbumData refAlbumData = WorkDataManager.albumData;
			
			// An album entry is added only for a card id not yet present, so no duplicate key is
			// added.
			if (!refAlbumData.dictionary.ContainsKey((int)addCardData.GetCardId())) {
				WorkAlbumData.AlbumData dic = new WorkAlbumData.AlbumData((int)addCardData.GetCardId(), false, 0);
				WorkDataManager.albumData.dictionary.Add(dic.cardId, dic);
			}
			
			int presentCount = ResponseData["data"]["present_count"].ToInt();
			// presentCount is written only when positive, so an earlier value stays when the
			// response reports zero.
			if( presentCount > 0 ) {
				SingletonMonoBehaviour<TempData>.instance.storyTemp.presentCount = presentCount;
			}

			// The base card is deleted only after all references to it have been switched to the
			// new serial.
			workCardListData.DeleteCardData(this.baseSerialId);
			
			WorkItemData workItemData = WorkDataManager.itemData;
			// Item costs come from master data, keyed by the evolution type of
			// evolutionTemp.baseCardId, which Parse reads but does not set. Item 1 is always
			// subtracted; items 2 and 3 are subtracted only when their id is positive.
			MasterCardData.CardData baseCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData.GetData ((int)evolutionTempData.baseCardId);
			MasterCardEvolveItem.CardEvolveItem cardEvolveItem = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardEvolveItem.dictionary [(int)baseCardData.evolutionType];
			workItemData.Sub ((int)cardEvolveItem.evolveItem1, (int)cardEvolveItem.itemNum1);
			if ((int)cardEvolveItem.evolveItem2 > 0) {
				workItemData.Sub ((int)cardEvolveItem.evolveItem2, (int)cardEvolveItem.itemNum2);
			}
			if ((int)cardEvolveItem.evolveItem3 > 0) {
				workItemData.Sub ((int)cardEvolveItem.evolveItem3, (int)cardEvolveItem.itemNum3);
			}

			WorkStoryData workStoryData = WorkDataManager.storyData;
			// The story opened by the new card is added with value 1.
			workStoryData.AddStoryDetailData(addCardData.GetOpenStroyId(), 1);

			return result;
		}
	}
}
