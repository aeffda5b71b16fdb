/*
 * Lays out up to six recommended idol plates in a scroll view, with a warning label under the last
 * one shown. CreateObj must run first to instantiate the plates and the warning.
 * SetRecommendCardId fills 1-based slots. SetIdolData, which the before/after click handlers also
 * run, fills the non-zero slots and stacks them, adding each plate's extra height, then places the
 * warning. SetEventType picks the warning text.
 */
using UnityEngine;

namespace Stage
{
	public class EventRewardIdolList : MonoBehaviour
	{
		public const float WARNING_LABEL_POSITION_X = -240f;
		public const float WARNING_LABEL_POSITION_OFFSET = 230f;
		public const float PLATE_CELL_HEIGHT = 370f;	// グリッドのセルのサイズが370なので、初期のWarningの位置合わせ用の値
		public const float PLATE_HEIGHT = 380f;			// Warningの位置合わせ用（プレートのサイズ＋α

		
		private const int PLATE_MAX_NUM = 6;
		
		[SerializeField]
		private GameObject _prefabEventIdolInfoPlate;
		
		[SerializeField]
		private UIScrollView _scrollView;
		
		[SerializeField]
		private GameObject _prefabEventRewardWarning;
		
		private GameObject _warningLabelObj;
		
		private int _numActivePlate;
		private Vector3 _platePosition;
		
		/// <summary>
		/// Slot i holds the card for order i + 1; a value of 0 means empty.
		/// </summary>
		private EventIdolInfoPlate[] _infoPlateList = new EventIdolInfoPlate[PLATE_MAX_NUM];
		private int[] _recommendCardIdList = new int[PLATE_MAX_NUM];
		
		private Vector3 _warninPosition = new Vector3(WARNING_LABEL_POSITION_X, - WARNING_LABEL_POSITION_OFFSET, 0);
		
		private EventRewardIdowWarningLabel _rewardIdolWarningScript;
		
		// 覚醒前後タブ
		private EventIdolInfoPlate.eDispType _currentType;
		
		private bool _isInit;
		/// <summary>
		/// Sum of the extra plate heights from the last SetIdolData run; it pushes the warning
		/// further down.
		/// </summary>
		private int _offset;
		
		/// <summary>
		/// Create the object.
		/// </summary>
		public void CreateObj()
		{
			// Guards against running twice, since each run would instantiate another set of
			// plates.
			if (_isInit)
			{
				return;
			}
			_isInit = true;
			
			_platePosition = Vector3.zero;
			
			//  アイドルプラン
			for (int i = 0; i < PLATE_MAX_NUM; i++)
			{
				GameObject plateObj = Instantiate(_prefabEventIdolInfoPlate);
				EventIdolInfoPlate infoPlate = plateObj.GetComponent<EventIdolInfoPlate>();
				infoPlate.transform.parent = _scrollView.gameObject.transform;
				infoPlate.transform.localScale = Vector3.one;
				// Initial positions only; SetIdolData repositions every active plate.
				_platePosition.y = - PLATE_HEIGHT * i;
				infoPlate.transform.localPosition = _platePosition;
				
				_infoPlateList[i] = infoPlate;
			}
			
			//　管理用
			_warningLabelObj = Instantiate(_prefabEventRewardWarning);
			_warningLabelObj.transform.parent = _scrollView.gameObject.transform;
			_warningLabelObj.transform.localScale = Vector3.one;
			_warningLabelObj.transform.localPosition = Vector3.zero;
			
			_rewardIdolWarningScript = _warningLabelObj.GetComponent<EventRewardIdowWarningLabel>();
		}
		
		public void SetEventType(EventDefine.eEventType eventType)
		{
			_rewardIdolWarningScript.SetWarningLabel(eventType);
		}
		
		public void SetIdolInfoData()
		{
			SetIdolData();
		}
		
		/// <summary>
		/// Sets the recommend card identifier.
		/// </summary>
		/// <param name="order">Order.</param>
		/// <param name="cardId">Card identifier.</param>
		public void SetRecommendCardId(int order, int cardId)
		{
			// Orders are 1-based, so orders 1–6 map to slots 0–5 and any other order is ignored.
			order--;
			if (order < 0 || PLATE_MAX_NUM <= order)
			{
				return;
			}
			
			_recommendCardIdList[order] = cardId;
		}
		
		/// <summary>
		/// カードIDのリセット
		/// </summary>
		public void ResetRecommendCardId()
		{
			for (int i = 0; i < PLATE_MAX_NUM; i++)
			{
				_recommendCardIdList[i] = 0;
			}
		}
		
		/// <summary>
		/// Sets the idol data.
		/// </summary>
		public void SetIdolData()
		{
			_numActivePlate = 0;
			
			int plateHeight = 0;
			_offset = 0;
			
			for (int i = 0; i < PLATE_MAX_NUM; i++)
			{
				// A zero or negative id hides the plate, and hidden plates take no space in the
				// stack.
				if(_recommendCardIdList[i] > 0)
				{
					_infoPlateList[i].SetData(_currentType, _recommendCardIdList[i]);
					_infoPlateList[i].gameObject.SetActive(true);
					
					_numActivePlate++;
					
					// 追加処理 Spring16
					int pHeight = 0;

					int cardId = _recommendCardIdList[i];
					MasterCardData masterCardData = SingletonMonoBehaviour<MasterDataManager>.instance.masterCardData;
					MasterSkillData masterSkillData = SingletonMonoBehaviour<MasterDataManager>.instance.masterSkillData;

					
					// The extra height is added only when both the card and its live skill exist
					// in master data; otherwise it stays 0.
					MasterCardData.CardData cardData = masterCardData.Get(cardId);
					if(cardData != null)
					{
						MasterSkillData.SkillData data = masterSkillData.Get(cardData.liveSkillId);
						if(data != null)
						{
							pHeight = _infoPlateList[i].GetPlateHeight();		// 追加処理
						}
					}

					// Example: if slot 1 has an extra 32 and slot 2 has none, plate 1 sits at y 0,
					// plate 2 at 0 - (380 + 32) = -412, and a third plate would sit at -792.
					_infoPlateList[i].transform.localPosition = Vector3.zero + new Vector3(0, plateHeight, 0);
					plateHeight -= (int)PLATE_HEIGHT + pHeight;	
					_offset += pHeight;
				}
				else
				{
					_infoPlateList[i].gameObject.SetActive(false);
				}
			}
			
			SetWarningPosition();
			
		}
		
		/// <summary>
		/// Raises the click before button event.
		/// </summary>
		public void OnClickBeforeButton()
		{
			_currentType = EventIdolInfoPlate.eDispType.Before;
			SetIdolData();
		}
		
		/// <summary>
		/// Raises the click after button event.
		/// </summary>
		public void OnClickAfterButton()
		{
			_currentType = EventIdolInfoPlate.eDispType.After;
			SetIdolData();
		}
		
		public void SetWarningPosition()
		{
			// Example: with two plates and an offset of 32, y = -(1 × 370) - 230 - 32 = -632. With
			// no active plates, y = 370 - 230 = 140.
			_warninPosition.y = - (_numActivePlate - 1) * PLATE_CELL_HEIGHT - WARNING_LABEL_POSITION_OFFSET - _offset;
			_warningLabelObj.transform.localPosition = _warninPosition;
		}
	}
}
