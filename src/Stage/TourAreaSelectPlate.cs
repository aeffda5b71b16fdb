/*
 * Fills one detail plate for a tour live entry: its name, stamina cost, song count, difficulty
 * pips and clear state. Init must run once to set the button label and hook up its press handlers.
 * SetData then loads master data for the current tour event, area and index, and switches the
 * button between red (open) and white (otherwise) sprites and text styles. A tap on the button
 * reports the index stored by the last successful SetData through the callback given to
 * SetButtonCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// TourAreaSelect.Plateの補佐
	/// </summary>
	public class TourAreaSelectPlate : MonoBehaviour 
	{
		/// <summary>
		/// Index of the button caption inside the EventTour string category.
		/// </summary>
		private const int INDEX_STR_DETAIL = 45;	//詳細

		/// <summary>
		/// Normal and pressed sprite pairs: the white pair is used for any status other than Open,
		/// and the red pair for Open.
		/// </summary>
		private const string CLEAR_BUTTON_NAME = "button_white_star_01";
		private const string CLEAR_BUTTON_PUSH_NAME = "button_white_star_01_black";
		private const string OPEN_BUTTON_NAME = "button_red_star_02";
		private const string OPEN_BUTTON_PUSH_NAME = "button_red_star_02_black";

		/// <summary>
		/// StageButton2D
		/// </summary>
		[SerializeField]
		private StageButton2D _detailButton = null;
		/// <summary>
		/// ボタン文言とか
		/// </summary>
		[SerializeField]
		private UILabel _detailButtonText = null;
		/// <summary>
		/// ボタン文言とか
		/// </summary>
		[SerializeField]
		private UILabel _detailNameText = null;
		/// <summary>
		/// スタミナ
		/// </summary>
		[SerializeField]
		private UILabel _staminaText = null;
		/// <summary>
		/// 曲の数
		/// </summary>
		[SerializeField]
		private UILabel _musicNumberText = null;

		/// <summary>
		/// 難易度表示ラベル
		/// </summary>
		[SerializeField]
		private GameObject _clearObject = null;

		/// <summary>
		/// 難易度オブジェクト
		/// </summary>
		[SerializeField]
		private GameObject[] _difficultyObjArray = null;

		/// <summary>
		/// ボタン押下コールバック
		/// </summary>
		private Action<int> _buttonPushCallback = null;
		/// <summary>
		/// _index
		/// </summary>
		private int _index = -1;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Init()
		{
			MasterString masterStringUtility = SingletonMonoBehaviour<MasterDataManager>.instance.masterString;

			// The caption is set once here; SetData changes only its font style and colour.
			_detailButtonText.text = masterStringUtility.GetText(MasterString.eCategory.EventTour, INDEX_STR_DETAIL);

			//ボタンの押下コールバック
			EventDelegate buttonPushCallback = new EventDelegate(this, "PushDetailButton");
			// Bound by name to the private PushDetailButton, so the name must stay in step with
			// this delegate.
			_detailButton.onClick.Add(buttonPushCallback);
			//詳細ボタンの押下SEはDialogOkButtonにがある
			_detailButton.onPressCallback = OnPressDetailButton;
			// Both press and drag refresh the caption through the same handler.
			_detailButton.onDragCallback = OnPressDetailButton;
		}

		/// <summary>
		/// ボタン押下コールバックをセット
		/// </summary>
		public void SetButtonCallback(Action<int> callback)
		{
			_buttonPushCallback = callback;
		}

		/// <summary>
		/// データ設定
		/// </summary>
		public void SetData(int areaId, int index)
		{
			MasterDataManager masterDataManager = SingletonMonoBehaviour<MasterDataManager>.instance;
			MasterTourArea.TourArea tourAreaData = masterDataManager.masterTourArea.Get(areaId);

			// For an unknown area nothing changes, and the plate keeps the contents and index from
			// the previous call.
			if(tourAreaData == null)
			{
				return;
			}

			int animeIndex = index;

			//指定のエリアのたまたま一番最初のデータ を取っているだけ
			int eventId = (int)SingletonMonoBehaviour<WorkDataManager>.instance.tourUserData.tourUserData.eventId;

			// The lookup uses the current tour event id, the area and the index; if nothing
			// matches, the method returns early and _index is not updated.
			MasterTourLiveDetail.TourLiveDetail tourLiveDetailsData = masterDataManager.masterTourLiveDetail.GetWithEventIdAndAreaIdAndAreaIndex(eventId, areaId, animeIndex);

			if(tourLiveDetailsData == null)
			{
				return;
			}

			//名前設定

			_detailNameText.text = tourLiveDetailsData.name;
			//スタミナ
            _staminaText.text = tourLiveDetailsData.cost.ToString();

			// Shows how many lives the entry contains.
			_musicNumberText.text = tourLiveDetailsData.liveNum.ToString();

			//難易度
			for(int i = 0; i < _difficultyObjArray.Length; i++)
			{
				// The first difficultyLevel objects are shown, so level 3 with five objects lights
				// slots 0 to 2 and hides 3 and 4.
				if(i < tourLiveDetailsData.difficultyLevel)
				{
					_difficultyObjArray[i].SetActive(true);
				}
				else
				{
					_difficultyObjArray[i].SetActive(false);
				}
			}

			//クリアステータス
			Dictionary<int, WorkTourLiveDetailData.TourLiveDetailData> dictionary = SingletonMonoBehaviour<WorkDataManager>.instance.tourLiveDetailData.dictionary;

			// Work data is keyed by the master detail id, so the two data sets must share ids.
			WorkTourLiveDetailData.TourLiveDetailData workData = dictionary[tourLiveDetailsData.id];
			// Only Open gets the red button; clear and every other status get the white button and
			// show the clear object.
			if(workData.status == WorkTourLiveDetailData.eStatus.Open)
			{
				//オープン
				_clearObject.SetActive(false);
				_detailButton.normalSprite = OPEN_BUTTON_NAME;
				_detailButton.pressedSprite = OPEN_BUTTON_PUSH_NAME;

				//ボタンテキストの色
				NGUISurpport.SetTextFormat(_detailButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.White, TextDefine.eTextType.Pink_Button);
			}
			else
			{
				//クリア or 期限切れ
				_clearObject.SetActive(true);
				_detailButton.normalSprite = CLEAR_BUTTON_NAME;
				_detailButton.pressedSprite = CLEAR_BUTTON_PUSH_NAME;

				//ボタンテキストの色
				NGUISurpport.SetTextFormat(_detailButtonText, TextDefine.eFontSize.Size_28, TextDefine.eFontColor.Black, TextDefine.eTextType.White_button);
			}

			//ボタンのコールバック用にindexを取っておく
			_index = animeIndex;
		}

		/// <summary>
		/// The isPress value is ignored; toggling the caption off and on makes it redraw on top of
		/// the new sprite.
		/// </summary>
		public void OnPressDetailButton(bool isPress)
		{
			_detailButtonText.gameObject.SetActive(false);
			_detailButtonText.gameObject.SetActive(true);
		}

		/// <summary>
		/// DialogOkButtonがここにあると使いづらいからAreaSelectさんのが押されたらこっちのメソッドを呼んで
		/// インデックスをアクセスできるようにする
		/// </summary>
		private void PushDetailButton()
		{
			if(_buttonPushCallback != null)
			{
				// Reports -1 if no SetData call has yet stored an index.
				_buttonPushCallback(_index);
			}
		}
	}
}
