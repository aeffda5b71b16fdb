/*
 * Builds the tour-live item popup: one plate per item laid out in a centred horizontal row,
 * together with the user's money, a title and warning texts. Init runs only once and creates every
 * plate, marking the one at settingIndex as set. A press on any plate comes into
 * CallbackSettingButton, is passed outward through CallbackOnButton, and then SetPlateList clears
 * every other plate. Because of this, at most one plate normally shows as set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stage
{
	/// <summary>
	/// 特訓ライブポップスクラス
	/// </summary>
	public class LiveTourLiveItemPopup : MonoBehaviour
	{
		/// <summary>半分のサイズ用</summary>
		private const float HALF_SIZE = 0.5f;

		/// <summary>修正位置</summary>
		private const float MODIFIED_POS = -17.0f;

		/// <summary>プレート幅ウィジェット用</summary>
		private const float WIDTH_PLATE_ADD_SPACE = 210.0f;

		/// <summary>マスターテキスト：「特訓道具」</summary>
		private const int MASTER_STRING_TITLE = 33;

		/// <summary>マスターテキスト：場面切り替えの注意</summary>
		private const int MASTER_STRING_WARNING_1 = 136;

		/// <summary>マスターテキスト：特訓道具の注意</summary>
		private const int MASTER_STRING_WARNING_2 = 137;

		/// <summary>アイテムボタン使用時のコールバック</summary>
		public delegate void CallbackOnButtonFunc( int index );
		public CallbackOnButtonFunc CallbackOnButton;

		//-----------------------------------<クラス変数>--------------------------------------

		/// <summary>初期化フラグ</summary>
		private bool _isInit = false;

		/// <summary>表示クラス名格納用リスト</summary>
		private List<LiveTourLiveItemPlate> _liveItemPlateScriptList = new List<LiveTourLiveItemPlate>();

		[SerializeField]
		private UILabel					_titleLabel;
		[SerializeField]
		private GameObject				_plateParentObject;
		[SerializeField]
		private GameObject				_platePrefab;
		[SerializeField]
		private UILabel					_moneyLabel;
		[SerializeField]
		private UISprite				_warningSprite;
		[SerializeField]
		private UILabel					_warningLabel;
		[SerializeField]
		private UILabel					_warningLabel2;

		/// <summary>
		/// クラス初期化
		/// </summary>
		public void Init( List<MasterTourLiveItem.TourLiveItem> itemList, int settingIndex )
		{
			//一度しか初期化掛けないように
			if( _isInit )
			{
				return;
			}
			_isInit = true;

			WorkDataManager 	workDataManager		= SingletonMonoBehaviour<WorkDataManager>.instance;

			for( int i = 0 ; i < itemList.Count ; ++i )
			{
				//プレートの生成
				bool settingFlag = false;
				// Only the plate whose index equals settingIndex starts as set; a value outside
				// the list's range marks none.
				if( settingIndex == i )
				{
					settingFlag = true;
				}

				GameObject plateObject = NGUITools.AddChild( _plateParentObject, _platePrefab );
				LiveTourLiveItemPlate plateScript = plateObject.GetComponent<LiveTourLiveItemPlate>();
				plateScript.Init();
				plateScript.SetItemData( itemList[i], i, settingFlag );
				// Routes every plate's presses through this popup, so that the other plates can be
				// cleared.
				plateScript.CallbackOnButton = CallbackSettingButton;

				//ポジション反映
				Vector3 _pos = plateObject.transform.localPosition;
				// Only x is replaced; y and z keep the prefab's values.
				_pos.x = GetPlatePosition( i, itemList.Count );
				plateObject.transform.localPosition = _pos;

				_liveItemPlateScriptList.Add( plateScript );
			}

			MasterString 		masterString	= SingletonMonoBehaviour<MasterDataManager>.instance.masterString;
			WorkUserData.UserData		userData	= workDataManager.userData.userData;
			// Money is shown once at Init and is not refreshed later.
			_moneyLabel.text = userData.money.ToString();

			_titleLabel.text = masterString.GetText( MasterString.eCategory.EventTour, MASTER_STRING_TITLE );
			_warningLabel.text = masterString.GetText( MasterString.eCategory.EventTour, MASTER_STRING_WARNING_1 );
			_warningLabel2.text = masterString.GetText( MasterString.eCategory.EventTour, MASTER_STRING_WARNING_2 );

			//ウィジェットサイズで位置合わせ
			float _size = _warningLabel.width * HALF_SIZE;
			Vector3 _warningPos = _warningSprite.transform.localPosition;
			_warningPos.x = -_size + MODIFIED_POS;
			_warningSprite.transform.localPosition = _warningPos;
		}

		//-----------------------------------<雑品処理>--------------------------------------
		/// <summary>
		/// 個数によって、プレートの位置を決める
		/// </summary>
		/// <param name="index"></param>
		/// <param name="max"></param>
		/// <returns></returns>
		private float GetPlatePosition( int index, int max )
		{
			float returnNum = 0.0f;

			// Plates are 210 apart and centred on x = 0; the even case needs a half-step offset of
			// 105.
			int modNum = max % 2;
			//偶数の場合は特別処理
			if( modNum == 0 )
			{
				// For four plates: -((2 - 1) * 210 + 105) = -315, so the plates sit at -315, -105,
				// 105 and 315.
				returnNum = -( ( (int)( max * HALF_SIZE ) - 1 ) * WIDTH_PLATE_ADD_SPACE + 105.0f ) + index * WIDTH_PLATE_ADD_SPACE;
			}
			else
			{
				// For three plates: -(2 * 0.5 * 210) = -210, so the plates sit at -210, 0 and 210.
				returnNum = -( ( max - 1 ) * HALF_SIZE * WIDTH_PLATE_ADD_SPACE ) + index * WIDTH_PLATE_ADD_SPACE;
			}

			return returnNum;
		}
		/// <summary>
		/// リスト内が持っているプレートに操作
		/// </summary>
		/// <param name="index"></param>
		public void SetPlateList( int index, bool onFlag = false )
		{
			for( int i = 0 ; i < _liveItemPlateScriptList.Count ; ++i )
			{
				//他の方を殺す
				if( index == i )
				{
					// With onFlag false, the plate at index keeps its current state and only the
					// other plates are changed.
					if( onFlag )
					{
						_liveItemPlateScriptList[i].SetButtonEnable( true );
					}
				}
				else
				{
					// Every other plate is set to not set, whatever its previous state.
					_liveItemPlateScriptList[i].SetButtonEnable( false );
				}
			}
		}

		//-----------------------------------<Callback>--------------------------------------
		/// <summary>
		/// プレートの外部反映用
		/// </summary>
		/// <param name="index"></param>
		public void CallbackSettingButton( int index )
		{
			if( CallbackOnButton != null )
			{
				CallbackOnButton( index );
				// Runs only when an outer callback exists. The pressed plate has not yet flipped
				// its own flag, so only the other plates are cleared here.
				SetPlateList( index );
			}
		}
	}
}
