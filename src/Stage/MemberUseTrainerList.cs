/*
 * Builds and manages a scrolling list of card-enhance items with one plate per item, and keeps
 * each item's chosen count in _useList, which shares its indices with _workItemList. InitPlate and
 * PlateSetData are passed to the scroll manager's CreateList: InitPlate stores plates under keys
 * 0, 1, 2… in call order, and PlateSetData fills a plate for a data index. Count changes from
 * plates arrive in CallbackUseTrainer, where they are stored and forwarded through
 * CallbackTrainerContents. Recommended counts are written into plates and _useList once and then
 * zeroed. A total of 20 chosen items disables the plus buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage {
	public class MemberUseTrainerList : ViewBase {
		public const int PLATE_SPACE	= 3;		//プレートの間隔
		public const int PLATE_HEIGHT_SIZE	= 117;	//プレートの高さ
		
		private MemberCardDownloadManager _manager;

		[SerializeField] private WrapScrollManager	 _scrollManager;
		[SerializeField] private GameObject 		 _noTrainerLabel;
		
		private List<WorkItemData.ItemData> _workItemList = new List<WorkItemData.ItemData>();
		
		private Dictionary<int, GameObject>	 _plate = new Dictionary<int, GameObject>();

		private int	_cardCount;
		private int _trainerCount;
		
		public delegate void CallbackTrainerContentsFunc(int itemId, int num);
		public CallbackTrainerContentsFunc CallbackTrainerContents;
		public delegate void CallbackTextBoxFunc(int itemId, int num, TrainerContent trainerContent);
		public CallbackTextBoxFunc CallbackClickTextBox;
		
		private List<int> _useList = new List<int>();
		
		private Dictionary<int, int> _recommendList;
		
		public List<WorkItemData.ItemData> CreateTrainerItemList( MemberCardDownloadManager manager ) {
			_manager = manager;
			
			// Copies the item dictionary into a list and sorts it by ascending id, so the plate
			// order depends on ids rather than on dictionary order.
			List<KeyValuePair<int, WorkItemData.ItemData>> sortDic = new List<KeyValuePair<int, WorkItemData.ItemData>>(SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary);
			sortDic.Sort( ( a, b ) => {
				return (int)a.Value.GetId() - (int)b.Value.GetId();
			});
			
			// アイテム情報のカテゴリを見てカードエンハンスのみ持ってくる
			for ( int i = 0; i < sortDic.Count; i++ ) {
				// Only items of the ENHANCE_CARD category are kept, and each one gets a 0 in
				// _useList so the two lists share indices.
				if ( (int)sortDic[i].Value.GetCategory() == (int)MasterDataDefineLabel.ItemType.ENHANCE_CARD ) {
					_workItemList.Add(sortDic[i].Value);
					_useList.Add(0);
				}
			}
			//前半部分の処理を再利用して個数取る
			_cardCount = _workItemList.Count;
			// With no items, no plates are created and the empty label is shown. _plate then stays
			// empty, so every later loop over plates does nothing.
			if ( _cardCount > 0 ) {
				_scrollManager._plateNumber = _cardCount;
				//各プレートの初期化
				_scrollManager.CreateList( _cardCount, InitPlate, PlateSetData);
				_noTrainerLabel.SetActive(false);
			} else {
				_noTrainerLabel.SetActive(true);
			}
			return _workItemList;
		}
		
		protected virtual void InitPlate(GameObject clone) {
			// Dictionary.Add throws on a duplicate key, and _trainerCount is never reset. The keys
			// run 0 to Count-1, which lets other methods read _plate[i] in index loops.
			_plate.Add( _trainerCount, clone );
			_trainerCount++;
		}
		
		protected virtual void PlateSetData(GameObject plateObj, int dataIndex) {
			//アイテムのコンテンツを流し込み。
			TrainerContent trainerContentScript = plateObj.GetComponent< TrainerContent >();
			trainerContentScript.SetManager(_manager);
			trainerContentScript.CreateTrainerContents(_workItemList[dataIndex], dataIndex, _useList[dataIndex]);
			trainerContentScript.CallbackTrainerContent = CallbackUseTrainer;
			trainerContentScript.CallbackClickTextBox = CallbackTextBox;
			
			// A positive recommendation is applied to the plate and to _useList, then zeroed. This
			// stops it from being applied again when the plate is filled again, while _useList
			// keeps the count.
			if ( _recommendList != null && _recommendList.ContainsKey((int)_workItemList[dataIndex].GetId()) && _recommendList[(int)_workItemList[dataIndex].GetId()] > 0 ) {
				trainerContentScript.SetUseCount(_recommendList[(int)_workItemList[dataIndex].GetId()]);
				_useList[dataIndex] = _recommendList[(int)_workItemList[dataIndex].GetId()];
				_recommendList[(int)_workItemList[dataIndex].GetId()] = 0;
			}
			
			MemberTrainingManager.TrainingData trainingData = MemberSingleton< MemberTrainingManager >.instance.trainingData;
			
			WorkItemData.ItemData itemData = _workItemList[dataIndex];
			
			bool itemFlag = false;
			
			// Marks items with SKILL or RARE_SKILL in either effect slot; at max level only these
			// can stay enabled.
			if ( (int)itemData.GetEffectType1() == (int)ItemDefine.eEffectType.SKILL ||
				 (int)itemData.GetEffectType1() == (int)ItemDefine.eEffectType.RARE_SKILL ||
				 (int)itemData.GetEffectType2() == (int)ItemDefine.eEffectType.SKILL ||
				 (int)itemData.GetEffectType2() == (int)ItemDefine.eEffectType.RARE_SKILL ) {
			 	itemFlag = true;
			}
			
			int useCount = 0;
			for ( int i = 0; i < _useList.Count; i++ ) {
				var uses = _useList[i];
				useCount += uses;
			}
			
			// Under 20 used, the recommendation counts not yet applied are added, since applied
			// ones are zero and already in _useList. The limit is 20 items in total.
			if ( useCount < 20 ) {
				if ( _recommendList != null ) {
					foreach ( KeyValuePair<int, int> pair in _recommendList ) {
						useCount += pair.Value;
					}
				}
			}
			
			// Example: _useList sums to 15 and pending recommendations sum to 6, giving 21, so the
			// button is disabled. A sum that is already 20 or more skips the pending values.
			if ( useCount >= 20 ) {
				trainerContentScript.SetButtonOnOff(false);
			} else if ( trainingData.levelMax ) {
				if ( trainingData.skillFlag && itemFlag ) {
					trainerContentScript.SetButtonOnOff(true);
				} else {
					trainerContentScript.SetButtonOnOff(false);
				}
			} else {
				trainerContentScript.SetButtonOnOff(true);
			}
		}
		
		/// <summary>
		/// First sums the recommended counts of items that have a plate and disables every plate
		/// when the total reaches 20. It then applies each positive count to its plate and to
		/// _useList and zeroes it.
		/// </summary>
		public void SetRecommendList(Dictionary<int, int> recommendList) {
			_recommendList = recommendList;
			int useCount = 0;
			for ( int i = 0; i < _plate.Count; i++ ) {
				TrainerContent trainerContentScript = _plate[i].GetComponent< TrainerContent >();
				if (_recommendList.ContainsKey(trainerContentScript.itemId)) {
					useCount += _recommendList[trainerContentScript.itemId];
				}
			}

			for ( int i = 0; i < _plate.Count; i++ ) {
				TrainerContent trainerContentScript = _plate[i].GetComponent< TrainerContent >();
				if ( useCount >= 20 ) {
					trainerContentScript.SetButtonOnOff(false);
				}
				if ( _recommendList.ContainsKey(trainerContentScript.itemId) && _recommendList[trainerContentScript.itemId] > 0 ) {
					trainerContentScript.SetUseCount( _recommendList[trainerContentScript.itemId] );
					// The plate's index is the data index it was filled with, so it selects the
					// matching _useList entry.
					_useList[trainerContentScript.index] = _recommendList[trainerContentScript.itemId];
					_recommendList[trainerContentScript.itemId] = 0;
				}
			}
		}
		
		public enum ePlusOffOn : int {
			All_Off,
			Non_Skill_Off,
			All_On,
		}
		
		/// <summary>
		/// Non_Skill_Off looks up master item data by the plate's itemId, which throws if that id
		/// is missing, and enables only SKILL or RARE_SKILL items.
		/// </summary>
		public void SetButtonOnOff(ePlusOffOn plusCondition) {
			for ( int i = 0; i < _plate.Count; i++ ) {
				TrainerContent trainerContentScript = _plate[i].GetComponent< TrainerContent >();
				switch (plusCondition) {
				case ePlusOffOn.All_Off:
					trainerContentScript.SetButtonOnOff(false);
					break;
				case ePlusOffOn.Non_Skill_Off:
					MasterItemData.ItemData itemData = SingletonMonoBehaviour<MasterDataManager>.instance.masterItemData.dictionary[trainerContentScript.itemId];
					if ( itemData.effectType1 == ItemDefine.eEffectType.SKILL
						|| itemData.effectType2 == ItemDefine.eEffectType.SKILL
						 || itemData.effectType1 == ItemDefine.eEffectType.RARE_SKILL
						  || itemData.effectType2 == ItemDefine.eEffectType.RARE_SKILL ) {
						trainerContentScript.SetButtonOnOff(true);
					} else {
						trainerContentScript.SetButtonOnOff(false);
					}
					break;
				case ePlusOffOn.All_On:
					trainerContentScript.SetButtonOnOff(true);
					break;
				}
			}
		}
		
		/// <summary>
		/// Clears the plate counts, zeroes _useList and reports 0 for every item through
		/// CallbackTrainerContents so the receiver resets its totals. _recommendList is left
		/// unchanged.
		/// </summary>
		public void ReloadTrainerList() {
			//使用カウントを消す
			for ( int i = 0; i < _plate.Count; i++ ) {
				TrainerContent trainerContentScript = _plate[i].GetComponent< TrainerContent >();
				trainerContentScript.SetClearCounts();
			}
			
			//使用経験値リストのクリア
			for ( int i = 0; i < _useList.Count; i++ ) {
				_useList[i] = 0;
			}

			//経験値リストのクリア
			for ( int i = 0; i < _workItemList.Count; i++ ) {
				if ( CallbackTrainerContents != null  ) {
					CallbackTrainerContents((int)_workItemList[i].GetId(), 0);
				}
			}
		}
		
		/// <summary>
		/// index is the data index the plate received in PlateSetData, so the count is stored in
		/// the matching _useList entry before it is forwarded.
		/// </summary>
		public void CallbackUseTrainer(int itemId, int index, int num) {
			_useList[index] = num;
			if ( CallbackTrainerContents != null ) {
				CallbackTrainerContents(itemId, num);
			}
		}
		
		public void CallbackTextBox(int itemId, int num, TrainerContent trainerContent) {
			if ( CallbackClickTextBox != null ) {
				CallbackClickTextBox(itemId, num, trainerContent);
			}
		}
		
		public void ResetScrollPotition() {
			_scrollManager.ResetPlatePosition();
		}
	}
}
