/*
 * Fills a lesson confirmation with the trainer items in use. CreateConfirmPopup must run first to
 * cache the manager, the item dictionary and the labels. SetConfirmTrainerPopup collects owned
 * items whose ID has a positive count in trainerList and adds up those counts. It then builds a
 * wrapped scroll list with one plate per item, and switches the caution when any ID is at or above
 * RARE_TRAINER_CARD. The list calls InitPlate for each created plate and PlateSetData to fill a
 * plate by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	public class MemberPopupTrainerConfirm : MonoBehaviour
	{
		#region consts
		const StaticText.TextId TRAINER_LESSON_CONFIRM = StaticText.TextId.Idle0107;
		const StaticText.TextId RARE_TRAINER_LESSON_CONFIRM = StaticText.TextId.Idle0108;
		const int RARE_TRAINER_CARD = 30003;
		#endregion consts
        
        #region delegate
        public delegate void CallbackCheckFunc(bool flag);
        public CallbackCheckFunc CallbackCheckButton = null;
        #endregion

		#region inspector
        [SerializeField] private WrapScrollManager _scrollManager;
        [SerializeField] private GameObject _selectedLabelObject;
        [SerializeField] private GameObject _cautionLabelObject;
        [SerializeField] private GameObject _cautionSprite;
        #endregion

		private Dictionary<int, WorkItemData.ItemData> _workItemList;
		/// <summary>
		/// Reused across calls; _trainerCount is its length, and slots past the current fill are
		/// set to null.
		/// </summary>
		private List<WorkItemData.ItemData> _workTrainerList = new List<WorkItemData.ItemData>();
		/// <summary>
		/// Maps item ID to count; replaced by each SetConfirmTrainerPopup call and read by
		/// PlateSetData.
		/// </summary>
		private Dictionary<int, int> _trainerList = new Dictionary<int, int>();
		private Dictionary<int,GameObject> _plate = new Dictionary<int, GameObject>();
		private int _trainerCount;
		private int _plateCount;
		private MemberCardDownloadManager _manager;
		private UILabel _selectedLabel;
		private UILabel _cautionLabel;
        public void CreateConfirmPopup(MemberCardDownloadManager manager)
        {
			_manager = manager;
			_workItemList = SingletonMonoBehaviour<WorkDataManager>.instance.itemData.dictionary;
			_selectedLabel = _selectedLabelObject.GetComponent<UILabel>();
			_cautionLabel = _cautionLabelObject.GetComponent<UILabel>();
        }
		
        public void SetConfirmTrainerPopup(Dictionary<int , int> trainerList)
        {
            int index = 0;
			_trainerList = trainerList;
			int trainerTotalLiveCount = 0;

			bool rareTrainerFlag = false;
			// The list order follows how the item dictionary enumerates.
			foreach(KeyValuePair<int, WorkItemData.ItemData> pair in _workItemList )
			{
				if(trainerList.ContainsKey((int)pair.Value.GetId()) && trainerList[(int)pair.Value.GetId()] > 0)
				{
					// The list grows only when the fill reaches its current length; otherwise the
					// old slot is overwritten.
					if(index >= _trainerCount)
					{
						_workTrainerList.Add(pair.Value);
						++_trainerCount;
					}
					else
					{
						_workTrainerList[index] = pair.Value;
					}
					++index;
					// Example: counts {A: 3, B: 2} give a total of 5, and the label shows 5 with
					// the fixed 20.
					trainerTotalLiveCount += trainerList[(int)pair.Value.GetId()];

					if((int)pair.Value.GetId() >= RARE_TRAINER_CARD)
					{
						rareTrainerFlag = true;
					}
				}
			}
			if(_trainerCount > index)
			{
				for(int i = index ; i < _trainerCount ;++i)
				{
					_workTrainerList[i] = null;
				}
			}

			// 件数表示
			_selectedLabel.text = string.Format(SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0104),trainerTotalLiveCount,20);

			// スクロールビューを作成する
			_scrollManager.CreateList(index,InitPlate,PlateSetData);

			// 注意書きを表示する
			if(!rareTrainerFlag)
			{
				// Same IDs as TRAINER_LESSON_CONFIRM and RARE_TRAINER_LESSON_CONFIRM; the sprite
				// shows only in the rare case.
				_cautionLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0107);
				_cautionSprite.SetActive(false);
			}
			else
			{			
				_cautionLabel.text = SingletonMonoBehaviour<MasterDataManager>.instance.GetStaticText(StaticText.TextId.Idle0108);
				_cautionSprite.SetActive(true);
			}
			
			
        }

        /// <summary>
        /// Keys run 0, 1, 2… in creation order; ClearPlate resets both the key counter and the
        /// dictionary, so keys never repeat.
        /// </summary>
        protected virtual void InitPlate(GameObject clone)
        {
            _plate.Add(_plateCount,clone);
			++_plateCount;
        }

        protected virtual void PlateSetData(GameObject plateObj, int dataIndex)
        {
            TrainerConfirmContents confirmContents = plateObj.GetComponent<TrainerConfirmContents>();
            confirmContents.SetManager(_manager);
			// The plate's count is found by the item's ID in _trainerList.
			confirmContents.CreateConfirmContents(_workTrainerList[dataIndex],_trainerList[(int)_workTrainerList[dataIndex].GetId()]);
        }

		public void ClearPlate()
		{
			_plateCount = 0;
			_plate.Clear();
		}
	}
}
