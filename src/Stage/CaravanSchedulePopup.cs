/*
 * Builds the caravan schedule popup for one event. Init reads the event's caravan days from master
 * data, sorts them by day order, and adds up to ten bonus plates under the grid. It also sets the
 * title and caution texts and moves each caution icon left of its label by the label's half width.
 * SetBonusPlateList, which needs Init to have run, greys out plates whose day order is before the
 * user's current day from work data.
 */
using UnityEngine;

namespace Stage
{
	public class CaravanSchedulePopup : MonoBehaviour
	{
		/// <summary>
		/// Days beyond the tenth get no plate, and their slots in _bonusPlateList stay null.
		/// </summary>
		private const int LIMIT_SCHEDULE_COUNT = 10;
		private const float HALF_RATIO = 0.5f;
		/// <summary>
		/// Extra horizontal shift applied after moving a caution icon to minus half its label's
		/// width.
		/// </summary>
		private const float MODIFIED_POS = -17f;
		/// <summary>
		/// These three ids select texts from the EventCaravan string category.
		/// </summary>
		private const int POPUP_TITLE = 3;
		private const int IDOL_CAUTION = 4;
		private const int CAUTION = 5;

		[SerializeField]
		private UILabel _idolCatuionLabel;

		[SerializeField]
		private UILabel _cautionLabel;

		[SerializeField]
		private UISprite _idolCautionSprite;

		[SerializeField]
		private UISprite _cautionSprite;

		[SerializeField]
		private GameObject _bonusPlate;

		[SerializeField]
		private GameObject _bonusPlateGrid;

		[SerializeField]
		private UILabel _titleLabel;

		/// <summary>
		/// キャラバンリスト
		/// </summary>
		private System.Collections.Generic.List<MasterCaravanData.CaravanData> _caravanList;

		/// <summary>
		/// ボーナスプレートリスト
		/// </summary>
		private GameObject[] _bonusPlateList;

		/// <summary>
		/// ボーナスプレート枚数
		/// </summary>
		private int _bonusPlateCount;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="eventId">Event identifier.</param>
		public void Init(int eventId)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			_caravanList = masterDataManager.masterCaravanData.MaybeListWithEventId(eventId);
			// A null result is replaced by an empty list, so the popup is built with zero plates
			// instead of failing.
			if (_caravanList == null)
			{
				_caravanList = new System.Collections.Generic.List<MasterCaravanData.CaravanData>();
			}
			// Sorted ascending by day order so plate index i matches the i-th day in the list.
			_caravanList.Sort((a, b) => a.dateOrder - b.dateOrder);

			_bonusPlateCount = _caravanList.Count;
			// The array is sized to the full list, not to the cap, so indices line up with
			// _caravanList; slots past the tenth stay null.
			_bonusPlateList = new GameObject[_bonusPlateCount];

			for (int i = 0; i < _caravanList.Count; i++)
			{
				if (i >= LIMIT_SCHEDULE_COUNT)
				{
					break;
				}

				GameObject obj = NGUITools.AddChild(_bonusPlateGrid, _bonusPlate);
				CaravanBonusPlateScript plate = obj.GetComponent<CaravanBonusPlateScript>();
				plate.SetBonusPlate(eventId, _caravanList[i].dateOrder);
				_bonusPlateList[i] = obj;
			}


			// ラベルの設定
			_titleLabel.text = masterDataManager.masterString.GetText(MasterString.eCategory.EventCaravan, POPUP_TITLE);
			_idolCatuionLabel.text = masterDataManager.masterString.GetText(MasterString.eCategory.EventCaravan, IDOL_CAUTION);
			_cautionLabel.text = masterDataManager.masterString.GetText(MasterString.eCategory.EventCaravan, CAUTION);

			float idolWidthHalf = _idolCatuionLabel.width * HALF_RATIO;
			Vector3 idolPos = _idolCautionSprite.gameObject.transform.localPosition;
			// Example: a label width of 200 gives a half of 100, so the icon's x becomes -100 +
			// -17 = -117. Its y and z keep their current values.
			idolPos.x = -idolWidthHalf + MODIFIED_POS;
			_idolCautionSprite.gameObject.transform.localPosition = idolPos;

			float cautionWidthHalf = _cautionLabel.width * HALF_RATIO;
			Vector3 cautionPos = _cautionSprite.gameObject.transform.localPosition;
			cautionPos.x = -cautionWidthHalf + MODIFIED_POS;
			_cautionSprite.gameObject.transform.localPosition = cautionPos;
			
		}

		/// <summary>
		/// ボーナスプレートリストを設定（過ぎたプレートには薄いフィルタがかかる）
		/// </summary>
		public void SetBonusPlateList()
		{
			WorkCaravanUserData.CaravanUserData caravanUserData = SingletonMonoBehaviour<WorkDataManager>.instance.caravanUserData.caravanUserData;

			// 今日より前のものはグレーフィルタをひいとく
			for (int i = 0; i < _caravanList.Count; i++)
			{
				// Slots past the plate cap have no object and are skipped.
				if (_bonusPlateList[i] == null)
				{
					continue;
				}

				bool grayFlag = false;
				// The comparison is strict, so the plate for the user's current day stays normal
				// and only earlier days are greyed.
				if (_caravanList[i].dateOrder < caravanUserData.dateInt)
				{
					grayFlag = true;
				}
				
				CaravanBonusPlateScript plate = _bonusPlateList[i].GetComponent<CaravanBonusPlateScript>();
				plate.SetGrayFlag(grayFlag);
			}
		}
	}
}
